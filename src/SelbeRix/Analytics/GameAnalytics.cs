namespace SelbeRix.Analytics
{
    using SelbeRix.Analytics.GTA;
    using SelbeRix.Common;
    using SelbeRix.Device.Android;

    public static class GameAnalytics
    {
        public static ITrackService TrackService { get; private set; }

        /// <summary>Hands the track service the device and the game's data, then starts the Adjust attribution.</summary>
        public static void Init (ITrackService trackService, IGameTrackData gameTrackData)
        {
            // TrackService is set before Adjust starts because the attribution callback calls
            // TrackService.LogAdjust.
            TrackService = trackService;
            TrackService.Init (new DeviceService (), gameTrackData);
            GTAAdjustService.InitAdjust ();
        }
    }
}
