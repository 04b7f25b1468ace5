/*
 * Asynchronous clock abstraction, so time can come from the device or the network.
 */
using System;
using System.Threading.Tasks;

namespace Peltalix.DailyRewardSystem.Interfaces
{
    public interface ITime
    {
        Task<DateTime> GetTime();
    }
}
