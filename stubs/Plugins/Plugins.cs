// Stand-in for the plug-ins' lifetime: the services are plain singletons that outlive scene loads;
// Reset forgets them so the next use starts afresh (the engine's reset calls it).
public static class Plugins
{
    public static void Reset()
    {
        PluginManager.Reset();
        ModuleManager.Reset();
    }
}
