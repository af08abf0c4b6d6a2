// Stand-in for Unity Ads (UnityEngine.Advertisements): no ad network behind it; an ad is ready once
// initialised, and showing one writes its placement to the log.
namespace UnityEngine.Advertisements
{
	public static class Advertisement
	{
		static bool initialized;

		public static bool isSupported => true;
		public static void Initialize(string gameId, bool testMode) => initialized = true;
		public static bool IsReady() => initialized;
		public static void Show(string placementId) => Debug.Log("ad: " + placementId);
	}
}
