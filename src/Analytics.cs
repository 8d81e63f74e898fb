/*
 * Sends game events to GameAnalytics and the Kochava tracker, first passing each event name to
 * PRISATORGameJUCall.logi. SendEvent and SendEventValue turn their trailing arguments into a JSON
 * object. Warning sends a Warning-severity error event plus a message field. SendEvent also calls
 * showads for three specific event names. GetAnalyticsName builds a hyphen-joined path for naming
 * scene objects in events.
 */
using JsonFx.Json;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Analytics
{
    public static void SendEvent(string eventName, params object[] args)
    {
        PRISATORGameJUCall.GetInstance().logi("Analytics SendEvent eventName:" + eventName);
        // These are exact, case-sensitive matches, and each passes its own key to showads; the
        // event is still sent afterwards.
        if (eventName.Equals("Game:OpenHints")) {
            PRISATORGameJUCall.GetInstance().showads("intervalopenhints","Analytics SendEvent");
        }
        if (eventName.Equals("Game:BackToMenu")) {
            PRISATORGameJUCall.GetInstance().showads("intervalgamepause", "Analytics SendEvent");
        }
        if (eventName.Equals("Menu:GoToLoveScene")) {
            PRISATORGameJUCall.GetInstance().showads("videorewardads", "Analytics SendEvent");
        }

        GameAnalyticsSDK.GameAnalytics.NewDesignEvent(eventName);

        Dictionary<string, object> parameterDict = new Dictionary<string, object>();
        // Args are read as alternating key/value pairs, so ("room", "Cave", "tries", 2) becomes
        // {"room":"Cave","tries":2}. The ++i in the body skips past each value, and every key must
        // be a string for the cast.
        for (int i = 0; i < args.Length; i++)
        {
            parameterDict[((string)args[i])] = args[++i];
        }

        Kochava.Tracker.SendEvent(eventName, JsonWriter.Serialize(parameterDict));
    }

    public static void SendEventValue(string eventName, float value, params object[] args)
    {
        PRISATORGameJUCall.GetInstance().logi("Analytics SendEventValue eventName:" + eventName);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent(eventName);

        Dictionary<string, object> parameterDict = new Dictionary<string, object>();
        // The value is added first, so a pair in args whose key is "value" overwrites it.
        parameterDict.Add("value", value);
        for (int i = 0; i < args.Length; i++)
        {
            parameterDict[((string)args[i])] = args[++i];
        }

        Kochava.Tracker.SendEvent(eventName, JsonWriter.Serialize(parameterDict));
    }

    public static void Warning(string eventName, string message)
    {
        PRISATORGameJUCall.GetInstance().logi("Analytics Warning eventName:" + eventName);
        GameAnalyticsSDK.GameAnalytics.NewErrorEvent(GameAnalyticsSDK.GAErrorSeverity.Warning, eventName + " - " + message);

        var parameterDict = new Dictionary<string, object>();
        parameterDict.Add("message", message);

        Kochava.Tracker.SendEvent(eventName, JsonWriter.Serialize(parameterDict));
    }

    public static string GetAnalyticsName(GameObject gameObject)
    {
        string name = gameObject.name;
        // Walks up through the parents, prefixing each name, and stops at the root or at a parent
        // named "Rooms", which is left out; Rooms/Cave/Door/Key gives "Cave-Door-Key".
        for (Transform parent = gameObject.transform.parent; parent != null && parent.gameObject.name != "Rooms"; parent = parent.parent)
        {
            name = parent.gameObject.name + "-" + name;
        }
        return name;
    }
}
