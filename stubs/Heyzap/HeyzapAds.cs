// Stand-in for the Heyzap ads SDK (Heyzap): logs each call.
using UnityEngine;

namespace Heyzap
{
    public static class HeyzapAds
    {
        public static void ShowMediationTestSuite()
        {
            Debug.Log("[Heyzap] HeyzapAds.ShowMediationTestSuite()");
        }
    }
}
