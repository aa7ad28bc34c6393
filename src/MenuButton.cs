/*
 * Runs the menu and in-game actions behind a GUITexture button, based on the public bool flags set
 * on each instance. Update first counts clickTimer down and handles the Return/Space/R keyboard
 * shortcuts. It then asks clicked() whether a full press and release happened over the button, and
 * if so runs the action for every flag that is set. clicked() ignores input while the button's
 * camera flag does not match the second camera's enabled state. It also ignores input until the
 * pointer has once been off the button, and while clickTimer is above -1. After each click the
 * timer is raised again, so a press carried into the next screen is not read as a new click.
 */
using UnityEngine;
using System.Xml.Serialization;

/*
 * Main menu buttons
 * 
 * To make a button have different functions, just multiple the if (x) lines, as the clickTimer will delay everything 
 * to stop other booleans just skipping the rest
 * 
 * */

public class MenuButton : MonoBehaviour {
	public static string adURL = "";//default

	private const int clickTimerDefault = 5;
	/// <summary>
	/// Starts at 5, so a new button ignores keys and clicks until its sixth Update, when the
	/// decrement reaches -1.
	/// </summary>
	private int clickTimer = clickTimerDefault;//used to stop old button presses affecting new screens.
	public bool secondCamera = false;
	public bool buttonActive = false;
	
	public bool restartButton = false;
	public bool menuButton = false;
	public bool nextButton = false;
	public bool yesEnjoyButton = false;
	public bool yesRateButton = false;
	public bool noRateButton = false;
	
	public bool fastButton = false;
	public bool analogueButton = false;
	public bool digitalButton = false;
	public bool restartIngame = false;
	public bool exitIngame = false;
	public bool submitButton = false;
	public bool highScoresButton = false;
	public bool adButton = false;
	public bool moreGamesButton = false;
	public bool briefButton = false;
	
	public bool freeplayButton = false;
	public bool controlMethodAnalogue = false;
	public bool controlMethodTilt = false;
	
	public bool pauseButton = false;
	public bool pauseResume = false;
	public bool pauseControls = false;
	public bool switchHanded = false;
	public bool switchCamera = false;
	public bool planeSelection = false;
	
	public bool endlessErrorClose = false;
	public bool planeSelectMessageClose = false;
	public bool planeSelectConfirmClose = false;
	
	public bool toggleCheats = false;
	
	public bool preExit_AdButton = false;
	public bool preExit_ContinueButton = false;
	public bool preExit_ExitButton = false;
	
	public bool rateMeButton = false;
	
	/// <summary>
	/// Set when a press starts over the button and cleared when it leaves or is locked out, so a
	/// press that began elsewhere or during the lockout cannot complete a click.
	/// </summary>
	private bool wasDownInside = false;
	/// <summary>
	/// The touch count from the previous frame; a drop in the count is how the touch path detects
	/// that a finger was lifted.
	/// </summary>
	private int lastNumTouches = 0;
	
	public Vector3 startSize;
	
	/// <summary>
	/// Stays false until anyFingersDown() first reports nothing over the button. On PC this means
	/// the mouse must first be off the button, even with no mouse button held.
	/// </summary>
	bool had_period_where_no_fingers_down = false;
	
	//Static
	public static MenuButton currentAdvertButton;
	
	/// <summary>
	/// Counted per button instance and read before it is incremented, so it decides when restarts
	/// show an interstitial.
	/// </summary>
	private int numResets = 0;
	
	private bool escWasDown = false;
	
	/// <summary>
	/// Ad buttons register as currentAdvertButton, so the last one to wake wins, and they start
	/// locked. startSize is recorded so the press enlargement can be undone.
	/// </summary>
	void Awake() {
		if (adButton) {
			currentAdvertButton = this;
			reLockButton();
		}
		startSize = this.transform.localScale;
	}
	
	public void reLockButton() {
		// Update counts it down to -1 before clicks and keys are accepted again.
		this.clickTimer = clickTimerDefault;
	}
	
