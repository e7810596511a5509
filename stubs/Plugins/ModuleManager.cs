// Stand-in for the analytics plug-in's screen tracking: ModuleManager.EnterModule prints the screen
// and, when asked, shows an interstitial.
using System;

public class ModuleManager
{
    private static ModuleManager _instance;

    public static ModuleManager Instance
    {
        get
        {
            if (null == _instance)
                _instance = new ModuleManager();
            return _instance;
        }
    }

    internal static void Reset()
    {
        _instance = null;
    }

    public void EnterModule(string screen, bool showAd)
    {
        Console.Out.WriteLine("[module] " + screen);
        if (showAd)
            PluginManager.Instance.ShowInterstitial();
    }
}
