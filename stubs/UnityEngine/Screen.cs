// Stand-in for the Unity engine's Screen: the size in pixels, 640x1136 (a portrait phone) unless
// the host sets another with EngineHost.SetScreenSize.
namespace UnityEngine
{
    public sealed class Screen
    {
        public static int width { get; internal set; } = 640;

        public static int height { get; internal set; } = 1136;
    }
}
