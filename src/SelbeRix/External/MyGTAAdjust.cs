/*
 * Connects the Adjust attribution SDK to the game and copies its attribution results into
 * GTAAdjustService and a local JSON file. Init starts the SDK only when a configured app token
 * exists, and it first loads any saved attribution so that GTAAdjustService has values before the
 * SDK reports. The attribution callback overwrites the stored fields and logs to TrackService only
 * when the combined tracker, campaign and adgroup string changes. It then republishes the values
 * and saves them. The Log methods send revenue and engagement events, and each does nothing until
 * Init has succeeded.
 */
using com.adjust.sdk;
using RalbeVex.Public;
using RalbeVex.Private;
using UnityEngine;
using SelbeRix.Analytics.GTA;
using static SelbeRix.Analytics.GameAnalytics;
using SelbeRix.Utils;

namespace SelbeRix.External
{
	public class GTAAdjust : IGTAAdjust
	{
		/// <summary>
		/// This is set only after Adjust.start, so with an empty app token it stays false and every
		/// Log method returns early.
		/// </summary>
		private static bool initialized;

        private const string gtaAdjustFile = "gta_adjust_file.json";
        private static GTAAdjustData gtaAdjustData;
        private static System.Action<AdjustAttribution> attributionDelegate = null;

		public GTAAdjust ()
		{
		}

		#region IGTAAdjust implementation

		public void Init ()
		{
			// An empty or missing token leaves Adjust disabled, and initialized is never set.
			string appToken = AY_Data.GetString ("appcfg", "adj_id", string.Empty);
			if (string.IsNullOrEmpty (appToken)) {
				return;
			}
			AY_IAd.Init ();
            // This must run before the SDK starts, because responseDelegate writes into
            // gtaAdjustData and would dereference null if it had not been loaded.
            LoadGTAAdjustData();
			GameObject adjustGameObject = new GameObject ("Adjust", typeof(Adjust));
			var adjustConfig = new AdjustConfig (appToken, AdjustEnvironment.Production);
			adjustConfig.setLogLevel (AdjustLogLevel.Info);
			// The second argument names the GameObject created above, which the SDK uses to route
			// its callbacks.
			adjustConfig.setAttributionChangedDelegate (responseDelegate, "Adjust");
			Adjust.start (adjustConfig);

			initialized = true;
		}

		public void LogIAPEnd (string IAPPrice)
		{
			if (!initialized) {
				return;
			}
			string iapKey = AY_Data.GetString ("appcfg", "adj_iap", string.Empty);
			if (!string.IsNullOrEmpty (iapKey)) {
                double iapPrice = 0d;
                // A failed parse leaves iapPrice at 0, so an unparseable price reports zero
                // revenue, while "4.99" reports 4.99 USD.
                double.TryParse(IAPPrice, out iapPrice);
				var adjustEvent = new AdjustEvent (iapKey);
                Debugger.Log("gta", "GTAAdjust LogIAPEnd IAPPice: " + iapPrice);
				adjustEvent.setRevenue (iapPrice, "USD");
				Adjust.trackEvent (adjustEvent);
			}
		}

        public void LogEngagedLd0()
        {
            if (!initialized)
            {
                return;
            }
            // The event token comes from config, and an empty value means the event is not
            // configured and nothing is sent.
            string param = AY_Data.GetString("appparams", "enld0", string.Empty);
            if (!string.IsNullOrEmpty(param))
            {
                var adjustEvent = new AdjustEvent(param);
                Adjust.trackEvent(adjustEvent);
            }
        }

        public void LogEngagedTh24()
        {
            if (!initialized)
            {
                return;
            }
            string param = AY_Data.GetString("appparams", "enth24", string.Empty);
            if (!string.IsNullOrEmpty(param))
            {
                var adjustEvent = new AdjustEvent(param);
                Adjust.trackEvent(adjustEvent);
            }
        }

		#endregion

        /// <summary>
        /// A missing file and JSON that JsonUtility cannot parse both fall back to default data
        /// whose fields are all empty strings.
        /// </summary>
        private static void LoadGTAAdjustData()
        {
            string srcGtaAdjustData = AY_File.ReadFromFile(gtaAdjustFile);
            if (!string.IsNullOrEmpty(srcGtaAdjustData))
            {
                try
                {
                    gtaAdjustData = JsonUtility.FromJson<GTAAdjustData>(srcGtaAdjustData);
                }
                catch (System.Exception)
                {
                    gtaAdjustData = new GTAAdjustData();
                }
            }
            else
            {
                gtaAdjustData = new GTAAdjustData();
            }
            // update gta adjust service
            ReAssignGTAAdjustService();
        }

        private static void ReAssignGTAAdjustService()
        {
            GTAAdjustService.FromAdProvider = gtaAdjustData.fromAdProvider;
            GTAAdjustService.FromCampaign = gtaAdjustData.fromCampaign;
            GTAAdjustService.FromApp = gtaAdjustData.fromApp;
            GTAAdjustService.FromCreative = gtaAdjustData.fromCreative;
            GTAAdjustService.AdjustType = gtaAdjustData.adjustType;
        }

        private static void SaveGTAAdjustData()
        {
            string json = JsonUtility.ToJson(gtaAdjustData);
            AY_File.WriteToFile(gtaAdjustFile, json, true);
        }

		/// <summary>
		/// Nulls become empty strings so that neither the JSON nor GTAAdjustService holds null. For
		/// example, tracker "Organic", campaign null and adgroup "g1" give "Organic||g1".
		/// </summary>
		private static void responseDelegate(AdjustAttribution responseData) {
			gtaAdjustData.fromAdProvider = responseData.network == null ? string.Empty : responseData.network;
			gtaAdjustData.fromCampaign = responseData.campaign == null ? string.Empty : responseData.campaign;
			gtaAdjustData.fromApp = responseData.adgroup == null ? string.Empty : responseData.adgroup;
			gtaAdjustData.fromCreative = responseData.creative == null ? string.Empty : responseData.creative;

			string attributionType = string.Format ("{0}|{1}|{2}", 
                responseData.trackerName == null ? string.Empty : responseData.trackerName,  
                responseData.campaign == null ? string.Empty : responseData.campaign,  
                responseData.adgroup == null ? string.Empty : responseData.adgroup);

			// With fresh data adjustType is empty, so the first callback always logs, even "||".
			if (attributionType != gtaAdjustData.adjustType)
            {
				gtaAdjustData.adjustType = attributionType;
				// These are the raw values, so they may be null, and string.Format renders null as
				// empty.
				TrackService.LogAdjust(
                    gtaAdjustData.adjustType, responseData.adid, 
                    string.Format("{0}|{1}", responseData.network, responseData.creative), 
                    responseData.adgroup, responseData.campaign, responseData.clickLabel,
                    responseData.trackerName, responseData.trackerToken);
			}
            // update gta adjust service
            ReAssignGTAAdjustService();
            // The data is saved on every callback, even when nothing changed.
            SaveGTAAdjustData();
		}
	}

    /// <summary>
    /// Marked serializable so that JsonUtility reads and writes these public fields, which default
    /// to empty strings when absent from the JSON.
    /// </summary>
    [System.Serializable]
    public class GTAAdjustData
    {
        public string fromAdProvider = string.Empty;
        public string fromCampaign = string.Empty;
        public string fromApp = string.Empty;
        public string fromCreative = string.Empty;
        public string adjustType = string.Empty;
    }
}
