// Stand-in for UnityEngine's Screen: the size and safe area the host sets (by default the whole screen).
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get { return Host.ScreenWidth; } }
        public static int height { get { return Host.ScreenHeight; } }
        public static Rect safeArea { get { return Host.SafeArea ?? new Rect(0f, 0f, Host.ScreenWidth, Host.ScreenHeight); } }
    }
}
