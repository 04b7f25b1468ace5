/*
 * One day's rewards, with an optional sprite that DayView shows instead of the individual reward
 * views.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Peltalix.DailyRewardSystem.Data
{
    [Serializable]
    public class Day
    {
        [SerializeReference]
        public List<Reward> Rewards;
        
        public bool UseCustomPreview;
        public Sprite CustomPreview;
    }
}
