/*
 * Editable asset bundling the time source, reward mode, daily-claim rule and ordered day list.
 */
using System.Collections.Generic;
using Peltalix.DailyRewardSystem.Interfaces;
using UnityEngine;

namespace Peltalix.DailyRewardSystem.Data
{
    [CreateAssetMenu(fileName = "DailyRewardSystemData", menuName = "ScriptableObjects/DailyRewardSystemData", order = 1)]
    public class DailyRewardSystemData : ScriptableObject
    {
        /// <summary>
        /// SerializeReference lets Unity store the concrete ITime instance assigned behind the
        /// interface.
        /// </summary>
        [SerializeReference]
        public ITime Time;
        
        public DailyRewardSystemType Type;
        public bool RequireClaimEveryDay;
        public List<Day> Days;
    }
}
