using UnityEngine;

// Holds the settings and scene links that every other script reads. Lives in scene 1.
public class Persistent : MonoBehaviour {
	public static Persistent self = null;

	public static bool paused = false;
	public static bool testing = false;
	public static bool disableAds = false;
	public static bool accelerometer = false; // tilt steers
	public static bool analogue = false; // on-screen joystick steers
	public static int handed = 1; // 1 right handed, 2 left handed

	public const int CRASH_REASON_ROUGH_LANDING = 1;
	public const int CRASH_REASON_TOOCLOSE = 2;
	public const int CRASH_REASON_OUT_OF_MISSILES = 3;
	public const int CRASH_REASON_OOB = 4;
	public static int crash_reason = 0;

	// Frames the current toast stays up; 0 keeps it until the next toast.
	public static int toastTimer = 0;

	public Camera UICamera;
	public Camera secondCamera;
	public GUIText toast1;

	public GameObject radar_quad;
	public GameObject velo_quad;
	public GameObject redplane;

	public Material material_select_lock;
	public Material materials_select_blank;
	public Material material_select_one;
	public Material material_select_two;
	public Material material_select_full;

	public int TotalLevels = 40;
	[HideInInspector]
	public int MaxLevelsUnlocked = 0;
	[HideInInspector]
	public int totalCrashesWithoutVictory = 0;
	[HideInInspector]
	public float TotalTimeSinceHandedSwitch = 0f;
	[HideInInspector]
	public bool CountHandedSwitch = false;

	void Awake() {
		self = this;

		// Restores what the control and hand buttons saved, so a later launch skips the choice.
		handed = PlayerPrefs.GetInt("handed", 1);
		int controls = PlayerPrefs.GetInt("controls_2", 0);
		if (controls == 1) {
			analogue = true;
			accelerometer = false;
		}
		else if (controls == 2) {
			accelerometer = true;
			analogue = false;
		}
	}

	public static void Toast(string text, int time = 0) {
		if (self == null || self.toast1 == null) {
			return;
		}
		self.toast1.text = text;
		toastTimer = time;
	}

	public static bool isMobile() {
		return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
	}

	// While tilt steers, turning the device must not turn the screen.
	public void SetOrientationLock(bool lockIt) {
		if (lockIt) {
			if (Screen.orientation != ScreenOrientation.LandscapeRight) {
				Screen.orientation = ScreenOrientation.LandscapeLeft;
			}
		}
		else {
			Screen.orientation = ScreenOrientation.AutoRotation;
		}
	}

	// Hides the touch controls and the toast so only the screen being opened takes presses.
	public void disableUI() {
		ControlHandler.hideControls();
		Toast(string.Empty);
		if (toast1 != null) {
			toast1.gameObject.SetActive(false);
		}
	}

	// A smart banner is used where allowed and where its height stays within maxHeight pixels.
	public AdmobAd.BannerAdType GetBannerType(float minWidth = 0f, float maxHeight = 85f, bool allowSmart = true, string screenName = "") {
		float smartHeight = Screen.height > 720 ? 90f : 50f;
		if (allowSmart && Screen.width >= minWidth && smartHeight <= maxHeight) {
			return AdmobAd.BannerAdType.SmartBanner;
		}
		return AdmobAd.BannerAdType.Banner;
	}

	void Update() {
		if (CountHandedSwitch) {
			TotalTimeSinceHandedSwitch += Time.deltaTime;
		}

		if (toastTimer > 0) {
			toastTimer--;
			if (toastTimer == 0 && toast1 != null) {
				toast1.text = string.Empty;
			}
		}

		// The back key opens the back screen, and closes it when it is open.
		if (Input.GetKeyDown(KeyCode.Escape) && Menu_Ingame.self != null) {
			if (Menu_Ingame.self.backScreen.activeSelf) {
				Menu_Ingame.hideBackScreen();
			}
			else {
				Menu_Ingame.showBackScreen();
			}
		}
	}
}
