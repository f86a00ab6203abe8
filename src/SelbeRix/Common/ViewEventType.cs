/*
 * View lifecycle events: Loaded is zero and Closed is one.
 */
namespace SelbeRix.Common
{
    public enum ViewEventType
    {
        Loaded,
        Closed
    }
}
