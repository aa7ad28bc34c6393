// Stand-in for the in-app cross-promotion (IAS) plug-in: no server is reached; the call prints what was asked.
using System;

public class IAS_Manager {
	public static IAS_Manager Instance = new IAS_Manager();

	public void ResetMainBanners() {
		Console.WriteLine("[ias] main banners reset");
	}
}
