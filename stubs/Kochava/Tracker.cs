// Stand-in for the Kochava tracker: records and prints each event with its JSON, sends nothing.
using System;
using System.Collections.Generic;

namespace Kochava
{
    public static class Tracker
    {
        public static readonly List<(string name, string json)> Events = new List<(string, string)>();

        public static void SendEvent(string eventName, string eventInfo)
        {
            Events.Add((eventName, eventInfo));
            Console.WriteLine("[Kochava] " + eventName + " " + eventInfo);
        }
    }
}
