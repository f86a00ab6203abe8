/*
 * Static shortcuts that package game events for GameAnalytics.TrackService; the null-conditional
 * calls make each one a no-op while that service is unset. The three named events build a ParamKey
 * dictionary of strings, with play time cut to whole seconds, e.g. 125.9 → "125".
 */
using System.Collections.Generic;
using SelbeRix.Analytics;
using SelbeRix.Common;

/// <summary>
/// 游戏打点, 交给 GameAnalytics.TrackService (未初始化时不记)
/// </summary>
public class GTATrackHelper
{
    public static void LogItemTile(int boughtTileCount)
    {
        LogEvent("item_tile", new Dictionary<ParamKey, string>
        {
            { ParamKey.Count, boughtTileCount.ToString() }
        });
    }

    public static void LogLevelUp(int level, float playSeconds)
    {
        LogEvent("level_up", new Dictionary<ParamKey, string>
        {
            { ParamKey.Level, level.ToString() },
            { ParamKey.PlaySeconds, ((int)playSeconds).ToString() }
        });
    }

    public static void LogItemPlant(string itemId, int gridLevel, int itemType)
    {
        LogEvent("item_plant", new Dictionary<ParamKey, string>
        {
            { ParamKey.ItemId, itemId },
            { ParamKey.Level, gridLevel.ToString() },
            { ParamKey.ItemType, itemType.ToString() }
        });
    }

    public static void LogItemUsed(string itemId, int count, int left, int useType, string useArgs)
    {
        // The numeric use type goes in the fourth slot and useArgs in the fifth, the slots
        // GTAService names usedTag and gameStatus.
        GameAnalytics.TrackService?.LogItemUsed(itemId, count, left, useType.ToString(), useArgs);
    }

    public static void LogItemGot(string itemId, int count, int source)
    {
        GameAnalytics.TrackService?.LogItemGot(itemId, count, source);
    }

    private static void LogEvent(string eventName, IDictionary<ParamKey, string> eventParams)
    {
        GameAnalytics.TrackService?.LogEvent(eventName, eventParams);
    }
}
