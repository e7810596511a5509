namespace Host
{
    /// <summary>SceneHair and its prefabs, as the scene files would hold them.</summary>
    public static class HairScene
    {
        public static void Register()
        {
        }
    }
}
