/*
 * Drives the level-select menu and the life of a level around it: it paints lock and star
 * materials from saved badge counts, pages the level grid, and routes clicks and touches by the
 * names of the colliders they hit. Choosing a level first opens a brief screen, then starts a
 * two-step load: LoadLevel clears the old level and sets levelCache, and the next LateUpdate
 * instantiates the level and plane prefabs. Two register calls from outside gate LoadingComplete,
 * which may wait for a control-scheme choice before ControlsSelected starts play. Static fields
 * and the static self reference are shared with the in-game menu, ad, HUD and pause code.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Most entry points are static and reach scene objects through self, so an instance must have run
/// Awake before any of them is called.
/// </summary>
public class Menu_LevelSelect : MonoBehaviour {
	public GameObject LevelSelectCore; // just holds the other two
	public GameObject LevelSelectScreen; // level buttons and selections
	public GameObject LevelSelectStars; // star info at top
	public GameObject PlaneSelectScreen; // plane selections
	public GameObject loadingScreen; // locks controls while loading
	public mobileControlsCS mobControls;
	public iPhoneTextCS phoneText;
	/// <summary>
	/// Resources path of the plane prefab that continueLoadingLevel instantiates; Awake replaces it
	/// with the saved SelectedPlane value and keeps this one only as the default.
	/// </summary>
	public static string bikeString = "plane_707_0";
	/// <summary>
	/// Number of the level now loaded, or -1 when none; ClearLevel resets it, and LevelComplete
	/// builds badge keys from it.
	/// </summary>
	public static int currentLevelID = -1;
	/// <summary>
	/// Level picked from the grid while its brief screen shows; loadFromBrief loads it without the
	/// brief.
	/// </summary>
	private static int briefCache = -1;
	/// <summary>
	/// Pending level number set by LoadLevel; any value above -1 makes LateUpdate finish loading
	/// it, after which it returns to -1.
	/// </summary>
	private static int levelCache = -1;
	public GUITexture moreGamesButton;
	public static Menu_LevelSelect self;
	public static bool playing;
	public static bool loading;
	public static bool has_selected_one_level;

	/// <summary>
	/// Sum of stars over all levels, rebuilt by refresh as the badge value minus one for each
	/// unlocked level, or forced to 999 in testing mode.
	/// </summary>
	private int _PlayerTotalStars = 0;
	public int PlayerTotalStars
	{
		get { return _PlayerTotalStars; }
		private set { _PlayerTotalStars = value; }
	}
	
	public static string currentLevel = "lev_1";
	public SetStarDisplay StarDisplay;
	public List<MeshRenderer> LevelLocks = new List<MeshRenderer>();
	public List<BoxCollider> LevelButtons = new List<BoxCollider>();
	/// <summary>
	/// Set by show so that the next Update rebuilds the locks and star totals once the menu is
	/// active.
	/// </summary>
	private static bool needsRefresh;
	private int frameCount = 0;
	
	public Transform toggleArrow_1, toggleArrow_2, toggleArrow_3;
	private int curView = 1;
	
	/// <summary>
	/// Fraction of a page slide gained per second, so a full slide takes about a third of a second.
	/// </summary>
	private float MoveSpeed = 3.0f;
	private Vector3 OrigMenuPos;
	private float MoveFrom;
	private float MoveTarget;
	private float MovePercent;
	private bool escWasDown;

	void Awake()
	{
		self = this;
		Menu_LevelSelect.bikeString = PlayerPrefs.GetString("SelectedPlane", Menu_LevelSelect.bikeString);
	}

	/// <summary>
	/// Recounts unlocked levels and stars from the PlayerPrefs keys badges_1 to badges_N, then
	/// picks each button's lock material. A stored value of 0 means locked, 1 unlocked with no
	/// stars, and 2 to 4 completed with one to three stars; for example, values 4, 2 and 0 give two
	/// unlocked levels and 3 + 1 = 4 stars.
	/// </summary>
	public void refresh(bool calledFromStarDisplay = false)
	{
		needsRefresh = false;
		//update the locks
		{
			PlayerTotalStars = 0;
			Persistent.self.MaxLevelsUnlocked = 0;
			
			for(int i = 0; i < Persistent.self.TotalLevels; i++)
			{
				int b = PlayerPrefs.GetInt("badges_" + (i+1), 0);
				if(b > 0)
				{
					Persistent.self.MaxLevelsUnlocked++;
					PlayerTotalStars += (b-1);
				}
			}
			
			if(Persistent.testing)
			{
				PlayerTotalStars = 999;
			}

			// go through each level, use special material depending on badges earned
			for(int i = 0 ; i < Persistent.self.TotalLevels; i++)
			{
				// Button index i stands for level i + 1; entries left empty in either list are
				// skipped.
				if(LevelButtons[i] && LevelLocks[i])
				{
					int num_badges = PlayerPrefs.GetInt("badges_" + (i+1).ToString(), 0);
					// The first level shows as unlocked and clickable even when no badges are
					// saved for it.
					if(i == 0 && num_badges <= 0)
						num_badges = 1;
					
					LevelButtons[i].enabled = (num_badges > 0 || Persistent.testing);
					
					Renderer r = LevelLocks[i].renderer;
					r.enabled = true;
			
					
					// Any value outside 1 to 4, including 0, falls to the default lock material.
					switch(num_badges)
					{
					default:	r.material = Persistent.self.material_select_lock;		break;
					case 1: r.material = Persistent.self.materials_select_blank;	break;
					case 2: r.material = Persistent.self.material_select_one;		break;
					case 3: r.material = Persistent.self.material_select_two;		break;
					case 4: r.material = Persistent.self.material_select_full;		break;
					}
				}
			}
		}
		
		// Testing mode hides the lock overlay on the first 40 entries, so LevelLocks needs at
		// least that many items here.
		if(Persistent.testing)
		{
			for(int i = 0; i < 40; i++)
			{
				LevelLocks[i].renderer.enabled = false;
			}
		}
	}
	
	/// <summary>
	/// Counts physics steps: levelFrameCount only while playing, and it is reset by ClearLevel;
	/// frameCount counts every step.
	/// </summary>
	void FixedUpdate()
	{
		if(Menu_LevelSelect.playing)
			Menu_LevelSelect.levelFrameCount++;

		frameCount++;
	}
	
	/// <summary>
	/// Runs the deferred second half of a load started by LoadLevel; continueLoadingLevel resets
	/// levelCache, so each LoadLevel is finished once.
	/// </summary>
	void LateUpdate()
	{
		if(Menu_LevelSelect.levelCache > -1)
		{
			Menu_LevelSelect.continueLoadingLevel(Menu_LevelSelect.levelCache);
		}
	}

	private void showBrief(int briefNum)
	{
    }

    void Start()
    {
        // Reads CameraFollow.Instance, so that singleton must exist before this Start runs.
        OrigMenuPos = CameraFollow.Instance.CameraMenuPosition;
    }
    
    /// <summary>
    /// Pages the level grid: views 1 to 4 put the screen at x = 0, 11.714, 23.428 and 35.142, one
    /// page width apart, while view 0 snaps to the current target and leaves the arrows alone. With
    /// setPos the move slides from the last target, otherwise it jumps. Arrow k faces forward and
    /// is named toggleViewTo(k+1) while the view is at or before page k, and turns 180 degrees as
    /// toggleViewTo(k) once the view is past it; Update dispatches clicks by those names.
    /// </summary>
    void SetView(int view, bool setPos)
    {
        if (view == 0)
        {
            LevelSelectScreen.transform.localPosition = new Vector3(MoveTarget, 0, 0);
        }
        else if (view == 1)
        {
            if (setPos)
            {
                MoveFrom = MoveTarget;
                MoveTarget = 0.0f;
                MovePercent = 0.0f;

                StartCoroutine(MoveLevelSelect());
            }
            else
            {
                MoveTarget = 0.0f;
                // MovePercent at 1 marks the slide finished, so a slide already running stops at
                // its next check.
                MovePercent = 1.0f;
                LevelSelectScreen.transform.localPosition = new Vector3(MoveTarget, 0, 0);
            }

            toggleArrow_1.localEulerAngles = new Vector3(90, 0, 0);
            toggleArrow_1.name = "toggleViewTo2";

            toggleArrow_2.localEulerAngles = new Vector3(90, 0, 0);
            toggleArrow_2.name = "toggleViewTo3";

            toggleArrow_3.localEulerAngles = new Vector3(90, 0, 0);
            toggleArrow_3.name = "toggleViewTo4";

            curView = 1;
        }
        else if (view == 2)
        {
            if (setPos)
            {
                MoveFrom = MoveTarget;
                MoveTarget = 11.714f;
                MovePercent = 0.0f;

                StartCoroutine(MoveLevelSelect());
            }
            else
            {
                MoveTarget = 11.714f;
                MovePercent = 1.0f;
                LevelSelectScreen.transform.localPosition = new Vector3(MoveTarget, 0, 0);
            }

            toggleArrow_1.localEulerAngles = new Vector3(90, 180, 0);
            toggleArrow_1.name = "toggleViewTo1";

            toggleArrow_2.localEulerAngles = new Vector3(90, 0, 0);
            toggleArrow_2.name = "toggleViewTo3";

            toggleArrow_3.localEulerAngles = new Vector3(90, 0, 0);
            toggleArrow_3.name = "toggleViewTo4";

            curView = 2;
        }
        else if (view == 3)
        {
            if (setPos)
            {
                MoveFrom = MoveTarget;
                MoveTarget = 23.428f;
                MovePercent = 0.0f;

                StartCoroutine(MoveLevelSelect());
            }
            else
            {
                MoveTarget = 23.428f;
                MovePercent = 1.0f;
                LevelSelectScreen.transform.localPosition = new Vector3(MoveTarget, 0, 0);
            }

            toggleArrow_1.localEulerAngles = new Vector3(90, 180, 0);
            toggleArrow_1.name = "toggleViewTo1";

            toggleArrow_2.localEulerAngles = new Vector3(90, 180, 0);
            toggleArrow_2.name = "toggleViewTo2";

            toggleArrow_3.localEulerAngles = new Vector3(90, 0, 0);
            toggleArrow_3.name = "toggleViewTo4";

            curView = 3;
        }
        else if (view == 4)
        {
            if (setPos)
            {
                MoveFrom = MoveTarget;
                MoveTarget = 35.142f;
                MovePercent = 0.0f;

                StartCoroutine(MoveLevelSelect());
            }
            else
            {
                MoveTarget = 35.142f;
                MovePercent = 1.0f;
                LevelSelectScreen.transform.localPosition = new Vector3(MoveTarget, 0, 0);
            }

            toggleArrow_1.localEulerAngles = new Vector3(90, 180, 0);
            toggleArrow_1.name = "toggleViewTo1";

            toggleArrow_2.localEulerAngles = new Vector3(90, 180, 0);
            toggleArrow_2.name = "toggleViewTo2";

            toggleArrow_3.localEulerAngles = new Vector3(90, 180, 0);
            toggleArrow_3.name = "toggleViewTo3";
        }
    }

    /// <summary>
    /// Lerps the screen's x from MoveFrom to MoveTarget, adding MoveSpeed times the frame time to
    /// MovePercent once per frame; at 60 fps that is 0.05 a frame, reaching 1 after about 20
    /// frames. It reads the shared fields each frame, so a later SetView changes where a running
    /// slide is heading.
    /// </summary>
    IEnumerator MoveLevelSelect()
    {
        while (MovePercent < 1.0f)
        {
            if (MovePercent + Time.deltaTime >= 1.0f)
            {
                MovePercent = 1.0f;
            }
            else
            {
                MovePercent += MoveSpeed * Time.deltaTime;
            }

            LevelSelectScreen.transform.localPosition = new Vector3(Mathf.Lerp(MoveFrom, MoveTarget, MovePercent), 0, 0);

            yield return null;
        }
    }
	
	/// <summary>
	/// While a level is playing, the menu only keeps the banner ad hidden and handles no input.
	/// </summary>
	void Update()
	{
		if (playing)
		{
			if (AdMob_Manager.Instance.isBannerVisible)
			{
				AdMob_Manager.Instance.hideBanner(false);
			}
			return;
		}

		if(!Persistent.self.UICamera)
			return;

		// Runs the refresh that show requested, now that the menu objects are active.
		if(needsRefresh)
			refresh(false);
		
		Ray ray = Persistent.self.UICamera.ScreenPointToRay(Input.mousePosition);
		
		// F6 turns on testing mode once and repaints the grid with every button enabled.
		if(Input.GetKeyDown(KeyCode.F6) && !Persistent.testing)
		{
			Persistent.testing = true;
			refresh(false);
		}
		
		RaycastHit mouseClickHit;

		// Buttons are found by casting the mouse position through the UI camera and matching the
		// hit object's name; a hit level button must be named with a plain integer because
		// int.Parse reads it.
		if(Physics.Raycast(ray, out mouseClickHit) && Input.GetMouseButtonDown(0) && mouseClickHit.collider != null)
		{
			if (mouseClickHit.collider.gameObject.name == "undo")
			{
				// Snaps the grid to its current page target before leaving for the intro.
				SetView(0, false);
				Menu_LevelSelect.showIntro();
			}
			else if (mouseClickHit.collider.gameObject.name == "toggleViewTo1")
			{
				SetView(1, true);
			}
			else if (mouseClickHit.collider.gameObject.name == "toggleViewTo2")
			{
				SetView(2, true);
			}
			else if (mouseClickHit.collider.gameObject.name == "toggleViewTo3")
			{
				SetView(3, true);
			}
			else if (mouseClickHit.collider.gameObject.name == "toggleViewTo4")
			{
				SetView(4, true);
			}
			else if (mouseClickHit.collider.gameObject.name == "planeselect")
			{
				Menu_LevelSelect.ShowPlaneSelection();
			}
			else if (checkHitLevelButton(mouseClickHit.collider))
			{
				SetView(0, false);
				// The button's object name is its level number, so the button named 5 loads level
				// 5 and its badges_5 progress.
				int i = int.Parse(mouseClickHit.collider.gameObject.name);
				{
					// A grid selection goes through the brief screen first.
					Menu_LevelSelect.LoadLevel(i, true);
				}
			}
		}
		
		// A tap that also raised the simulated mouse click was handled above.
		if (Application.platform != RuntimePlatform.WindowsPlayer && !Input.GetMouseButtonDown(0))
		{
			// Only touches that begin this frame count, so a held finger does not fire again.
			foreach(Touch touch in Input.touches) 
			{
				if(touch.phase == TouchPhase.Began)
				{
					Ray touchRay = Persistent.self.UICamera.ScreenPointToRay(touch.position);
					RaycastHit touchHit;
					// The touch branch has no page 4 arrow and does not call SetView(0) first,
					// unlike the mouse branch.
					{
						if(Physics.Raycast(touchRay, out touchHit) && touchHit.collider != null)
						{
							if (touchHit.collider.gameObject.name == "undo")
							{
								Menu_LevelSelect.showIntro();
							}
							else if (touchHit.collider.gameObject.name == "toggleViewTo1")
							{
								SetView(1, true);
							}
							else if (touchHit.collider.gameObject.name == "toggleViewTo2")
							{
								SetView(2, true);
							}
							else if (touchHit.collider.gameObject.name == "toggleViewTo3")
							{
								SetView(3, true);
							}
							else if (touchHit.collider.gameObject.name == "planeselect")
							{
								Menu_LevelSelect.ShowPlaneSelection();
							}
							else if (checkHitLevelButton(touchHit.collider))
							{
								int i = int.Parse(touchHit.collider.gameObject.name);
								Menu_LevelSelect.LoadLevel(i, true);
							}
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Separates level buttons from other named colliders by identity in LevelButtons, using a
	/// linear scan.
	/// </summary>
	private bool checkHitLevelButton(Collider inCollider)
	{
		for(int i = 0; i < LevelButtons.Count; i++)
		{
			if(LevelButtons[i] == inCollider)
				return true;
		}
		
		return false;
	}
	
	// plane and level objects
	private static GameObject bikeInstance;
	/// <summary>
	/// Live level and plane objects, destroyed by ClearLevel and created again by
	/// continueLoadingLevel.
	/// </summary>
	private static GameObject levelInstance;
	public static int levelFrameCount = 0;
	
	/// <summary>
	/// Both load flags must be true before LoadingComplete runs; ClearLevel resets each one when it
	/// destroys the matching object, so a flag from an old load cannot complete a new one.
	/// </summary>
	private static bool level_has_loaded = false;
	private static bool bike_has_loaded = false;
	private static bool adDidLoad = false;
	
	
	/// <summary>
	/// Leaves the level select for the intro menu: tears down any level, resets loop tracking and
	/// hides the three level-select objects before enabling the intro.
	/// </summary>
	public static void showIntro()
	{
		Persistent.self.SetOrientationLock(false);
		CameraFollow.Instance.SetMenuMode(true);
		Menu_LevelSelect.ClearLevel();
		LoopScript.reset();

		Menu_LevelSelect.self.LevelSelectCore.SetActive(false);
		
		Menu_LevelSelect.self.LevelSelectScreen.SetActive(false);
		Menu_LevelSelect.self.LevelSelectStars.SetActive(false);
		GoogleAnalytics.Instance.LogScreen("Main Menu");
		if (MenuButton.currentAdvertButton != null)
		{
			MenuButton.currentAdvertButton.reLockButton();
		}

		Menu_Intro.self.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Tears down a level with its HUD, radar targets, fires, toast and controls, and sets playing
	/// to false. The parameter is set to false on entry, so the level object is destroyed and
	/// currentLevelID goes back to -1 whatever the caller passes.
	/// </summary>
	public static void ClearLevel(bool reloadingSameLevel = false)
	{
		Joystick.restartJoysticks();
		Lever.restartJoysticks();
		reloadingSameLevel = false;
		{
			ControlHandler.throttleDown = false;
			Persistent.crash_reason = Persistent.CRASH_REASON_TOOCLOSE;
			Persistent.self.radar_quad.SetActive(false);
			Persistent.self.velo_quad.SetActive(false);
			Persistent.self.redplane.SetActive(false);

			// destroy plane
			if(bikeInstance != null)
			{
				GameObject.Destroy(bikeInstance);
				bike_has_loaded = false;
			}
			
			// destroy level
			if(!reloadingSameLevel && levelInstance != null)
			{
				GameObject.Destroy(levelInstance);
				level_has_loaded = false;
			}
			
			// stop controls from flashing, etc
			BatteryIndicator.flashArrow(null);
			
			// remove toast
			Persistent.Toast(string.Empty);
			
			// destroy all radar
			MeshRadar.clearTargets();
			
			// destroy all fire
			
			Fire.clearList();
			
			if(!reloadingSameLevel)
				currentLevelID = -1;
			
			BodyTrigger.inLandingArea = false;
			
			// remove touch control objects
			Menu_Ingame.clearMe();
			ControlHandler.hideControls();
			
			iPhoneTextCS.clearMe();
			
			playing = false;
		  }
		
		
		// The frame counter starts from zero for the next level.
		Menu_LevelSelect.levelFrameCount = 0;
		
		Wrapper.cleanup();
	}
	
	/// <summary>
	/// Moves on through the brief screen of the following level; after level 3 this shows the brief
	/// for level 4.
	/// </summary>
	public static void nextLevel()
	{
		LoadLevel(currentLevelID + 1, true);
	}
	
	/// <summary>
	/// Reloads the current level at once, without the brief; the level object is still destroyed
	/// and created again.
	/// </summary>
	public static void restartLevel()
	{
		LoadLevel(currentLevelID);
	}
	
	public static void loadFromBrief()
	{
		LoadLevel(briefCache);
	}

	/// <summary>
	/// With showBrief it only remembers the level and swaps the grid for the brief screen.
	/// Otherwise it starts the load: it shows the selection objects under the loading screen,
	/// clears the old level and leaves levelCache for LateUpdate to finish.
	/// </summary>
	public static void LoadLevel(int inLevel, bool showBrief = false)
	{	
		if(showBrief)
		{
			briefCache = inLevel;
			
			Menu_LevelSelect.self.LevelSelectCore.SetActive(false);
			
			Menu_LevelSelect.self.LevelSelectScreen.SetActive(false);
			Menu_LevelSelect.self.LevelSelectStars.SetActive(false);
			
			  Menu_Ingame.self.showBriefScreen(inLevel);
			return;
		}
		
		Menu_LevelSelect.loading = true;
		
		Menu_LevelSelect.self.LevelSelectCore.SetActive(true);
		
		Menu_LevelSelect.self.LevelSelectScreen.SetActive(true);
		Menu_LevelSelect.self.LevelSelectStars.SetActive(true);
		Menu_LevelSelect.has_selected_one_level = true;
		// Stored before ClearLevel resets currentLevelID, so restartLevel keeps its level number.
		levelCache = inLevel;
		LoopScript.reset();
		
		Menu_LevelSelect.ClearLevel(false);
		
		Menu_LevelSelect.self.loadingScreen.SetActive(true); // locks the controls during loading

		IAS_Manager.Instance.ResetMainBanners();
	}
	
	/// <summary>
	/// Instantiates the Resources prefab lev_N and the selected plane, for example lev_7 for level
	/// 7; LoadLevel has already set currentLevelID to -1, so the level check passes.
	/// LoadingComplete then waits until both RegisterLevelDidLoad and RegisterBikeDidLoad have been
	/// called.
	/// </summary>
	private static void continueLoadingLevel(int inLevel)
	{
		levelCache = -1;

		string level = "lev_" + inLevel;
		
		if(currentLevelID != inLevel)
			levelInstance = (GameObject)Instantiate(Resources.Load(level, typeof(GameObject)));
		
		bikeInstance = (GameObject)Instantiate(Resources.Load(bikeString, typeof(GameObject)));

		currentLevel = level;
		currentLevelID = inLevel;
		
		Menu_LevelSelect.self.LevelSelectCore.SetActive(false);
		
		Menu_LevelSelect.self.LevelSelectScreen.SetActive(false);
		Menu_LevelSelect.self.LevelSelectStars.SetActive(false);
	}
	
	/// <summary>
	/// Returns to the grid: requests a bottom banner unless ads are off, clears any level, and
	/// marks the grid for a refresh on the next Update.
	/// </summary>
	public static void show(bool goStraightToIntro = false)
	{
		if (Persistent.self != null && !Persistent.disableAds)
		{
			AdMob_Manager.Instance.loadBanner(Persistent.self.GetBannerType(0.0f, 85.0f, false, "Level Select"), AdmobAd.AdLayout.BottomCenter, true);
		}

		ClearLevel();
		needsRefresh = true;
        self.LevelSelectCore.SetActive(true);
        self.LevelSelectScreen.SetActive(true);
        self.LevelSelectStars.SetActive(true);
	}

    /// <summary>
    /// Swaps the level-select objects for the plane selection screen after clearing any level.
    /// </summary>
    public static void ShowPlaneSelection()
    {
		ClearLevel();
        CameraFollow.Instance.SetMenuMode(true);

        self.PlaneSelectScreen.SetActive(true);
		self.LevelSelectCore.SetActive(false);
		self.LevelSelectScreen.SetActive(false);
		self.LevelSelectStars.SetActive(false);
		GoogleAnalytics.Instance.LogScreen("Plane Selection");
    }

	/// <summary>
	/// Whichever of the two register calls comes second runs LoadingComplete.
	/// </summary>
	public static void RegisterBikeDidLoad()
	{
		bike_has_loaded = true;

		if(bike_has_loaded && level_has_loaded)
			LoadingComplete();
	}
	
	public static void RegisterLevelDidLoad()
	{
		level_has_loaded = true;
		if(bike_has_loaded && level_has_loaded)
			LoadingComplete();
	}

	/// <summary>
	/// Moves the camera behind the plane body, hides the banner, raises the saved numPlays count
	/// and clears loading. Until controls_2 is saved above 0 it shows the control-scheme chooser
	/// and pauses; otherwise it starts play at once. playing stays false until ControlsSelected
	/// runs.
	/// </summary>
	private static void LoadingComplete()
	{
		CameraFollow.Instance.SetMenuMode(false);
		CameraFollow.Instance.SetThirdPersonView(Motorcycle_Controller.Instance.body.transform);
		if (!Persistent.disableAds)
		{
			AdMob_Manager.Instance.hideBanner(false);
		}

		Persistent.toastTimer = 1;
		int plays = PlayerPrefs.GetInt("numPlays", 0);
		plays ++;
		PlayerPrefs.SetInt("numPlays", plays);
		playing = false;
		
		loading = false;
		
		if(PlayerPrefs.GetInt("controls_2", 0) <= 0)
		{
			Menu_Ingame.self.ControlScheme.SetActive(true);
			Persistent.self.toast1.gameObject.SetActive(false);
			Persistent.paused = true;
		}
		else
		{
			ControlsSelected();
		}
	}
	
	/// <summary>
	/// Starts play: resumes time without the pause menu, sets playing, shows the controls and HUD,
	/// and hides the loading screen that has blocked input since LoadLevel.
	/// </summary>
	public static void ControlsSelected()
	{
		Menu_Ingame.self.ControlScheme.SetActive(false);		
		Persistent.self.toast1.gameObject.SetActive(true);
		togglePause(false, false);
		playing = true;
		ControlHandler.showControls();
		BatteryIndicator.goingForward = true;
		BatteryIndicator.force_update();
		
		self.loadingScreen.SetActive(false); // unlocks the controls after loading
		self.phoneText.gameObject.SetActive(true);
		iPhoneTextCS.setText(string.Empty);
		iPhoneTextCS.self.repositionText();
		
		// set HUD
		Persistent.self.radar_quad.SetActive(true);
		Persistent.self.velo_quad.SetActive(true);
		Persistent.self.redplane.SetActive(true);

		MeshVelo.setPos();
		RedPlane.self.setPos();
	}
	
	public static void LevelComplete()
	{
		Persistent.self.SetOrientationLock(false);
		// Level 0 returns here, after the orientation unlock, and saves no badges.
		if(Menu_LevelSelect.currentLevelID == 0)
			return;
		
		Persistent.self.totalCrashesWithoutVictory = 0;
		
		playing = false;
		
		BodyTrigger.finish = true;
		Motorcycle_Controller.Instance.isControllable = false;

		Persistent.self.toast1.gameObject.SetActive(false);
		ControlHandler.hideBottomControls();
		
		Menu_Ingame.showLevelPassed();
		
		GoogleAnalytics.Instance.LogScreen("Level Passed: " + Menu_LevelSelect.currentLevelID);
		GoogleAnalytics.Instance.LogEvent("Level Passed", "Level " + Menu_LevelSelect.currentLevelID, null, 0);
		iPhoneTextCS.self.gameObject.SetActive(false);
		
		Menu_LevelSelect.showMiddleAdmob();

		// clear HUD
		MeshRadar.setPos();
		MeshVelo.setPos();
		RedPlane.self.setPos();
		Persistent.self.radar_quad.SetActive(false);
		Persistent.self.velo_quad.SetActive(false);
		Persistent.self.redplane.SetActive(false);
		
		
		// Badge values run from 2 to 4: completion, plus one for all loops and one for time left;
		// all loops but no time left saves 3, which refresh shows as two stars.
		int scoreToSave = 2; // default: just completed level
		if(LoopScript.did_get_all_loops)	scoreToSave++; // simple: all loops
		if(Motorcycle_Controller.Instance.timeLeft > 0)	scoreToSave++; // done in time
		
		// set max score
		if(scoreToSave > PlayerPrefs.GetInt("badges_"+Menu_LevelSelect.currentLevelID.ToString()))
		{
			PlayerPrefs.SetInt("badges_"+Menu_LevelSelect.currentLevelID.ToString(), scoreToSave);
		}
		
		// unlock next level
		if(1 > PlayerPrefs.GetInt("badges_"+(Menu_LevelSelect.currentLevelID+1).ToString()))
		{
			PlayerPrefs.SetInt("badges_"+(Menu_LevelSelect.currentLevelID+1).ToString(), 1);
		}
	}
	
	/// <summary>
	/// Pauses by setting Time.timeScale to 0 and muting the engine, or resumes at scale 1 and full
	/// volume. With showPauseMenu it also toggles the pause menu, the toast and the banner;
	/// ControlsSelected passes false so only time and sound change.
	/// </summary>
	public static void togglePause(bool doPause, bool showPauseMenu = true)
	{
		if (showPauseMenu)
		{
			if (doPause)
			{
				AdMob_Manager.Instance.hideBanner(true);
			}
			else
			{
				AdMob_Manager.Instance.showBanner(true,false);
			}

			// turn on pause text
			Menu_Ingame.self.PauseMenu.SetActive(doPause);
			Persistent.self.toast1.gameObject.SetActive(!doPause);
		}
		
		// toggle time scale
		if(doPause)
		{
			Time.timeScale = 0.0f;
			
			// dam that engine sound
			if(Motorcycle_Controller.Instance != null)
			{
				Persistent.paused = true;
				Motorcycle_Controller.Instance.audioSource.volume = 0;
			}
		}
		else
		{
			Time.timeScale = 1.0f;
			
			// dam that engine sound
			if(Motorcycle_Controller.Instance != null)
			{
				Persistent.paused = false;
				Motorcycle_Controller.Instance.audioSource.volume = 1;
			}			
		}
	}
	
	// when fullscreen ad is up, stop the game
	public static void pauseGame()
	{
		CameraFollow.Instance.GetComponent<Camera>().enabled = false;
		Persistent.self.secondCamera.enabled = true;
		if(playing)
		{
			Time.timeScale = 0.0f;
			
			// dam that engine sound
			if(Motorcycle_Controller.Instance != null)
			{
				Persistent.paused = true;
				Motorcycle_Controller.Instance.audioSource.volume = 0;
			}
		}
	}
	/// <summary>
	/// Restores the main camera; time resumes only if a level is playing and the game was not
	/// paused before, so an open pause menu stays frozen.
	/// </summary>
	public static void unPauseGame(bool wasPausedBeforeBackScreen)
	{
		CameraFollow.Instance.GetComponent<Camera>().enabled = true;
		Persistent.self.secondCamera.enabled = false;
		if(playing && !wasPausedBeforeBackScreen)
		{
			Time.timeScale = 1.0f;
			
			// dam that engine sound
			if(Motorcycle_Controller.Instance != null)
			{
				Persistent.paused = false;
				Motorcycle_Controller.Instance.audioSource.volume = 1;
			}
		}
	}
	
	/// <summary>
	/// Shows the restart screen after a crash; unlike LevelComplete it saves no badges and does not
	/// reposition the HUD before hiding it.
	/// </summary>
	public static void LevelCrash()
	{
		Persistent.self.SetOrientationLock(false);
		playing = false;
		
		// clear toast
		Persistent.self.toast1.gameObject.SetActive(false);
		
		Menu_Ingame.showRestartScreenBasic();

		GoogleAnalytics.Instance.LogScreen("Level Failed: " + Menu_LevelSelect.currentLevelID);
		GoogleAnalytics.Instance.LogEvent("Level Failed", "Level " + Menu_LevelSelect.currentLevelID, null, 0);
		iPhoneTextCS.self.gameObject.SetActive(false);
		
		Menu_LevelSelect.showMiddleAdmob();

		// clear HUD
		Persistent.self.radar_quad.SetActive(false);
		Persistent.self.velo_quad.SetActive(false);
		Persistent.self.redplane.SetActive(false);
	}
    /// <summary>
    /// Requests the same bottom banner as show, tagged Level End, after a level is passed or
    /// failed.
    /// </summary>
    public static void showMiddleAdmob()
    {
        if (Persistent.self != null && !Persistent.disableAds)
        {
            AdMob_Manager.Instance.loadBanner(Persistent.self.GetBannerType(0.0f, 85.0f, false, "Level End"), AdmobAd.AdLayout.BottomCenter, true);
        }
    }
}
