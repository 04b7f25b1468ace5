// Stand-in for Unity's UnityEngine.Screen: a 1080x1920 portrait screen.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
    }
}
