namespace SelbeRix.Common
{
    /// <summary>The game's own data the track service sends with its events.</summary>
    public interface IGameTrackData
    {
    }
}
