// Stand-in for the Unity Ads service: every placement is ready, and a shown ad is reported as watched to the end.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool IsReady() => true;
        public static bool IsReady(string placementId) => true;
        public static void Show() => Show("video", null);

        public static void Show(string placementId, ShowOptions options)
        {
            Console.WriteLine("Ad played: " + placementId);
            options?.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}
