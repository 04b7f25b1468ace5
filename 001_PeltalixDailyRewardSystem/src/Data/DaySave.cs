/*
 * Save entry recording, for one day number, whether its reward was received.
 */
using System;

namespace Peltalix.DailyRewardSystem.Data
{
    [Serializable]
    public class DaySave
    {
        public int Day;
        public bool RewardReceived;
    }
}
