/*
 * Frame-driven timer registry. Instance returns a TimerManager already in the scene or creates a
 * persistent one. CreateTimer adds a Timer to the list, and each LateUpdate advances every listed
 * timer, fires its interval and timeout callbacks, then drops those marked for removal. A timer
 * begins in UnStart and gains time only after Start; Pause and Stop only halt its time and do not
 * remove it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// 计时类
/// </summary>
public class TimerManager : MonoBehaviour
{
    private static TimerManager m_instance;

    public static TimerManager Instance
    {
        get
        {
            // The scene is searched before a new one is created, and only a created instance is
            // marked DontDestroyOnLoad.
            if (m_instance == null)
            {
                m_instance = FindObjectOfType<TimerManager>();
                if (m_instance == null)
                {
                    m_instance = new GameObject("[TimerManager]").AddComponent<TimerManager>();
                    DontDestroyOnLoad(m_instance);
                }
            }
            return m_instance;
        }
    }

    private List<Timer> timerList = new List<Timer>();
    /// <summary>
    /// When false, LateUpdate skips everything: timers neither advance nor fire, and finished ones
    /// are not removed.
    /// </summary>
    public bool timeManagerEnable = true;
    private void LateUpdate()
    {
        if (!timeManagerEnable)
        {
            return;
        }
        // Removal waits until after the loop, so callbacks never see the list shrink
        // mid-iteration. A timer added by a callback is in the list before the loop ends and is
        // visited in the same frame.
        for (int i = 0; i < timerList.Count; i++)
        {
            timerList[i].Timing();
            timerList[i].TimeOut();
        }

        // Only timers that reached WaitForRemove leave the list; stopped or paused ones stay until
        // ClearTimer.
        timerList.RemoveAll((Timer p) => p.Status == TimerStatus.WaitForRemove);
    }

    public enum ETimeType
    {
        UnityTime, //<! Unity时间
        RealTime   //<! 真实时间
    };

    public enum TimerStatus
    {
        UnStart, //<! 未开始
        Running, //<! 正在运行
        Paused,   //<! 暂停
        Stopped,//<! 停止
        WaitForRemove, //<! 等待移除
    }

    /// <summary>
    /// 计时器类
    /// </summary>
    public class Timer
    {
        // 间隔的周期时间
        private float lastTime = 0;
        /// <summary>
        /// Passed unchanged to the timeout callback.
        /// </summary>
        private object customParam;
        private float time = 0;
        private Action<object> callback;
        public ETimeType timeType;
        public bool isLoop;
        private TimerStatus m_status;

        /// <summary>
        /// Zero or negative values, including the default -1, turn off interval callbacks.
        /// </summary>
        private float interval = -1;
        public Timer() { }
        /// <summary>
        /// Unlike CreateTimer, which defaults to UnityTime, this constructor defaults to RealTime.
        /// </summary>
        public Timer(float time, Action<object> callback, object customParam = null, ETimeType timeType = ETimeType.RealTime, float interval = -1, Action<float> onTimeIntervalUp = null, bool isLoop = false)
        {
            this.time = time;
            this.callback = callback;
            this.customParam = customParam;
            this.timeType = timeType;
            this.interval = interval;
            this.onTimeIntervalUp = onTimeIntervalUp;
            this.isLoop = isLoop;
        }

        public TimerStatus Status
        {
            get
            {
                return m_status;
            }
        }

        public void ChangeTargetTime(float targetTime)
        {
            time = targetTime;
        }

        // 计时器计时功能
        public void Timing()
        {
            // Paused, stopped and unstarted timers keep their elapsed time unchanged.
            if (m_status != TimerStatus.Running)
                return;
            switch (timeType)
            {
                case ETimeType.UnityTime:
                    lastTime += Time.deltaTime;
                    break;
                case ETimeType.RealTime:
                    lastTime += Time.unscaledDeltaTime;
                    break;
                default:
                    break;
            }

            // lastIntervalTime moves by exactly one interval, so at most one interval callback
            // fires per frame. The callback gets the remaining time: a target of 10 with 3.2
            // elapsed gives 6.8.
            if (interval > 0 && lastTime - lastIntervalTime >= interval)
            {
                lastIntervalTime += interval;
                if (onTimeIntervalUp != null)
                {
                    onTimeIntervalUp(time - lastTime);

                }
            }

        }

        private float lastIntervalTime;

        // 时间等于或超过预定时间时触发
        public void TimeOut()
        {
            // Status is not checked here, so a timer whose elapsed time already meets its target
            // fires even while paused, stopped or not started.
            if (lastTime >= time)
            {
                if (callback != null)
                {
                    callback(customParam);
                }
                if (isLoop)
                {
                    // Keeps the overshoot for the next cycle: a target of 2 with 2.3 elapsed
                    // leaves 0.3.
                    lastTime %= time;
                    return;
                }
                m_status = TimerStatus.WaitForRemove;
            }
        }

        /// <summary>
        /// By default this reports the full remaining time at once, such as 10 for a fresh
        /// 10-second timer, before any interval has passed.
        /// </summary>
        public void Start(bool invokeIntervalOnStart = true)
        {
            m_status = TimerStatus.Running;
            if (invokeIntervalOnStart && onTimeIntervalUp != null)
            {
                onTimeIntervalUp(time - lastTime);
            }
        }
        public void Pause()
        {
            m_status = TimerStatus.Paused;
        }
        public void Stop()
        {
            m_status = TimerStatus.Stopped;
        }

        private Action<float> onTimeIntervalUp;

        public float GetTargetTime()
        {
            return time;
        }
    }

    /// <summary>
    /// 创建计时器
    /// </summary>
    /// <param name="time">Time.</param>
    /// <param name="callback">Callback.</param>
    /// <param name="customParam">Custom param.</param>
    /// <param name="timeType">Time type.</param>
    public Timer CreateTimer(
        float time,
        Action<object> callback,
        object customParam = null,
        ETimeType timeType = ETimeType.UnityTime,
        float interval = -1,
        Action<float> onTimeIntervalUp = null,
        bool isLoop = false)
    {
        // The timer is not started here; callers must call Start.
        Timer timer = new Timer(time, callback, customParam, timeType, interval, onTimeIntervalUp, isLoop);
        timerList.Add(timer);
        return timer;
    }

    public bool IsTimerExist(Timer timer)
    {
        // A one-shot timer is removed in the frame it fires, and after that this returns false.
        return timerList.Contains(timer);
    }

    public void ClearTimer()
    {
        Debug.LogError("Clear All Timer....");
        // Drops every timer, running ones included, without calling any callback.
        timerList.Clear();
    }
}
