// Stand-in for the Unity Ads service (UnityEngine.Advertisements): prints, no network.
// There is no ad here: IsReady is false and Show answers ShowResult.Failed, unless a test's own call
// SetResultForTests(result) chose the outcome (it stays until changed; null restores "no ad").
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
        private static ShowResult? resultForTests;

        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId, bool testMode = false)
        {
            isInitialized = true;
        }

        public static bool IsReady(string placementId)
        {
            return isInitialized && resultForTests.HasValue;
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            ShowResult result = resultForTests ?? ShowResult.Failed;
            Console.WriteLine("[ads] " + placementId + ": " + result);
            if (showOptions != null && showOptions.resultCallback != null)
                showOptions.resultCallback(result);
        }

        // Stand-in only: the outcome of every later Show (and makes IsReady true); null = no ad again.
        public static void SetResultForTests(ShowResult? result)
        {
            resultForTests = result;
        }
    }
}
