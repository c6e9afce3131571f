// Stand-in for Unity Analytics (UnityEngine.Analytics): keeps the user id it was given.
namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        public static string userId { get; private set; }
        public static AnalyticsResult SetUserId(string id) { userId = id; return AnalyticsResult.Ok; }
    }
}
