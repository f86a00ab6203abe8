namespace SelbeRix.Analytics
{
    /// <summary>Ad events the ad service reports when its track service also implements this.</summary>
    public interface IAdsTrack
    {
        void LogAdShown (string adType, string adProvider, string adTag, bool isLastAdFailed);

        void LogAdClick (string adType, string adProvider, string adTag, bool isLastAdFailed);

        void LogAdClosed (string adType, string adProvider, string adTag, bool success, bool isLastAdFailed);
    }
}
