/*
 * Opens the support web view through SupportUtils with a null argument.
 */
using SelbeRix.WebView;

namespace RalbeVex.Public
{
    public static class AY_WebView
    {
        public static void ShowSupport()
        {
            SupportUtils.ShowSupport(null);
        }
    }
}
