/// <summary>
/// Readiness levels for a reward video; NotReady is the zero default.
/// </summary>
public enum RewardVideoState
{
    NotReady,
    VideoReadyShowTime,
    AllReady
}
