// Stand-in for the Unity Ads service (UnityEngine.Advertisements). Not Unity Ads: no ad network is reached; every
// placement is ready, and showing one prints what would be shown and reports it finished.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public static bool IsReady () => true;

		public static void Show () => Show ("video", null);

		public static void Show (string placementId, ShowOptions showOptions)
		{
			Console.WriteLine ("[ad stand-in] shows the " + placementId + " ad");
			showOptions?.resultCallback?.Invoke (ShowResult.Finished);
		}
	}
}
