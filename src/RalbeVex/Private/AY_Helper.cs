/*
 * Keeps one persistent helper object that runs coroutines and per-frame hooks for static callers
 * anywhere in the app. The first use of the class creates a GameObject whose Awake stores the
 * singleton. It then starts a play-time counter that adds real seconds once a second and zeros the
 * daily total when the calendar day moves past GameApp.TodayStartTime. Pause, resume and quit
 * events go to named listeners sorted by sortingOrder, to a plain delegate and to a long-pause
 * delegate, and a resume restarts the counter. Update fires one-shot any-key callbacks, and every
 * delay and network helper runs as a coroutine on the same instance.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using SelbeRix.Utils;

namespace RalbeVex.Private
{
    /// <summary>
    /// Only one live component is kept, and every static helper that starts a coroutine needs
    /// instance, which the static constructor sets up.
    /// </summary>
    public class AY_Helper : MonoBehaviour
    {
        private static AY_Helper instance;
        /// <summary>
        /// Counts OnPauseAction calls; only its first value matters, letting the very first call be
        /// skipped when it is a resume.
        /// </summary>
        private static int onSystemCallTime = 0;
        private static DateTime timePause;
        private static DateTime timeResume;
        /// <summary>
        /// Seconds a pause must last before onRealSystem is raised on resume.
        /// </summary>
        private const int realPauseTime = 180;
        /// <summary>
        /// Plain listener chain: on pause it runs before the sorted list, on resume after it.
        /// </summary>
        private static Action<bool> onSystem = null;
        /// <summary>
        /// Kept in descending sortingOrder by AddOnSystem; walked forward on pause and backward on
        /// resume.
        /// </summary>
        private static List<AY_HelperAction<bool>> onSystemList = new List<AY_HelperAction<bool>>();
        /// <summary>
        /// Raised on every pause, but on resume only when the pause lasted at least realPauseTime
        /// seconds.
        /// </summary>
        private static Action<bool> onRealSystem = null;
        /// <summary>
        /// Last id handed out by AddOnAnyKey; it grows by one per registration, so the first id is
        /// 1.
        /// </summary>
        private static int currentMaxActionId = 0;
        /// <summary>
        /// One-shot any-key callbacks keyed by id; Update removes each one after running it.
        /// </summary>
        private static Dictionary<int, Action> onAnyKeyMap = new Dictionary<int, Action>();
        /// <summary>
        /// Unscaled seconds counted since the counter coroutine last started; set back to 0 on each
        /// start, including every resume.
        /// </summary>
        private static float playSeconds = 0;
        /// <summary>
        /// When false every tick counts; when true a tick counts only if IsViewVisible returns
        /// true.
        /// </summary>
        private static bool checkViewVisible = false;
        /// <summary>
        /// Unscaled time at the start of the current one-second wait, so a tick adds the time that
        /// really passed.
        /// </summary>
        private static float lastCheckTime = 0;
        /// <summary>
        /// Handle of the running counter, kept so ResetPlaySeconds can stop it before starting
        /// another.
        /// </summary>
        private static Coroutine checkPlaySecondsCoroutine;

        /// <summary>
        /// Play seconds for the current day; it survives counter restarts and is zeroed only on day
        /// rollover.
        /// </summary>
        private static float todayPlaySeconds = 0;

        /// <summary>
        /// Runs on first access to any static member, so the helper object and counter exist before
        /// any static method uses instance.
        /// </summary>
        static AY_Helper()
        {
            Init();
        }

        private static void Init()
        {
            if (instance == null)
            {
                // Adding the component runs Awake at once, which sets instance before the next
                // line starts the counter on it.
                new GameObject("AY_Helper", typeof(AY_Helper));
            }
            // With isStart true the coroutine runs up to its first one-second wait inside this
            // call.
            checkPlaySecondsCoroutine = instance.StartCoroutine(CheckPlaySeconds(true));
        }

        public static float TodayPlaySeconds
        {
            get { return todayPlaySeconds; }
        }
        public static void SetCheckViewVisible(bool isCheck)
        {
            checkViewVisible = isCheck;
        }

        private static bool IsViewVisible()
        {
            return true;
        }

        /// <summary>
        /// Loop of one-second real-time ticks that feeds both play counters and checks for a new
        /// day.
        /// </summary>
        private static IEnumerator CheckPlaySeconds(bool isStart)
        {
            // A restart from ResetPlaySeconds waits one frame first, so the new count begins on
            // the next frame.
            if (!isStart)
            {
                yield return null;
            }
            string lastGameTime = RalbeVex.Public.AY_Data.GetString("videotime", "quitgame");
            if (!string.IsNullOrEmpty(lastGameTime))
            {
                DateTime quitTime;
                if (DateTime.TryParse(lastGameTime, out quitTime))
                {
                    int days = GameApp.TodayStartTime.Subtract(quitTime.Date).Days;
                    if (days == 0)
                    {
                        int lastTimec = RalbeVex.Public.AY_Data.GetInt("videotime", "lastgametime");
                    }
                }
            }
            // Only the session counter is reset here; todayPlaySeconds keeps its running total.
            playSeconds = 0;
            while (true)
            {
                lastCheckTime = Time.unscaledTime;
                yield return new WaitForSecondsRealtime(1);
                if (!checkViewVisible || IsViewVisible())
                {
                    // Adds the measured gap rather than a fixed 1, since the wait can end late: a
                    // wait started at 10.0 s that ends at 11.2 s adds 1.2.
                    playSeconds += Time.unscaledTime - lastCheckTime;
                    todayPlaySeconds += Time.unscaledTime - lastCheckTime;
                }
                // Compares today's date with the stored day start; a start at one midnight and a
                // now just past the next midnight give span.Days of 1.
                TimeSpan span = DateTime.Now.Date.Subtract(GameApp.TodayStartTime.Date);
                if (span.Days >= 1)
                {
                    // On a new day the daily total and the stored video info are cleared, and the
                    // day start moves to today so this branch runs once per day.
                    todayPlaySeconds = 0;
                    RalbeVex.Public.AY_Data.SetString("video", "videoinfo", null);
                    GameApp.TodayStartTime = DateTime.Now.Date;
                }
            }
        }

        /// <summary>
        /// Restarts the play counter, which sets playSeconds back to 0 one frame later;
        /// OnPauseAction calls it on resume.
        /// </summary>
        public static void ResetPlaySeconds()
        {
            // Stopping first keeps a single counter running; two counters would add each second
            // twice.
            if (checkPlaySecondsCoroutine != null)
            {
                instance.StopCoroutine(checkPlaySecondsCoroutine);
            }
            checkPlaySecondsCoroutine = instance.StartCoroutine(CheckPlaySeconds(false));
        }

        public static float GetPlaySeconds()
        {
            return playSeconds;
        }

        /// <summary>
        /// Registers a named pause/resume listener; a null action is ignored and duplicate names
        /// are kept as separate entries.
        /// </summary>
        public static void AddOnSystem(string actionName, Action<bool> action, int sortingOrder)
        {
            if (action != null)
            {
                onSystemList.Add(new AY_HelperAction<bool>(actionName, action, sortingOrder));
                // Re-sorted after every add, in descending order: orders 1, 5, 3 become 5, 3, 1.
                // List.Sort is not stable, so equal orders may run in any relative order.
                onSystemList.Sort(delegate (AY_HelperAction<bool> x, AY_HelperAction<bool> y)
                {
                    return y.sortingOrder.CompareTo(x.sortingOrder);
                });
            }
        }

        /// <summary>
        /// Removes only the first entry with a matching name; other entries with that name stay.
        /// </summary>
        public static void RemoveOnSystem(string actionName)
        {
            foreach (AY_HelperAction<bool> action in onSystemList)
            {
                if (action.actionName == actionName)
                {
                    onSystemList.Remove(action);
                    // Leaving the loop right after Remove is required, since going on to enumerate
                    // a changed List throws.
                    break;
                }
            }
        }

        /// <summary>
        /// Adds to the plain delegate chain; adding the same delegate twice makes it run twice.
        /// </summary>
        public static void AddOnSystem(Action<bool> _onSystem)
        {
            if (onSystem == null)
                onSystem = _onSystem;
            else
                onSystem += _onSystem;
        }

        public static void AddOnRealSystem(Action<bool> _onRealSystem)
        {
            onRealSystem += _onRealSystem;
        }

        /// <summary>
        /// Removes one occurrence of the given delegate, the one added last.
        /// </summary>
        public static void RemoveOnSystem(Action<bool> _onSystem)
        {
            if (onSystem != null)
                onSystem -= _onSystem;
        }

        /// <summary>
        /// Registers a callback to run once on the next frame in which any key or mouse button is
        /// held; returns its id for RemoveOnAnyKey, or -1 for a null callback.
        /// </summary>
        public static int AddOnAnyKey(Action _onAnyKey)
        {
            if (_onAnyKey != null)
            {
                currentMaxActionId += 1;
                onAnyKeyMap[currentMaxActionId] = _onAnyKey;
                return currentMaxActionId;
            }
            return -1;
        }

        /// <summary>
        /// Unknown or already-fired ids are ignored.
        /// </summary>
        public static void RemoveOnAnyKey(int actionId)
        {
            if (onAnyKeyMap.ContainsKey(actionId))
            {
                onAnyKeyMap.Remove(actionId);
            }
        }

        /// <summary>
        /// The coroutine is tied to instance and ends if that object is destroyed; the realtime
        /// wait ignores Time.timeScale.
        /// </summary>
        public static void PerformWithDelayRealtime(float delay, Action callback, int iterations = 1)
        {
            instance.StartCoroutine(PerformWithDelayRealtimeEnumerator(delay, callback, iterations));
        }

        /// <summary>
        /// Waits in scaled time, so while Time.timeScale is 0 the callback does not fire.
        /// </summary>
        public static void PerformWithDelay(float delay, Action callback, int iterations = 1)
        {
            instance.StartCoroutine(PerformWithDelayEnumerator(delay, callback, iterations));
        }

        /// <summary>
        /// A delayFrame of 0 or less calls back inside this call, since a coroutine runs to its
        /// first yield at once.
        /// </summary>
        public static void PerformWithDelayFrame(int delayFrame, Action callback)
        {
            instance.StartCoroutine(PerformWithDelayFrameEnumerator(delayFrame, callback));
        }

        /// <summary>
        /// Calls back after the current frame has finished rendering.
        /// </summary>
        public static void PerformWithEndOfFrame(Action callback)
        {
            instance.StartCoroutine(PerformWithEndOfFrameEnumerator(callback));
        }

        public static void NetworkHelper(string url, WWWForm wwwForm = null, Action<WWW> callback = null)
        {
            instance.StartCoroutine(NetworkHelperEnumetator(url, wwwForm, callback));
        }

        /// <summary>
        /// With a timeout above 0 the callback gets the WWW when it is done or the timeout passes,
        /// whichever comes first; a timeout of 0 or less waits for completion.
        /// </summary>
        public static void NetworkHelper(string url, int timeout, WWWForm wwwForm, Action<WWW> callback)
        {
            instance.StartCoroutine(NetworkHelperEnumetator(url, timeout, wwwForm, callback));
        }

        /// <summary>
        /// A null jsonStr sends a GET; otherwise the string is posted as UTF-8 bytes, with headers
        /// when given.
        /// </summary>
        public static void NetworkHelper(string url, string jsonStr, Action<WWW> callback = null, Dictionary<string, string> headers = null)
        {
            instance.StartCoroutine(NetworkHelperEnumetator(url, jsonStr, callback, headers));
        }

        public static void NetworkHelper(string url, int timeout, string jsonStr, Action<WWW> callback = null, Dictionary<string, string> headers = null)
        {
            instance.StartCoroutine(NetworkHelperEnumetator(url, timeout, jsonStr, callback, headers));
        }

        public static AY_Helper GetInstance()
        {
            return instance;
        }

        #region MonoBehaviour Callback
        /// <summary>
        /// Keeps the first component as the singleton; a later one destroys only itself, not its
        /// GameObject.
        /// </summary>
        private void Awake()
        {
            if (instance != null)
            {
                Destroy(this);
                return;
            }

            instance = this;
            // Keeps the helper across scene loads so its coroutines and callbacks survive.
            DontDestroyOnLoad(this.gameObject);
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            OnPauseAction(pauseStatus);
        }

        // 如果是继续的话不用管，判断时间差是不是超过的180s，如果没有则忽略此次切换
        private void OnPauseAction(bool pauseStatus)
        {
            // The first event is dropped only when it is a resume; every later event goes through.
            onSystemCallTime++;
            if (onSystemCallTime == 1 && !pauseStatus)
            {
                return;
            }

            // Pause order: the plain delegate first, then the sorted list from the highest
            // sortingOrder down.
            if (pauseStatus)
            {
                if (onSystem != null)
                {
                    onSystem(pauseStatus);
                }

                for (int i = 0; i < onSystemList.Count; i++)
                {
                    if (onSystemList[i] != null && onSystemList[i].action != null)
                    {
                        onSystemList[i].action(pauseStatus);
                    }
                }
            }
            else
            {
                // Resume restarts the play counter before any listener is notified.
                ResetPlaySeconds();

                // The backward walk runs the lowest sortingOrder first, mirroring the pause order,
                // and lets null entries be removed without skipping items.
                for (int i = onSystemList.Count - 1; i >= 0; i--)
                {
                    if (onSystemList[i] != null && onSystemList[i].action != null)
                    {
                        onSystemList[i].action(pauseStatus);
                    }
                    else
                    {
                        onSystemList.RemoveAt(i);
                    }
                }

                if (onSystem != null)
                {
                    onSystem(pauseStatus);
                }
            }

            if (pauseStatus)
            {
                // Pause time in UTC, used on resume to measure how long the app was away.
                timePause = DateTime.UtcNow;
                if (onRealSystem != null)
                {
                    onRealSystem(pauseStatus);
                }
            }
            else
            {
                timeResume = DateTime.UtcNow;
                TimeSpan intervalTimeSpan = timeResume - timePause;
                // For example, a pause of 179 s gives no call, while 180 s or more raises
                // onRealSystem(false).
                if (intervalTimeSpan.TotalSeconds >= realPauseTime)
                {
                    if (onRealSystem != null)
                    {
                        onRealSystem(pauseStatus);
                    }
                }
            }
        }

        private void OnApplicationQuit()
        {
            // Quitting takes the pause path, so listeners get a pause notification and timePause
            // is updated.
            OnPauseAction(true);
        }

        private void Update()
        {
            if (Input.anyKey && onAnyKeyMap.Count > 0)
            {
                // Iterates over a copy of the keys because entries are removed inside the loop and
                // callbacks may add or remove others.
                List<int> keys = new List<int>(onAnyKeyMap.Keys);
                foreach (int key in keys)
                {
                    // Skips ids that an earlier callback in this loop removed; ids added during
                    // the loop wait for a later frame.
                    if (onAnyKeyMap.ContainsKey(key) && onAnyKeyMap[key] != null)
                    {
                        onAnyKeyMap[key]();
                        // Removed after running, so each callback fires once.
                        onAnyKeyMap.Remove(key);
                    }
                }
            }
        }
        #endregion

        private static IEnumerator PerformWithDelayRealtimeEnumerator(float delay, Action callback, int iterations = 1)
        {
            // An iterations value of 0 or less repeats forever; otherwise delay 2 with iterations
            // 3 calls back at about 2, 4 and 6 seconds.
            if (iterations <= 0)
            {
                while (true)
                {
                    yield return new WaitForSecondsRealtime(delay);
                    callback();
                }
            }
            else
            {
                for (int i = 0; i < iterations; ++i)
                {
                    yield return new WaitForSecondsRealtime(delay);
                    callback();
                }
            }
        }

        private static IEnumerator PerformWithDelayEnumerator(float delay, Action callback, int iterations = 1)
        {
            if (iterations <= 0)
            {
                while (true)
                {
                    yield return new WaitForSeconds(delay);
                    callback();
                }
            }
            else
            {
                for (int i = 0; i < iterations; ++i)
                {
                    yield return new WaitForSeconds(delay);
                    callback();
                }
            }
        }

        private static IEnumerator PerformWithDelayFrameEnumerator(int delayFrame, Action callback)
        {
            while (delayFrame > 0)
            {
                yield return null;
                delayFrame--;
            }

            if (callback != null)
            {
                callback();
            }
        }

        private static IEnumerator PerformWithEndOfFrameEnumerator(Action callback)
        {
            yield return new WaitForEndOfFrame();
            if (callback != null)
            {
                callback();
            }
        }

        private static IEnumerator NetworkHelperEnumetator(string url, WWWForm wwwForm = null, Action<WWW> callback = null)
        {
            WWW www = null;
            if (wwwForm == null)
            {
                www = new WWW(url);
            }
            else
            {
                www = new WWW(url, wwwForm);
            }

            // Yielding the WWW resumes once the request completes, whether it succeeded or failed.
            yield return www;
            if (callback != null)
                callback(www);

        }

        private static IEnumerator NetworkHelperEnumetator(string url, int timeout, WWWForm wwwForm, Action<WWW> callback)
        {
            WWW www = null;
            if (wwwForm == null)
            {
                www = new WWW(url);
            }
            else
            {
                www = new WWW(url, wwwForm);
            }
            if (timeout > 0)
            {
                // The timeout is measured in scaled game seconds from Time.time and checked once
                // per frame.
                float startTime = Time.time;
                while (Time.time - startTime < timeout)
                {
                    if (www.isDone)
                        break;
                    // yield return 0 waits a single frame.
                    yield return 0;
                }
                // Reached on completion and on timeout alike, so the callback must check isDone to
                // tell them apart.
                if (callback != null)
                {
                    callback(www);
                }
            }
            else
            {
                yield return www;

                if (callback != null)
                    callback(www);
            }
        }


        private static IEnumerator NetworkHelperEnumetator(string url, string jsonStr, Action<WWW> callback = null, Dictionary<string, string> headers = null)
        {
            WWW www = null;
            if (jsonStr == null)
            {
                www = new WWW(url);
            }
            else
            {
                // The JSON string is sent as the raw POST body in UTF-8.
                byte[] postData = System.Text.Encoding.UTF8.GetBytes(jsonStr);
                if (headers != null)
                {
                    www = new WWW(url, postData, headers);
                }
                else
                {
                    www = new WWW(url, postData);
                }
            }

            yield return www;
            if (callback != null)
                callback(www);

        }

        private static IEnumerator NetworkHelperEnumetator(string url, int timeout, string jsonStr, Action<WWW> callback = null, Dictionary<string, string> headers = null)
        {
            WWW www = null;
            if (jsonStr == null)
            {
                www = new WWW(url);
            }
            else
            {
                byte[] postData = System.Text.Encoding.UTF8.GetBytes(jsonStr);
                if (headers != null)
                {
                    www = new WWW(url, postData, headers);
                }
                else
                {
                    www = new WWW(url, postData);
                }
            }

            // Same wait rules as the form variant with a timeout: per-frame checks, and the
            // callback runs on completion or on timeout.
            if (timeout > 0)
            {
                float startTime = Time.time;
                while (Time.time - startTime < timeout)
                {
                    if (www.isDone)
                        break;
                    yield return 0;
                }
                if (callback != null)
                {
                    callback(www);
                }
            }
            else
            {
                yield return www;
                if (callback != null)
                    callback(www);
            }
        }
    }

    /// <summary>
    ///回调类型，actionName标识名称，actiob回调方法（参数暂时是泛型）,sortingOrder方法回调顺序
    /// </summary>
    public class AY_HelperAction<T>
    {
        public string actionName;
        public Action<T> action;
        /// <summary>
        /// Larger values run earlier on pause and later on resume.
        /// </summary>
        public int sortingOrder;
        public AY_HelperAction(string _actionName, Action<T> _action, int _sortingOrder)
        {
            this.actionName = _actionName;
            this.action = _action;
            this.sortingOrder = _sortingOrder;
        }
    }
}
