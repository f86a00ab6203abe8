/*
 * Declares the contract for an analytics tracker. It has an Init method that receives a device
 * service and game track data, two settable switches, and Log methods that each record one kind of
 * event: level, stage, UI, Facebook, item, sync, or generic. Several Log methods take a dictionary
 * of extra parameters keyed by ParamKey. Two methods return tracking codes rather than logging.
 */
namespace SelbeRix.Analytics
{
    using System.Collections.Generic;
    using SelbeRix.Common;

    public interface ITrackService
    {
        void Init (IDeviceService deviceService, IGameTrackData gameTrackData);

        bool Enabled { get; set; }

        bool PostEnabled { get; set; }

        void LogLevelBegin (IDictionary<ParamKey, string> eventParams);

        /// <summary>
        /// passStatus is an int, not a bool, so more than two outcomes can be reported. otherParams
        /// defaults to null, so callers may omit it.
        /// </summary>
        void LogLevelEnd (int passStatus, IDictionary<ParamKey, string> otherParams = null);

        void LogStageBegin (string stageId, IDictionary<ParamKey, string> otherParams = null);

        void LogStageEnd (string stageId, IDictionary<ParamKey, string> otherParams = null);

        void LogStageUnlock (string stageId, IDictionary<ParamKey, string> otherParams = null);

        void LogToggleEvent (string tag, bool isOn);

        void LogStartButtonClick (string btnName);

        void LogScreenEnter (string sceneName);

        void LogPopupViewEvent (ViewEventType type, string viewName);

        void LogTutorialShow (string type, string fromBtnName);

        void LogSupportViewEvent (ViewEventType type);

        void LogButtonClick (string buttonName, string viewName);

        void LogFbFunc (FacebookFunc func, IDictionary<ParamKey, string> otherParams);

        void LogFbFrendsFetched (int friendsNum);

        void LogFbConnectBegin (string tag = "");

        void LogFbConnectResult (int success, string fbId = "");

        void LogFbDisconnect ();

        void LogShare (string shareType, string shareContent, string otherData);

        /// <summary>
        /// With only itemId passed, the defaults record a count of 1 from source 3.
        /// </summary>
        void LogItemGot (string itemId, int itemGotCount = 1, int itemSource = 3);

        void LogItemUsed (string itemId, int itemUsedCount, int itemLeft, string usedTag = "", string gameStatus = "");

        void LogSyncBegin (SyncOperation operation, string dataTag, string data = null);

        /// <summary>
        /// success and localOverrided are ints. If the caller leaves them out, localData defaults
        /// to null and localOverrided to 0.
        /// </summary>
        void LogSyncEnd (SyncOperation operation, string dataTag, string data, int success, string localData = null, int localOverrided = 0);

        void LogTestDevice ();

        void LogCacheOverflow (int overflowCount);

        /// <summary>
        /// A generic entry point that takes any event name with its parameter dictionary.
        /// </summary>
        void LogEvent (string eventName, IDictionary<ParamKey, string> eventParams);

        /// <summary>
        /// Every argument after eventFrom defaults to an empty string, so a call may pass only
        /// eventFrom.
        /// </summary>
        void LogAdjust (string eventFrom, string adid = "", string networkAndCreative = "", string adgroup = "", string campaign = "", string clickLabel = "", string trackerName = "", string trackerToken = "");

        void LogEngagedLd0 ();

        void LogEngagedTh24 ();

        string GetTrackCodeForShare ();

        string GetTrackCodeForSupport ();
    }
}
