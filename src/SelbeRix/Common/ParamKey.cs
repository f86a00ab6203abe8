/*
 * Keys for tracked event parameters: item, type, count, level and play time.
 */
namespace SelbeRix.Common
{
    public enum ParamKey
    {
        ItemId,
        ItemType,
        Count,
        Level,
        PlaySeconds
    }
}
