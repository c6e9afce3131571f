// Stand-in for Unity Ads (UnityEngine.Advertisements), an ad service: once initialized an ad is ready, and showing it
// plays it to its end at once (ShowResult.Finished), taking the game to the background and back as a phone does.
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
        public static bool isInitialized { get; private set; }
        public static void Initialize(string gameId, bool testMode) { isInitialized = true; }
        public static bool IsReady() => isInitialized;
        public static void Show(ShowOptions showOptions)
        {
            Engine.Pause(true);
            Engine.Pause(false);
            showOptions?.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}
