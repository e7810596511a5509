// Stand-in for the Unity engine (UnityEngine): Screen, a fixed portrait screen of 768 x 1364 pixels.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width => 768;
        public static int height => 1364;
    }
}
