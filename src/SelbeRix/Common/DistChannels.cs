/*
 * Store channels; only None exists, and it is also the default.
 */
namespace SelbeRix.Common
{
    public enum DistChannels
    {
        None
    }
}
