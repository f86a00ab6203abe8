using SelbeRix.Common;

/// <summary>The game's data for the track service (GameApp hands it to GameAnalytics.Init).</summary>
public class HiFarmGameTrackData : IGameTrackData
{
    /// <summary>
    /// This shared instance is the only member the class declares.
    /// </summary>
    public static readonly HiFarmGameTrackData Instace = new HiFarmGameTrackData();
}
