/*
 * Keeps a time offset in an editable asset, stored as raw ticks because Unity serializes a long
 * but not a TimeSpan.
 */
using System;
using UnityEngine;

namespace Peltalix.DailyRewardSystem.Data
{
    [CreateAssetMenu(fileName = "CheatsData", menuName = "Daily Reward System/Cheats Data")]
    public class CheatsData : ScriptableObject
    {
        [SerializeField]
        private long _additionalDateTimeTicks = 0;

        public TimeSpan AdditionalDateTime
        {
            get => new TimeSpan(_additionalDateTimeTicks);
            set => _additionalDateTimeTicks = value.Ticks;
        }
    }
}
