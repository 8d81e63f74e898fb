// Stand-in for the OneSignal push SDK: records the app id it was started with.
using System;

public class OneSignal
{
    public static string InitializedAppId { get; internal set; }

    public class Builder
    {
        readonly string _appId;

        internal Builder(string appId) => _appId = appId;

        public void EndInit()
        {
            InitializedAppId = _appId;
            Console.WriteLine("[OneSignal] Init " + _appId);
        }
    }

    public static Builder StartInit(string appId) => new Builder(appId);
}
