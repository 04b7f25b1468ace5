/*
 * Per-day claim status that DayView maps to a background sprite and the completion mark.
 */
namespace Peltalix.DailyRewardSystem.Realisation
{
    public enum RewardState
    {
        Received,
        CanReceive,
        CantReceive
    }
}
