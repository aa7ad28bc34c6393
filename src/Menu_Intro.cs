/*
 * Controls the intro menu. Start registers the instance as self, and in testing mode clears the
 * stored rate-screen flag, medal and best height. Update loads the banner once while ads are
 * enabled. Leaving for level select or endless mode hides the intro and clears the static flags,
 * so the banner loads again when the intro next runs.
 */
using UnityEngine;

public class Menu_Intro : MonoBehaviour {
	public GameObject levelSelect;
	public GameObject moreGamesButton;
	public GameObject endlessPopup;

	public GameObject followObj;
	public GameObject lookObj;

    /// <summary>
    /// Static, so these outlive the instance; only the two exit paths clear them.
    /// </summary>
    static bool addedIAS = false;
    static bool addedAdmob = false;

    int framesSinceIAS = -1;
    int frameCount = 0;
    int fixedFrameCount = 0;
	
	private bool escWasDown = false;
	
	public static Menu_Intro self = null;
	
	void Start() {
		self = this;
		this.gameObject.SetActive(true);
		
		if (Persistent.testing) {
			PlayerPrefs.SetInt("shownRateScreen", 0);
			PlayerPrefs.SetInt("medal", 0);
			PlayerPrefs.SetFloat("best", 0f);
			PlayerPrefs.Save();
		}
	}
	
	void FixedUpdate() {
		fixedFrameCount++;
	}
	
	void Update() {
		if (Persistent.self != null && !Persistent.disableAds && !addedAdmob) {
			addedAdmob = true;
			AdMob_Manager.Instance.loadBanner(Persistent.self.GetBannerType(), AdmobAd.AdLayout.BottomCenter, true);
		}
		
		frameCount++;
	}
	
	/// <summary>
	/// Does nothing when no intro instance has started.
	/// </summary>
	public static void gogo() {
		if (self != null) {
			self.gogogo();
		}
	}
	
	void gogogo() {
		levelSelect.SetActive(true);
		Menu_LevelSelect.show(false);
		this.gameObject.SetActive(false);
		addedIAS = false;
        addedAdmob = false;
        frameCount = 0;
        framesSinceIAS = -1;
        IAS_Manager.Instance.ResetMainBanners();
	}
	
	public void EnterEndlessMode() {
		this.gameObject.SetActive(false);
		addedIAS = false;
		addedAdmob = false;
		frameCount = 0;
        framesSinceIAS = -1;
        
        // Endless mode loads level ID 0 with the second flag set.
        Menu_LevelSelect.LoadLevel(0, true);
	}
	
}
