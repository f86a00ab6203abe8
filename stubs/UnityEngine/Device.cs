// Stand-in for UnityEngine.Screen, SystemInfo, Input and KeyCode: a 1080x1920 portrait phone screen, no keys pressed.
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width => 1080;

        public static int height => 1920;

        public static float dpi => 420f;
    }

    public static class SystemInfo
    {
        public static string deviceModel => "Stand-in device";

        public static string operatingSystem => RuntimeInformation.OSDescription;
    }

    public enum KeyCode
    {
        Escape = 27
    }

    public static class Input
    {
        public static bool anyKey => false;

        // Set by the pointer stand-in (UnityEngine.EventSystems.Pointer) where it taps and drags.
        public static Vector3 mousePosition { get; internal set; }

        public static bool multiTouchEnabled { get; set; } = true;

        public static int touchCount => 0;

        public static bool GetKeyDown(KeyCode key)
        {
            return false;
        }
    }
}
