// Stand-in for UnityEngine's Screen: the size the host sets; the safe area is the whole screen.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get { return Host.ScreenWidth; } }
        public static int height { get { return Host.ScreenHeight; } }
        public static Rect safeArea { get { return new Rect(0f, 0f, Host.ScreenWidth, Host.ScreenHeight); } }
    }
}
