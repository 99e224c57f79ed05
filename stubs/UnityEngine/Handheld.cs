// Stand-in for the Unity engine's Handheld activity indicator: nothing is shown; it records the
// chosen style and whether the indicator is running.
namespace UnityEngine
{
    public enum AndroidActivityIndicatorStyle
    {
        DontShow = -1,
        Large = 0,
        InversedLarge = 1,
        Small = 2,
        InversedSmall = 3
    }

    public static class Handheld
    {
        static AndroidActivityIndicatorStyle s_Style = AndroidActivityIndicatorStyle.DontShow;

        /// <summary>True between StartActivityIndicator and StopActivityIndicator (not Unity API).</summary>
        public static bool activityIndicatorRunning { get; private set; }

        public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style)
        {
            s_Style = style;
        }

        public static int GetActivityIndicatorStyle()
        {
            return (int)s_Style;
        }

        public static void StartActivityIndicator()
        {
            activityIndicatorRunning = true;
        }

        public static void StopActivityIndicator()
        {
            activityIndicatorRunning = false;
        }
    }
}
