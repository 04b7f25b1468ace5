/*
 * Reward subclass that ScoreService adds to the gem total; its Id is constant.
 */
using System;

namespace Peltalix.DailyRewardSystem.Data.Rewards
{
    [Serializable]
    public class GemReward : Reward
    {
        public override string Id => "GemReward";
    }
}
