/*
 * Holds the in-game overlay screens and fills them with level results. Static methods reach the
 * live instance through self. The first instance survives scene loads, and any later copy destroys
 * itself in Awake. Win and restart screens compute their text from the vehicle state, stored bests
 * and crash reason. The brief screen shows an interstitial once per level, and winning that level
 * re-arms it.
 */
using UnityEngine;
using System.Collections.Generic;

// Handles ingame menus and interaction

public class Menu_Ingame : MonoBehaviour {
	public static Menu_Ingame self = null;
	
	public GameObject WinScreen;
	public GameObject WinScreenLastLevel;
	public GameObject RestartScreen;
	public GameObject MenuBackground;
	public GameObject enjoyScreen;
	public GameObject rateScreen;
	public GameObject clickGuard;
	public GameObject RestartScreenBasic;
	public GameObject briefScreen;
	public GameObject backScreen;
	public GameObject ControlScheme;
	public GameObject PauseMenu;
	
	public BriefReader briefReader;
	
	//====
	public GUIText medalText1;
	public GUIText medalText2;
	public GUIText bestScore1;
	public GUIText bestScore2;
	public GUIText myScore1;
	public GUIText myScore2;
	public GUIText restartText1;
	public GUIText restartText2;
	public GUIText winText1;
	public GUIText winText2;
	//==
	
	private static bool created = false;
	
	/// <summary>
	/// Indexed by the medal value. showRestartScreen only produces 0–4.
	/// </summary>
	public static string[] medalNames = {"None", "Bronze", "Silver", "Gold", "Platinum", "Awesome", "Cheater"};
	
	public static void clearMe() {
		if (self != null) {
			self.WinScreen.SetActive(false);
			self.WinScreenLastLevel.SetActive(false);
			self.MenuBackground.SetActive(false);
			self.enjoyScreen.SetActive(false);
			self.rateScreen.SetActive(false);
			self.clickGuard.SetActive(false);
			self.RestartScreenBasic.SetActive(false);
			self.briefScreen.SetActive(false);
			self.backScreen.SetActive(false);
			self.ControlScheme.SetActive(false);
			self.PauseMenu.SetActive(false);
		}
	}
	
	/// <summary>
	/// Lets hideBackScreen restore the pause state from before the back screen, instead of always
	/// unpausing.
	/// </summary>
	public bool wasPausedBeforeBackscreen;
	
	/// <summary>
	/// One flag per level ID. Start fills indices 0–40, so a higher ID, or any call before Start,
	/// throws out of range.
	/// </summary>
	private List<bool> shownLvBrief = new List<bool>();
	
	void Awake() {
		if (!created) {
			DontDestroyOnLoad (gameObject);
			created = true;
			
			self = this;
			
			// Sizes the guard to the screen at wake time so it covers everything behind the
			// overlays.
			if (clickGuard != null) clickGuard.GetComponent<GUITexture>().pixelInset = new Rect(0,0,Screen.width, Screen.height);
		} else {
			Destroy(this.gameObject);
		}
	}
	
	void Start() {
		for (int i = 0; i <= 40; i++) {
			shownLvBrief.Add(false);
		}
	}
	
	public void showBriefScreen(int inLevel) {
		// The reader must be assigned before setValuesForLevel uses it.
		BriefReader.self = self.briefReader;
		BriefReader.setValuesForLevel(inLevel);
		
		Persistent.self.disableUI();
		self.clickGuard.SetActive(true);
		self.briefScreen.SetActive(true);
		
		// The interstitial plays only the first time a level's brief is shown. showLevelPassed
		// resets the flag, so after a win the brief shows the ad again.
		if (!shownLvBrief[inLevel]) {
			shownLvBrief[inLevel] = true;
			
			AdMob_Manager.Instance.showInterstitial();
		}
		
	}
	
	public static void showEnjoyScreen() {
		
		Persistent.self.disableUI();
		self.enjoyScreen.SetActive(true);
		self.clickGuard.SetActive(true);
	}
	
	public static void showRateScreen() {
		clearMe();
		iPhoneTextCS.clearMe();
		ControlHandler.hideControls();
		self.rateScreen.SetActive(true);
		self.clickGuard.SetActive(true);
	}
	
