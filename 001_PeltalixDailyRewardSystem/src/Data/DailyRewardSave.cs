/*
 * Serializable save record holding the first open time and one claim entry per day.
 */
using System;
using System.Collections.Generic;

namespace Peltalix.DailyRewardSystem.Data
{
    [Serializable]
    public class DailyRewardSave
    {
        public DateTime FirstOpen;
        public List<DaySave> Days;
    }
}
