// Stand-in for Unity Ads (UnityEngine.Advertisements): Advertisement, ShowOptions and ShowResult.
// No ad is shown; a shown ad reports TestResult (Finished unless a test sets another), and Failed
// before Initialize.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished,
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		/// <summary>Test hook: the result every shown ad reports.</summary>
		public static ShowResult TestResult = ShowResult.Finished;

		public static bool isInitialized { get; private set; }

		public static void Initialize(string appId, bool testMode)
		{
			isInitialized = true;
		}

		public static void Show(string zoneId, ShowOptions options)
		{
			ShowResult result = isInitialized ? TestResult : ShowResult.Failed;
			if(options != null && options.resultCallback != null)
				options.resultCallback(result);
		}
	}
}