	/// <summary>
	/// On Android and iPhone, checks every touch against the texture. Elsewhere it checks the mouse
	/// position alone, so merely hovering counts as "down".
	/// </summary>
	private bool anyFingersDown() {
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
			foreach (Touch t in Input.touches) {
				if (this.GetComponent<GUITexture>().HitTest(t.position)) {
					return true;
				}
			}
		} else {
			if (this.GetComponent<GUITexture>().HitTest(Input.mousePosition)) {
				return true;
			}
		}
		return false;
	}
	
	//Check if a button has been clicked on
	bool clicked() {
		// Buttons built for the second camera respond only while it is enabled, and all other
		// buttons respond only while it is disabled. Both sets can therefore sit in the scene
		// together.
		if (secondCamera && !Persistent.self.secondCamera.enabled) {
			return false;
		}
		if (!secondCamera && Persistent.self.secondCamera.enabled) {
			return false;
		}
		
		// This gate is checked before the timer, so the "no fingers" period can be satisfied while
		// the button is still locked.
		if (!had_period_where_no_fingers_down) {
			had_period_where_no_fingers_down = !anyFingersDown();
			return false;
		} else {
			// Clearing the pending press here means that holding through the lockout and releasing
			// afterwards does not click.
			if (clickTimer > -1) {
				wasDownInside = false;
				return false;
			}
			
			if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
				
				//Android / iPhone touch screen
				
				bool mouseWasOutside = true;
				
				int len = Input.touches.Length;
			
				foreach (Touch t in Input.touches)
				{		
					if (this.GetComponent<GUITexture>().HitTest(t.position)) {
						mouseWasOutside = false;
					} 
					
				}
				
				
				if (!mouseWasOutside) {
					//mouse is in button
					wasDownInside = true;
				}
				
				// The click fires on the frame the count drops, before the clearing below.
				// Example: one finger on the button gives len 1; on lift, len 0 and the touch list
				// is empty, but wasDownInside is still true from the last frame and 1 > 0, so it
				// returns true.
				if (wasDownInside && (lastNumTouches > len)) {
					wasDownInside = false;
					lastNumTouches = len;
					return true;
				}
				
				// A finger sliding off the button cancels the pending press.
				if (mouseWasOutside) {
					wasDownInside = false;
				}
				
				lastNumTouches = len;
				
			} else {
				//PC mouse
				if (this.GetComponent<GUITexture>().HitTest(Input.mousePosition)) {
					
					// GetMouseButtonDown and GetMouseButtonUp are true only on the frame of the
					// change, so both the press and the release must happen over the button.
					if (Input.GetMouseButtonDown(0)) {
						wasDownInside = true;
					}
					
					if (Input.GetMouseButtonUp(0)) {
						if (wasDownInside) {
							wasDownInside = false;
							return true;
						} else {
							wasDownInside = false;//lost mouse, end this down
						}
					}
					
				} else {
					wasDownInside = false;
				}
			}
			
			
			// A held button grows by 0.01 on each axis. Ad buttons keep whatever scale they have
			// when released.
			if (wasDownInside) {
				this.transform.localScale = startSize + new Vector3(0.01f, 0.01f, 0.01f);
			} else {
				if (!adButton && !preExit_AdButton) {
					this.transform.localScale = startSize;
				}
			}
			
			return false;
		}
	}
	
	/// <summary>
	/// Order per frame: decrement the lock, keyboard shortcuts once fully unlocked, then click
	/// handling.
	/// </summary>
	void Update () {
		//Clicktimer is used to help stop old button presses from triggering the new button
		if (clickTimer > -1) {
			clickTimer--;
		}
		
		//Enter to submit
		if (clickTimer == -1) {
			
			
			// Each matching flag re-locks the button, so a held key cannot repeat the action on
			// later frames.
			if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Space)) {//Space for iOS, Enter for PC
				if (nextButton) {
					reLockButton();
					doNextLevel();
				}
				if (restartButton) {
					Menu_LevelSelect.restartLevel();
					reLockButton();
				}
				if (briefButton) {
					Menu_LevelSelect.loadFromBrief();
					reLockButton();
				}
			}
			
			if (Input.GetKeyDown(KeyCode.R) && restartIngame) {//Restart when r is pressed
				Menu_LevelSelect.restartLevel();
			}
		}
		
		//Button functions - called after a button is clicked
		if (clicked()) {
			//add Button sound
			had_period_where_no_fingers_down = true;
			// The click sound is skipped when Persistent.self is absent.
			if (Persistent.self != null) SoundHandler.playClip(SoundHandler.self.clip_button);
			
			//ClickTimer used to stop old button presses affecting new, load screen usually 
			clickTimer = 10;
			
			if (briefButton) {
				Menu_LevelSelect.loadFromBrief();
			}
			
			if (rateMeButton) {
				StaticBits.RateMe();
			}
			
			if (pauseButton) {
				GoogleAnalytics.Instance.LogEvent("Game Paused", "Paused during level " + Menu_LevelSelect.currentLevelID, null, 0);
				Menu_LevelSelect.togglePause(!Persistent.paused);
			}
			
			if (pauseResume) {
				GoogleAnalytics.Instance.LogEvent("Game Unpaused", "Unpaused during level " + Menu_LevelSelect.currentLevelID, null, 0);
				Menu_LevelSelect.togglePause(false);
			}
			
			// Writes -1 to controls_2, which the control-method handlers below read as "not the
			// initial selection". It then pauses again with a second argument of false and shows
			// the control scheme chooser.
			if (pauseControls) {
				PlayerPrefs.SetInt("controls_2", -1);
				Menu_Ingame.self.ControlScheme.SetActive(true);
				ControlHandler.hideControls();
				Menu_LevelSelect.togglePause(false);
				Menu_LevelSelect.togglePause(true, false);
				Persistent.self.toast1.gameObject.SetActive(false);
			}
			
			// Toggles 1 and 2, which the log strings treat as right- and left-handed. Any other
			// stored value is left unchanged, but the switch timer is still reset.
			if (switchHanded) {
				int hand = PlayerPrefs.GetInt("handed", 1);
				switch (hand) {
				case 1:
					PlayerPrefs.SetInt("handed", 2);
					Persistent.handed = 2;
					GoogleAnalytics.Instance.LogEvent("Handed Switch", "Switched from right handed to left", Mathf.RoundToInt(Persistent.self.TotalTimeSinceHandedSwitch).ToString(), 0);
					break;
				case 2:
					PlayerPrefs.SetInt("handed", 1);
					Persistent.handed = 1;
					GoogleAnalytics.Instance.LogEvent("Handed Switch", "Switched from left handed to right", Mathf.RoundToInt(Persistent.self.TotalTimeSinceHandedSwitch).ToString(), 0);
					break;
				}
				Persistent.self.CountHandedSwitch = true;
				Persistent.self.TotalTimeSinceHandedSwitch = 0.0f;
				
				// The label then names the hand the player can switch to next, not the current
				// one.
				this.GetComponentInChildren<GUIText>().text = Localization.Instance.TextStrings[Persistent.handed==1 ? "pauseLeftHand" : "pauseRightHand"];
				Menu_LevelSelect.ControlsSelected();
				BatteryIndicator.reloadCurArrow();
				Menu_LevelSelect.togglePause(true);
			}
			
			
			if (planeSelection) {
				Menu_LevelSelect.togglePause(false);
				Menu_LevelSelect.ShowPlaneSelection();
			}
			
			// Cycles through 0, 1, 2 and back to 0; any mode of 2 or more wraps to 0.
			if (switchCamera) {
				if (CameraFollow.Instance.CurCameraMode >= 2) {
					CameraFollow.Instance.CurCameraMode = 0;
				} else {
					CameraFollow.Instance.CurCameraMode++;
				}
			}
			
			//The main restart and exit buttons on the big screens and restart screens
			if (restartButton || restartIngame) {
				Menu_LevelSelect.togglePause(false);
				
				// The check runs before numResets++. On levels above 0 the ad shows at counts 5,
				// 10, 15…, which are the 6th, 11th… restarts. On level 0 it shows at counts 3, 6…,
				// which are the 4th, 7th… restarts.
				if ((numResets >= 5 && numResets % 5 == 0 && Menu_LevelSelect.currentLevelID > 0) || 
					(numResets >= 3 && numResets % 3 == 0 && Menu_LevelSelect.currentLevelID == 0)) {
					AdMob_Manager.Instance.showInterstitial();
				}
				
				GoogleAnalytics.Instance.LogEvent("Level Restarts", "Level " + Menu_LevelSelect.currentLevelID);
				
				numResets++;
				
				Menu_LevelSelect.restartLevel();
			}
			
			if (exitIngame) {
				Menu_LevelSelect.togglePause(false);
				GoogleAnalytics.Instance.LogEvent("Return to menu", "During level " + Menu_LevelSelect.currentLevelID);
				Menu_LevelSelect.showIntro();
			}
			
			if (this.menuButton) {
				Menu_LevelSelect.show(false);
			}
			
			if (nextButton) {
				doNextLevel();
			}
			
			if (noRateButton) {
				doNextLevel();
			}
			
			if (yesEnjoyButton) {
				Menu_Ingame.showRateScreen();
			}
			
			if (yesRateButton) {
				
				StaticBits.RateMe();
				
				Menu_LevelSelect.show(false);
			}
			
			// The return leaves Update entirely, so no later flag runs while the endless popup is
			// open.
			if (moreGamesButton) {
				if (Menu_Intro.self.endlessPopup.activeSelf) {
					return;
				}
				GoogleAnalytics.Instance.LogEvent("MoreGames clicks", "During menu");
				Application.OpenURL(StaticBits.moreGamesURL);
			}
			
			if (preExit_ContinueButton) {
				GoogleAnalytics.Instance.LogEvent("Backscreen Actions", "Resume", "Level " + Menu_LevelSelect.currentLevelID);
				Menu_Ingame.hideBackScreen();
			}
			
			if (preExit_ExitButton) {
				GoogleAnalytics.Instance.LogEvent("Backscreen Actions", "Quit", "Level " + Menu_LevelSelect.currentLevelID);
				Application.Quit();
			}
			
			if (controlMethodAnalogue) {
				// The "initial selection" answer is read from controls_2 before the line below
				// overwrites it.
				GoogleAnalytics.Instance.LogEvent("Control Methods", "Buttons", "Is initial selection? " + (PlayerPrefs.GetInt("controls_2", 0) == -1 ? "No" : "Yes"));
				Persistent.analogue = true;
				Persistent.accelerometer = false;
				
				PlayerPrefs.SetInt("controls_2", 1);
				Menu_LevelSelect.ControlsSelected();
			}
			
			if (controlMethodTilt) {
				GoogleAnalytics.Instance.LogEvent("Control Methods", "Tilt", "Is initial selection? " + (PlayerPrefs.GetInt("controls_2", 0) == -1 ? "No" : "Yes"));
				Persistent.accelerometer = true;
				Persistent.analogue = false;
				
				PlayerPrefs.SetInt("controls_2", 2);
				
				Menu_LevelSelect.ControlsSelected();
			}
			
			// The remaining flags act only when both Persistent.self and Menu_Intro.self exist.
			if (Persistent.self != null && Menu_Intro.self != null) {
				if (endlessErrorClose) {
					Menu_Intro.self.endlessPopup.SetActive(false);
				}
				
				if (planeSelectMessageClose) {
					Menu_PlaneSelect.Instance.CloseHintOverlay();
				}
				
				if (planeSelectConfirmClose) {
					Menu_PlaneSelect.Instance.CloseConfirmOverlay();
					Menu_PlaneSelect.Instance.GoLevelSelect();
				}
				
				if (toggleCheats) {
					Persistent.testing = !Persistent.testing;
				}
				
				if (digitalButton) {//digital
					if (Menu_Intro.self.endlessPopup.activeSelf) {
						return;
					}
					Menu_Intro.gogo();//New. merged into play button
					
					if (Localization.Instance.TextStrings.ContainsKey("toastRate") && Application.platform == RuntimePlatform.Android) {
						NativeTools.doToast(Localization.Instance.TextStrings["toastRate"]);
					}
				}
				
				if (analogueButton) {
					if (Menu_Intro.self.endlessPopup.activeSelf) {
						return;
					}
					Menu_Intro.gogo();//New. merged into play button
					
					if (Localization.Instance.TextStrings.ContainsKey("toastRate") && Application.platform == RuntimePlatform.Android) {
						NativeTools.doToast(Localization.Instance.TextStrings["toastRate"]);
					}
				}
				
				if (freeplayButton) {
					if (Menu_Intro.self.endlessPopup.activeSelf) {
						return;
					}
					// Endless mode needs at least 10 unlocked levels. Otherwise the popup opens,
					// and it blocks the play, free-play and more-games buttons through the early
					// returns until endlessErrorClose hides it.
					if (Persistent.self.MaxLevelsUnlocked >= 10) {
						//full levels <= endless unlock
						GoogleAnalytics.Instance.LogEvent("Endless Mode", "Entered after 10 levels completed", "CLIENT_ID", 0);
						Menu_Intro.self.EnterEndlessMode();
						
						if (Localization.Instance.TextStrings.ContainsKey("toastRate") && Application.platform == RuntimePlatform.Android) {
							NativeTools.doToast(Localization.Instance.TextStrings["toastRate"]);
						}
					} else {
						GoogleAnalytics.Instance.LogEvent("Endless Mode", "Attempted entry before 10 levels completed", "CLIENT_ID", 0);
						Menu_Intro.self.endlessPopup.SetActive(true);
					}
				}
				
			}
			

		}
	}
	
	/// <summary>
	/// Either advances to the next level or, on the level whose ID is 30, returns to level select.
	/// </summary>
	void doNextLevel() {
		if (Menu_LevelSelect.currentLevelID != 30) {//30 is Teide
			Menu_LevelSelect.nextLevel();
		} else {
			Menu_LevelSelect.show(false);
		}
	}
	
	
	void OnMouseEnter() {
		buttonActive = true;
	}
	
	void OnMouseExit() {
		buttonActive = false;
	}
}
