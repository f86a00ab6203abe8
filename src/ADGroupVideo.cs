/*
 * Plain data holders for reward-video limits: a play cap per time window with spacing between
 * plays, and a record per ad group whose date lets counts reset each day.
 */
using UnityEngine;

public class VideoLimitCondition
{
	public int duration;              //播放间隔的时间（这个时间段播放次数不限）         
	public int showTimes;             //指定时间内最多展示广告次数。
	public int timeInterval;          //广告播放时间间隔

}

public class ADVedioData
{
	public int group { get; set; }        //广告组ID
	public string date { get; set;}       //播放广告的日期（方便隔天重置计数）
	public int number { get; set; }       //该组广告已播放次数
	public float groupStartTime { get; set; } //开始算该组广告的开始时间
	public float lastADTime { get; set; } //上次播放该组广告的时间
}
