namespace Host
{
    /// <summary>Every scene and prefab the scripts load, registered with the engine.</summary>
    public static class Scenes
    {
        public static void RegisterAll()
        {
            Prefabs.Register();
            LaunchScene.Register();
            HomeScene.Register();
            RoleScene.Register();
            MapScene.Register();
            BeardScene.Register();
            HairScene.Register();
            LegScene.Register();
        }
    }
}
