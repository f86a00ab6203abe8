/*
 * Repeat choices for a notification: none, daily or monthly.
 */
namespace RalbeVex.Public
{
    public enum NotifyRepeatMode
    {
        None,
        Daily,
        Monthly
    }
}
