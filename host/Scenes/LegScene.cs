namespace Host
{
    /// <summary>SceneLeg and its prefabs, as the scene files would hold them.</summary>
    public static class LegScene
    {
        public static void Register()
        {
        }
    }
}
