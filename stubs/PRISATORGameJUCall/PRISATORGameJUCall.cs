// Stand-in for the publisher's native bridge (ads and log): logi prints, showads records the
// kind of ad asked for and shows none.
using System;
using System.Collections.Generic;

public class PRISATORGameJUCall
{
    static readonly PRISATORGameJUCall _instance = new PRISATORGameJUCall();

    /// <summary>Every ad kind asked for, in order.</summary>
    public static readonly List<string> AdsRequested = new List<string>();

    public static PRISATORGameJUCall GetInstance() => _instance;

    public void logi(string message) => Console.WriteLine("[Bridge] " + message);

    public void showads(string kind, string caller)
    {
        AdsRequested.Add(kind);
        Console.WriteLine("[Bridge] showads " + kind + " (" + caller + ")");
    }
}
