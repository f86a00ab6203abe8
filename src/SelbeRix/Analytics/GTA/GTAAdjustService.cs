/*
 * Loads an IGTAAdjust implementation by reflection from the Assembly-CSharp assembly, initialises
 * it if found, and forwards the logging calls to it. Until InitAdjust has found that
 * implementation, every Log method silently does nothing.
 */
using SelbeRix.Utils;
using System.Reflection;

namespace SelbeRix.Analytics.GTA
{
    public class GTAAdjustService
    {
        public const string logTag = "adj";
        /// <summary>
        /// Stays null when the class is not found, so each Log method checks it and callers need no
        /// null check of their own.
        /// </summary>
        private static IGTAAdjust GTAAdjust = null;

        public static string FromAdProvider = "";

        public static string FromCampaign = "";

        public static string FromApp = "";

        public static string FromCreative = "";

        public static string FromFmt = "";

        public static string AdjustType = "";

        public static void InitAdjust()
        {
            string className = "SelbeRix.External.GTAAdjust";
            // GetType returns null rather than throwing when the class name is absent, which leads
            // to the warning branch below.
            System.Type adjustType = System.Reflection.Assembly.Load("Assembly-CSharp").GetType(className);
            GTAAdjust = adjustType != null ? (IGTAAdjust)System.Activator.CreateInstance(adjustType) : null;
            if (GTAAdjust != null)
            {
                GTAAdjust.Init();
            }
            else
            {
                Debugger.LogWarningFormat(logTag, "{0} not found.", className);
            }
        }
        public static void LogIAPEnd(string IAPPrice)
        {
            if (GTAAdjust != null)
                GTAAdjust.LogIAPEnd(IAPPrice);
        }
        public static void LogEngagedLd0()
        {
            if (GTAAdjust != null)
                GTAAdjust.LogEngagedLd0();
        }
        public static void LogEngagedTh24()
        {
            if (GTAAdjust != null)
                GTAAdjust.LogEngagedTh24();
        }
    }
}
