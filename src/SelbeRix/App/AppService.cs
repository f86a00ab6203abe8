using SelbeRix.Common;
using SelbeRix.Utils;

namespace SelbeRix.App
{
    public static class AppService
    {
        /// <summary>The store this build is made for, as the build settings say.</summary>
        public static DistChannels DistChannels
        {
            get { return BuildSettings.DistChannels; }
        }
    }
}
