// Stand-in for Unity Ads (UnityEngine.Advertisements, the legacy placement API). No ad network: a
// placement is always ready, and showing it finishes at once.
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
        public static bool IsReady(string placementId)
        {
            return true;
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            if (showOptions.resultCallback != null) showOptions.resultCallback(ShowResult.Finished);
        }
    }
}
