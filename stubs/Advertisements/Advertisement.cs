// Stand-in for Unity Ads (UnityEngine.Advertisements, the legacy placement API). No ad network: a
// placement is ready while the network has an ad (HasAd, a test may take it away), and showing it
// finishes at once; shown with no ad it fails, as Unity Ads does.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        // Stand-in only, for tests: whether the network has an ad to show.
        public static bool HasAd = true;

        public static bool IsReady(string placementId)
        {
            return HasAd;
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            if (showOptions.resultCallback != null) showOptions.resultCallback(HasAd ? ShowResult.Finished : ShowResult.Failed);
        }
    }
}
