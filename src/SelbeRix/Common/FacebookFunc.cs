/*
 * An enum with no members; only its zero value exists.
 */
namespace SelbeRix.Common
{
    public enum FacebookFunc
    {
    }
}
