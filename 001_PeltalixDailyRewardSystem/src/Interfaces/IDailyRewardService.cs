/*
 * Service contract: initializable, raising an event when a reward becomes available, and exposing
 * read-only days.
 */
using System;
using System.Collections.Generic;
using Peltalix.DailyRewardSystem.Data;
using Peltalix.DI.Interfaces;

namespace Peltalix.DailyRewardSystem.Interfaces
{
    public interface IDailyRewardService : IInitializable
    {
        event Action OnRewardAvailable;
        IReadOnlyList<Day> Days { get; }
    }
}
