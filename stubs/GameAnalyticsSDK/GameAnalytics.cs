// Stand-in for the GameAnalytics SDK: records and prints each event, sends nothing.
using System;
using System.Collections.Generic;

namespace GameAnalyticsSDK
{
    public enum GAErrorSeverity
    {
        Warning,
    }

    public static class GameAnalytics
    {
        /// <summary>Every event sent, as "design:NAME" or "error:SEVERITY:MESSAGE".</summary>
        public static readonly List<string> Events = new List<string>();
        public static bool Initialized { get; internal set; }

        public static void Initialize()
        {
            Initialized = true;
            Console.WriteLine("[GameAnalytics] Initialize");
        }

        public static void NewDesignEvent(string eventName) => Record("design:" + eventName);

        public static void NewErrorEvent(GAErrorSeverity severity, string message) => Record("error:" + severity + ":" + message);

        static void Record(string entry)
        {
            Events.Add(entry);
            Console.WriteLine("[GameAnalytics] " + entry);
        }
    }
}
