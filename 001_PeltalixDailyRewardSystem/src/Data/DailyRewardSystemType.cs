/*
 * Names the reward cycle modes the configuration asset can select.
 */
namespace Peltalix.DailyRewardSystem.Data
{
    public enum DailyRewardSystemType
    {
        EveryDay,
        Week,
        Month,
        Custom
    }
}