	public static void showLevelPassed() {//victory screen
		
		self.shownLvBrief[Menu_LevelSelect.currentLevelID] = false;
		
		// Example: time ran out and loops were missed, so 3 − 1 − 1 = 1 star. The text is
		// "missComplete" because that assignment comes last.
		StarAnimation.TotalGoldStars = 3;//3 gold. Change a bit below to decrement this
		
		string compStr = Localization.Instance.TextStrings["fullComplete"];
		if (Motorcycle_Controller.Instance.timeLeft <= 0) {
			compStr = Localization.Instance.TextStrings["lateComplete"];
			StarAnimation.TotalGoldStars -= 1;
		}
		if (!LoopScript.did_get_all_loops) {//DID NOT get all the loops
			compStr = Localization.Instance.TextStrings["missComplete"];	
			StarAnimation.TotalGoldStars -= 1;
		}
		self.winText1.text = compStr;
		self.winText2.text = compStr;
		
		// Level ID 40 gets its own final win screen.
		if (Menu_LevelSelect.currentLevelID != 40) {
			//win menu
			self.WinScreen.SetActive(true);
		} else {
			//win menu last level
			self.WinScreenLastLevel.SetActive(true);
		}
	}
	
	//Show / hide the back screen by pauseing the game
	public static void showBackScreen(int nextScreen = 0) {//nextScreen - for uploading. next screen to go to form this screen, 0 = quit
		self.wasPausedBeforeBackscreen = Persistent.paused;
		
		Menu_LevelSelect.pauseGame();
		self.backScreen.SetActive(true);
		
		AdMob_Manager.Instance.hideBanner();
		
		GoogleAnalytics.Instance.LogEvent("Backscreen Actions", "Show Backscreen", "Level " + Menu_LevelSelect.currentLevelID);
	}
	
	public static void hideBackScreen() {
		Menu_LevelSelect.unPauseGame(self.wasPausedBeforeBackscreen);
		self.backScreen.SetActive(false);
		
		
		AdMob_Manager.Instance.showBanner();//iOS AdMob
		
		GoogleAnalytics.Instance.LogEvent("Backscreen Actions", "Hide Backscreen", "Level " + Menu_LevelSelect.currentLevelID);
	}
	
	public static void showRestartScreenBasic() {
		// Entry 0 is the fallback for any crash reason not matched below.
		string crashReason = Localization.Instance.ArrayStrings["crashReasons"][0];
		if (Persistent.crash_reason == Persistent.CRASH_REASON_ROUGH_LANDING) crashReason = Localization.Instance.ArrayStrings["crashReasons"][1];
		if (Persistent.crash_reason == Persistent.CRASH_REASON_TOOCLOSE) crashReason = Localization.Instance.ArrayStrings["crashReasons"][2];
		if (Persistent.crash_reason == Persistent.CRASH_REASON_OUT_OF_MISSILES) crashReason = Localization.Instance.ArrayStrings["crashReasons"][3];
		if (Persistent.crash_reason == Persistent.CRASH_REASON_OOB) crashReason = Localization.Instance.ArrayStrings["crashReasons"][4];
		
		self.restartText1.text = crashReason;
		self.restartText2.text = crashReason;
		
		ControlHandler.hideBottomControls();//new
		self.RestartScreenBasic.SetActive(true);
	}
	
	public static void showRestartScreen() {//height restart screen
		// The height is floored before comparing, and the best is kept in PlayerPrefs under
		// "best". The medal thresholds are strict.
		float score = Mathf.Floor(Motorcycle_Controller.Instance.vehiclePos);
		float bestRecord = PlayerPrefs.GetFloat("best", 0);
		
		int mymedal = PlayerPrefs.GetInt("medal", 0);
		// The medal only changes with a new best score, so a worse run keeps the stored medal.
		// Example: a score of 150 gives 3 (gold); 20 exactly stays 0.
		if (score > bestRecord) {//new high score!
			bestRecord = score;
			PlayerPrefs.SetFloat("best", bestRecord);
			if (bestRecord > 20) {//bronze
				mymedal = 1;
			} 
			if (bestRecord > 40) {//silver
				mymedal = 2;
			}
			if (bestRecord > 100) {//gold
				mymedal = 3;
			}
			if (bestRecord > 200) {//platinum
				mymedal = 4;
			}
			PlayerPrefs.SetInt("medal", mymedal);
		}
		
		string medStr = "Medal: " + medalNames[mymedal];
		self.medalText1.text = medStr;
		self.medalText2.text = medStr;
		
		string bestScoreStr = bestRecord + "m";
	
		self.bestScore1.text = bestScoreStr;
		self.bestScore2.text = bestScoreStr;
		
		string myScoreStr = score + "m";
		self.myScore1.text = myScoreStr;
		self.myScore2.text = myScoreStr;
		
	}
}
