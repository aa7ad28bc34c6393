// Stand-in for the AdMob ad plug-in: no ad network is reached. Each call prints what was asked,
// and the banner's visibility follows load, show and hide. No ad is ever paid for or skipped here.
using System;

public class AdmobAd {
	public enum AdLayout { TopCenter, BottomCenter }
	public enum BannerAdType { Banner, SmartBanner }
}

public class AdMob_Manager {
	public static AdMob_Manager Instance = new AdMob_Manager();

	public bool isBannerVisible;

	public void loadBanner(AdmobAd.BannerAdType type, AdmobAd.AdLayout layout, bool show) {
		isBannerVisible = show;
		Console.WriteLine("[ads] banner loaded (" + type + ", " + layout + (show ? ", shown)" : ")"));
	}

	public void showBanner(bool force = false, bool reload = false) {
		isBannerVisible = true;
		Console.WriteLine("[ads] banner shown");
	}

	public void hideBanner(bool force = false) {
		isBannerVisible = false;
		Console.WriteLine("[ads] banner hidden");
	}

	public void showInterstitial() {
		Console.WriteLine("[ads] interstitial asked for");
	}
}
