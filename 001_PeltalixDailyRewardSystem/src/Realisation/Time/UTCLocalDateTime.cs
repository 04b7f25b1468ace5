/*
 * Supplies the device clock as UTC after a 10 ms delay, so the value does not depend on the
 * device's time zone.
 */
using System;
using System.Threading.Tasks;
using Peltalix.DailyRewardSystem.Interfaces;
using UnityEngine;

namespace Peltalix.DailyRewardSystem.Realisation.Time
{
    public class UTCLocalDateTime : ITime
    {
        public async Task<DateTime> GetTime()
        {
            await Task.Delay(10);
            
            return DateTime.UtcNow;
        }
    }
}
