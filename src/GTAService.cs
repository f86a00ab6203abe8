/*
 * Implements the track and ad-track interfaces by turning each logging call into one debug line:
 * the event name, a space, then the arguments joined by "|". Dictionary arguments pass through
 * Params first. Enabled, true by default, gates every line, the init line included. Init stores
 * the device service, which LogTestDevice and both track-code getters read, so it must come first.
 * The getters hand back the raw device id.
 */
using System.Collections.Generic;
using SelbeRix.Analytics;
using SelbeRix.Common;
using SelbeRix.Utils;

/// <summary>
/// The game's track service: each event is logged through Debugger with the tag "gta" (shown when the build is a
/// debug build); there is no analytics server, so nothing is posted.
/// </summary>
public class GTAService : ITrackService, IAdsTrack
{
    private const string logTag = "gta";

    private IDeviceService deviceService;

    /// <summary>
    /// Set it false to silence the service without unhooking it from callers.
    /// </summary>
    public bool Enabled { get; set; } = true;

    public bool PostEnabled { get; set; }

    public void Init(IDeviceService deviceService, IGameTrackData gameTrackData)
    {
        this.deviceService = deviceService;
        // The first line carries the device id, country code and OS version.
        Log("init", deviceService.DeviceId, deviceService.CountryCode, deviceService.OSVersion);
    }

    private void Log(string eventName, params object[] values)
    {
        // string.Join calls ToString on each value and writes nulls as empty fields, so
        // Log("toggle", "music", true) gives "toggle music|True".
        if (Enabled)
            Debugger.Log(logTag, eventName + " " + string.Join("|", values));
    }

    private static string Params(IDictionary<ParamKey, string> eventParams)
    {
        // A null dictionary gives an empty field; otherwise each KeyValuePair prints as "[key,
        // value]", e.g. "[Level, 3],[Count, 2]".
        return eventParams == null ? "" : string.Join(",", eventParams);
    }

    public void LogLevelBegin(IDictionary<ParamKey, string> eventParams)
    {
        Log("level_begin", Params(eventParams));
    }

    public void LogLevelEnd(int passStatus, IDictionary<ParamKey, string> otherParams = null)
    {
        // The pass status comes before the extra parameters.
        Log("level_end", passStatus, Params(otherParams));
    }

    public void LogStageBegin(string stageId, IDictionary<ParamKey, string> otherParams = null)
    {
        Log("stage_begin", stageId, Params(otherParams));
    }

    public void LogStageEnd(string stageId, IDictionary<ParamKey, string> otherParams = null)
    {
        Log("stage_end", stageId, Params(otherParams));
    }

    public void LogStageUnlock(string stageId, IDictionary<ParamKey, string> otherParams = null)
    {
        Log("stage_unlock", stageId, Params(otherParams));
    }

    public void LogToggleEvent(string tag, bool isOn)
    {
        Log("toggle", tag, isOn);
    }

    public void LogStartButtonClick(string btnName)
    {
        Log("start_button", btnName);
    }

    public void LogScreenEnter(string sceneName)
    {
        Log("screen_enter", sceneName);
    }

    public void LogPopupViewEvent(ViewEventType type, string viewName)
    {
        // Enum arguments such as the view event type print by name.
        Log("popup_view", type, viewName);
    }

    public void LogTutorialShow(string type, string fromBtnName)
    {
        Log("tutorial_show", type, fromBtnName);
    }

    public void LogSupportViewEvent(ViewEventType type)
    {
        Log("support_view", type);
    }

    public void LogButtonClick(string buttonName, string viewName)
    {
        Log("button_click", buttonName, viewName);
    }

    public void LogFbFunc(FacebookFunc func, IDictionary<ParamKey, string> otherParams)
    {
        // The Facebook function prints by enum name ahead of its parameters.
        Log("fb_func", func, Params(otherParams));
    }

    public void LogFbFrendsFetched(int friendsNum)
    {
        Log("fb_friends_fetched", friendsNum);
    }

    public void LogFbConnectBegin(string tag = "")
    {
        Log("fb_connect_begin", tag);
    }

    public void LogFbConnectResult(int success, string fbId = "")
    {
        Log("fb_connect_result", success, fbId);
    }

    public void LogFbDisconnect()
    {
        Log("fb_disconnect");
    }

    public void LogShare(string shareType, string shareContent, string otherData)
    {
        Log("share", shareType, shareContent, otherData);
    }

    public void LogItemGot(string itemId, int itemGotCount = 1, int itemSource = 3)
    {
        Log("item_got", itemId, itemGotCount, itemSource);
    }

    public void LogItemUsed(string itemId, int itemUsedCount, int itemLeft, string usedTag = "", string gameStatus = "")
    {
        // All five fields are logged even when the tags keep their empty defaults.
        Log("item_used", itemId, itemUsedCount, itemLeft, usedTag, gameStatus);
    }

    public void LogSyncBegin(SyncOperation operation, string dataTag, string data = null)
    {
        // Without data the last field is empty.
        Log("sync_begin", operation, dataTag, data);
    }

    public void LogSyncEnd(SyncOperation operation, string dataTag, string data, int success, string localData = null, int localOverrided = 0)
    {
        Log("sync_end", operation, dataTag, data, success, localData, localOverrided);
    }

    public void LogTestDevice()
    {
        // Flags this device as a test device on the device service, then logs its id.
        deviceService.SetDeviceTest();
        Log("test_device", deviceService.DeviceId);
    }

    public void LogCacheOverflow(int overflowCount)
    {
        Log("cache_overflow", overflowCount);
    }

    public void LogEvent(string eventName, IDictionary<ParamKey, string> eventParams)
    {
        // The caller's name becomes the event name, unlike the fixed names elsewhere.
        Log(eventName, Params(eventParams));
    }

    public void LogAdjust(string eventFrom, string adid = "", string networkAndCreative = "", string adgroup = "", string campaign = "", string clickLabel = "", string trackerName = "", string trackerToken = "")
    {
        // Nine fields in a fixed order; empty defaults leave blanks between the bars.
        Log("adjust", eventFrom, adid, networkAndCreative, adgroup, campaign, clickLabel, trackerName, trackerToken);
    }

    public void LogEngagedLd0()
    {
        Log("engaged_ld0");
    }

    public void LogEngagedTh24()
    {
        Log("engaged_th24");
    }

    /// <summary>The code a share link carries so a visit can be traced to this device.</summary>
    public string GetTrackCodeForShare()
    {
        return deviceService.DeviceId;
    }

    /// <summary>The code the support page gets so a request can be traced to this device.</summary>
    public string GetTrackCodeForSupport()
    {
        return deviceService.DeviceId;
    }

    public void LogAdShown(string adType, string adProvider, string adTag, bool isLastAdFailed)
    {
        // isLastAdFailed prints as True or False in the last field.
        Log("ad_shown", adType, adProvider, adTag, isLastAdFailed);
    }

    public void LogAdClick(string adType, string adProvider, string adTag, bool isLastAdFailed)
    {
        Log("ad_click", adType, adProvider, adTag, isLastAdFailed);
    }

    public void LogAdClosed(string adType, string adProvider, string adTag, bool success, bool isLastAdFailed)
    {
        // Unlike shown and click, the closed event adds success before isLastAdFailed.
        Log("ad_closed", adType, adProvider, adTag, success, isLastAdFailed);
    }
}
