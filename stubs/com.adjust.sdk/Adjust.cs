// Stand-in for the Adjust attribution SDK (com.adjust.sdk): logs each call; no attribution ever arrives.
using System;
using UnityEngine;

namespace com.adjust.sdk
{
    public enum AdjustEnvironment
    {
        Sandbox,
        Production
    }

    public enum AdjustLogLevel
    {
        Verbose = 1,
        Debug,
        Info,
        Warn,
        Error,
        Assert,
        Suppress
    }

    public class Adjust : MonoBehaviour
    {
        /// <summary>
        /// Only logs the settings; the real SDK starts its tracking session here.
        /// </summary>
        public static void start(AdjustConfig adjustConfig)
        {
            UnityEngine.Debug.Log("[Adjust] start(appToken=" + adjustConfig.appToken + ", environment=" + adjustConfig.environment
                + ", logLevel=" + adjustConfig.logLevel + ")");
        }

        public static void trackEvent(AdjustEvent adjustEvent)
        {
            UnityEngine.Debug.Log("[Adjust] trackEvent(" + adjustEvent.eventToken
                + (adjustEvent.currency == null ? "" : ", revenue=" + adjustEvent.revenue + " " + adjustEvent.currency) + ")");
        }
    }

    public class AdjustConfig
    {
        internal readonly string appToken;
        internal readonly AdjustEnvironment environment;
        internal AdjustLogLevel logLevel = AdjustLogLevel.Info;

        public AdjustConfig(string appToken, AdjustEnvironment environment)
        {
            this.appToken = appToken;
            this.environment = environment;
        }

        public void setLogLevel(AdjustLogLevel logLevel)
        {
            this.logLevel = logLevel;
        }

        /// <summary>
        /// The delegate is dropped, so it never runs; the real SDK keeps it and calls it whenever
        /// attribution data changes.
        /// </summary>
        public void setAttributionChangedDelegate(Action<AdjustAttribution> attributionChangedDelegate, string sceneName = "Adjust")
        {
            UnityEngine.Debug.Log("[Adjust] setAttributionChangedDelegate(" + sceneName + ")");
        }
    }

    public class AdjustEvent
    {
        internal readonly string eventToken;
        internal double revenue;
        internal string currency;

        public AdjustEvent(string eventToken)
        {
            this.eventToken = eventToken;
        }

        public void setRevenue(double amount, string currency)
        {
            revenue = amount;
            this.currency = currency;
        }
    }

    public class AdjustAttribution
    {
        public string trackerToken { get; set; }

        public string trackerName { get; set; }

        public string network { get; set; }

        public string campaign { get; set; }

        public string adgroup { get; set; }

        public string creative { get; set; }

        public string clickLabel { get; set; }

        public string adid { get; set; }
    }
}
