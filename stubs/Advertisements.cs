// Stand-in for the Unity Ads service (UnityEngine.Advertisements): every placement is ready and a
// shown ad reports Finished at once, unless a test's own call sets Ready or Result (a null Result
// leaves the ad showing).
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
		public static bool Ready = true;
		public static ShowResult? Result = ShowResult.Finished;
		public static int Shown;

		public static bool IsReady(string placementId) => Ready;

		public static void Show(string placementId, ShowOptions showOptions)
		{
			Shown++;
			if (Result != null) showOptions.resultCallback(Result.Value);
		}
	}
}
