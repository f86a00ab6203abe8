/*
 * Decides when a rewarded video may be shown by keeping a per-day record of ad views split into
 * groups. Each group has its own view count, cooldown and group duration, read from the ad table.
 * InitVideoShowConditions and then InitVideoData must run before any query, because the queries
 * index videoTimeLimit and read lastData. Queries build a hypothetical next record with
 * getNextData and compare it with lastData to get the remaining wait and the cooldown.
 * SetVideoInfo commits that next record after a view and persists it as a dash-joined string
 * through AY_Data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;
using RalbeVex.Public;
using SYVORIX;
using SelbeRix.Analytics.GTA;
public class ADVideo
{
    /// <summary>
    /// One entry per group, in group order; getNextData never moves past the last entry, so the
    /// final group repeats for the rest of the day.
    /// </summary>
    private List<VideoLimitCondition> videoTimeLimit = new List<VideoLimitCondition>();
    /// <summary>
    /// The record of the most recent view, or a fresh group 0, number 0 record at the start of a
    /// day; every query reads it, so InitVideoData must set it first.
    /// </summary>
    private ADVedioData lastData;

    public ADVideo()
    {

    }

    //视频播放条件
    public void InitVideoShowConditions()
    {
        // Builds six groups: group k takes its view count from table row 14+k and its duration
        // from row 20+k, and all groups share the interval in row 13. Each call appends six more
        // entries rather than replacing them.
        for (int i = 14; i < 20; i++)
        {
            VideoLimitCondition need = new VideoLimitCondition();
            need.duration = GameManager.Instance.infoMgr.adLibrary[i + 6].number;
            need.showTimes = GameManager.Instance.infoMgr.adLibrary[i].number;
            need.timeInterval = GameManager.Instance.infoMgr.adLibrary[13].number;
            videoTimeLimit.Add(need);
        }

    }
    //每次启动游戏时初始化上一次的数据
    public void InitVideoData()
    {
        // Loads only once per instance; later calls keep the in-memory record.
        if (lastData == null)
        {
            lastData = loadVideoData();
            if (lastData != null && lastData.groupStartTime == 0)
            {
                Debug.LogError(" data.groupStartTime :" + lastData.groupStartTime);
            }
            // A missing record, or one from an earlier day, is replaced by group 0, number 0
            // stamped with the current time, which isFirstOrDayFirst then treats as ready.
            if (lastData == null || (lastData != null && !CommonUtils.checkIsSameDay(lastData.date, GameManager.GetCurUTCTime().ToString("d"))))
            {
                lastData = new ADVedioData();
                lastData.group = 0;
                lastData.lastADTime = ADHelper.getTime();
                lastData.groupStartTime = ADHelper.getTime();
                lastData.number = 0;
                lastData.date = getCurDate();
            }
        }
    }
    public bool IsCanShowVideo(string adTag)
    {
        if (ADHelper.testLog)
        {
            log(NextVideoShowTime(adTag) <= 0, adTag);

        }

        // Ready when the remaining wait is zero; NextVideoShowTime already clamps negative waits
        // to zero.
        return NextVideoShowTime(adTag) <= 0;
    }
    /// <summary>
    /// 距离观看视频时间
    /// </summary>
    /// <returns></returns>
    public float NextVideoShowTime(string adTag)
    {
        float t = 0;
        ADVedioData nextData = getNextData();
        //第一次或当天第一次：ready
        if (isFirstOrDayFirst())
        {
            t = 0;
        }
        //连续
        else
        {  
            // Same group continuing: only the shared interval since the last view matters. For
            // example, an interval of 30 with 10 seconds since the last view leaves 20.
            if (nextData.number == lastData.number + 1)
            {
                t = videoTimeLimit[nextData.group].timeInterval - (ADHelper.getTime() - lastData.lastADTime);
            }
            else
            {
                // Group change: the wait is the larger of the group cooldown and the interval,
                // both measured from the last view.
                t = Mathf.Max(GetCD(adTag) - (ADHelper.getTime() - lastData.lastADTime), videoTimeLimit[nextData.group].timeInterval - (ADHelper.getTime() - lastData.lastADTime));
            }
            t = Mathf.Max(t, 0);
        }

        //广告次数耗尽
        if (!ADHelper.ADSDKHelp.IsCanPlayView(adTag))
        {
            // When the SDK reports it cannot play, the wait becomes GetCD, which in that case
            // returns its fixed 9999 regardless of the day or group state.
            t = GetCD(adTag);
        }

        return t;
    }
    //CD/程度条通用计量标准时间
    private float GetCD(string adTag)
    {
        ADVedioData nextData = getNextData();
        //cd： max(timeInterval,groupCD)
        float cd = videoTimeLimit[nextData.group].timeInterval;

        // On a group change the cooldown grows to whatever remains of the finished group's
        // duration. For example, a duration of 300 with the group started at 100 and the last view
        // at 250 leaves 300 - 150 = 150, which beats an interval of 30.
        if (lastData.group != nextData.group || lastData.number + 1 != nextData.number)
        {
            cd = Mathf.Max(cd, (videoTimeLimit[lastData.group].duration - (lastData.lastADTime - lastData.groupStartTime)));

        }
        if (isFirstOrDayFirst())
        {
            cd = 0;
        }

        if (!ADHelper.ADSDKHelp.IsCanPlayView(adTag))
        {
            cd = 9999;
        }

        return Mathf.Max(0, cd);
    }
    //第一次或每天第一次
    private bool isFirstOrDayFirst()
    {
        bool bRet = false;
        ADVedioData nextData = getNextData();
        // Group 0 with number 0 exists only as the reset record from InitVideoData, because
        // getNextData always numbers views from 1.
        if ((lastData.group == 0 && lastData.number == 0) || !CommonUtils.checkIsSameDay(nextData.date, lastData.date))
        {
            bRet = true;
        }
        return bRet;
    }
    /// <summary>
    /// 返回广告cd比例
    /// </summary>
    public float NextVideoShowProgress(string adTag)
    {
        float cd = GetCD(adTag);
        // Fraction of the cooldown still remaining, so it runs from 1 just after a view down to 0;
        // a zero cooldown yields 0 instead of dividing. For example, 20 left of a 30 cooldown
        // gives about 0.67.
        cd = cd == 0 ? 0 : NextVideoShowTime(adTag) / cd;
        return cd;
    }
    /// <summary>
    /// 设置广告相关信息
    /// </summary>
    public void SetVideoInfo()
    {
        // Call after a view has been shown: it stamps the current time as the view time, persists
        // the record and then makes it the new baseline.
        ADVedioData nextData = getNextData();
        saveVideoData(nextData);
        lastData = nextData;
    }
    /// <summary>
    /// 获得下一次播放的数据模型
    /// </summary>
    /// <returns></returns>
    private ADVedioData getNextData()
    {
        //保存看广告数据
        ADVedioData data = new ADVedioData();
        //1.新的一天
        if (!CommonUtils.checkIsSameDay(getCurDate(), lastData.date))
        {
            // A new day restarts at group 0 with number 1 and the group clock set to now.
            data.group = 0;
            data.date = getCurDate();
            data.number = 1;
            data.groupStartTime = ADHelper.getTime();
            data.lastADTime = ADHelper.getTime();
        }
        else//2.当天
        {
            data.number = lastData.number + 1;
            data.group = lastData.group;
            data.groupStartTime = lastData.groupStartTime;
            //下一组广告
            if (lastData.number + 1 > videoTimeLimit[lastData.group].showTimes)
            {
                // Moves to the next group once the current one has used its showTimes, clamping at
                // the last index. For example, showTimes 3 with last number 3 gives number 1 of
                // the next group and a fresh groupStartTime.
                data.group = (lastData.group + 1 >= videoTimeLimit.Count) ? videoTimeLimit.Count - 1 : (lastData.group + 1);
                data.number = 1;
                data.groupStartTime = ADHelper.getTime();
            }
            data.date = getCurDate();
            data.lastADTime = ADHelper.getTime();
        }
        return data;
    }
    public string getCurDate()
    {
        // Short date pattern of the current culture, taken from the game's UTC time; the same text
        // is stored and compared for day changes.
        return GameManager.GetCurUTCTime().ToString("d");
    }
    //存储数据工具
    public ADVedioData loadVideoData()
    {
        ADVedioData data = null;
        // Parse exceptions are caught rather than propagated; an empty or missing entry returns
        // null.
        try
        {
            var res = AY_Data.GetString("video", "videoinfo");
            if (!string.IsNullOrEmpty(res))
            {
                // The stored form is group-date-number-groupStartTime-lastADTime, and the date may
                // itself contain dashes. The first field and the last three are therefore fixed
                // and everything between is rejoined. With six pieces, last is 5, the date joins
                // pieces 1 and 2, and pieces 3 to 5 are the counters.
                string[] str = res.Split('-');
                int last = str.Length - 1;
                data = new ADVedioData();
                data.group = Convert.ToInt32(str[0]);
                data.date = string.Join("-", str, 1, last - 3);
                data.number = Convert.ToInt32(str[last - 2]);
                data.groupStartTime = Convert.ToInt32(str[last - 1]);
                data.lastADTime = Convert.ToInt32(str[last]);
            }
        }
        catch (Exception e)
        {

        }
        return data;
    }
    public void saveVideoData(ADVedioData data)
    {
        // The field order here must match the positions loadVideoData reads.
        AY_Data.SetString("video", "videoinfo", data.group + "-" + data.date + "-" + data.number + "-" + data.groupStartTime + "-" + data.lastADTime);
    }
    private void log(bool isCan, string adTag)
    {
        if (ADHelper.testLog)
        {
            Debug.LogError("能否播放视频:" + isCan);
            log(adTag);
        }
    }

    private void log(string adTag)
    {
        if (ADHelper.testLog)
        {
            // Debug output only; the query methods called here only build new records and leave
            // lastData unchanged.
            Debug.LogError("游戏时间:" + ADHelper.getTime() + "  组开始时间：" + lastData.groupStartTime + "  上一次播广告:" + lastData.lastADTime + "  组数:" + lastData.group + "  次数:" + (lastData.number)
            + "  下一次广告等待时间：" + NextVideoShowTime(adTag) + "  cd时间" + GetCD(adTag) + "  百分比：" + NextVideoShowProgress(adTag));
        }
    }
}
