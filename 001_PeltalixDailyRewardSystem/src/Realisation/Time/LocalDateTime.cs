/*
 * Supplies the device's local time after a 10 ms delay, fitting the asynchronous ITime contract.
 */
using System;
using System.Threading.Tasks;
using Peltalix.DailyRewardSystem.Interfaces;
using UnityEngine;

namespace Peltalix.DailyRewardSystem.Realisation.Time
{
    public class LocalDateTime : ITime
    {
        public async Task<DateTime> GetTime()
        {
            await Task.Delay(10);
            
            return DateTime.Now;
        }
    }
}
