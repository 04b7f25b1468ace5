/*
 * Tracks which reward days of a cycle are due or received and keeps the state as JSON in
 * PlayerPrefs. Initialize gets the time, loads the save, starts a new cycle when needed, saves,
 * and raises OnRewardAvailable at most once. GetRewardState and CanClaimReward then answer from
 * _now and _save, and ClaimReward appends to the save, writes it and raises OnClaimedReward. The
 * queries and ClaimReward need Initialize to have got past its await, because _now and _save are
 * set only then.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Peltalix.DailyRewardSystem.Data;
using Peltalix.DailyRewardSystem.Interfaces;
using Peltalix.DI;
using UnityEngine;

namespace Peltalix.DailyRewardSystem.Realisation
{
    /// <summary>
    /// Keeps the reward cycle: which days are due and which are received, saved in PlayerPrefs.
    /// </summary>
    public class DailyRewardService : IDailyRewardService
    {
        private const string SaveKey = "DailyReward";

        [Inject]
        private DailyRewardSystemData _data;

        [Inject]
        private CheatsData _cheatsData;

        private DailyRewardSave _save;
        private DateTime _now;

        public event Action OnRewardAvailable;
        public event Action<Day> OnClaimedReward;

        public IReadOnlyList<Day> Days => _data.Days;

        /// <summary>
        /// Because this is async void, callers can't wait for it, so anything that reads the state
        /// has to run after the time arrives.
        /// </summary>
        public async void Initialize()
        {
            // The cheat offset is added before any comparison, and it is stored in FirstOpen when
            // a new cycle starts.
            _now = await _data.Time.GetTime() + _cheatsData.AdditionalDateTime;

            string saveString = PlayerPrefs.GetString(SaveKey, string.Empty);
            _save = saveString == string.Empty ? null : JsonConvert.DeserializeObject<DailyRewardSave>(saveString);

            // The checks short-circuit, so a null save resets before CycleLength reads it.
            // Example: a Week cycle opened on the 1st ends once today's date reaches the 8th.
            if (_save == null || _now.Date >= _save.FirstOpen.Date.AddDays(CycleLength()) || (_data.RequireClaimEveryDay && HasMissedDay()))
            {
                // A new cycle starts today with no day received.
                _save = new DailyRewardSave { FirstOpen = _now, Days = new List<DaySave>() };
            }

            // The save is written on every start, so a new cycle's FirstOpen is kept from its
            // first launch.
            Save();

            for (int i = 0; i < _data.Days.Count; i++)
            {
                if (CanClaimReward(i))
                {
                    OnRewardAvailable?.Invoke();
                    break;
                }
            }
        }

        public RewardState GetRewardState(Day day)
        {
            // IndexOf gives -1 for a day not in the list, and IsDue rejects -1.
            return GetRewardState(_data.Days.IndexOf(day));
        }

        public bool CanClaimReward(int dayIndex)
        {
            return GetRewardState(dayIndex) == RewardState.CanReceive;
        }

        public void ClaimReward(int dayIndex)
        {
            // IsReceived looks for just one matching entry, so claiming a day a second time adds
            // an entry but changes no state.
            _save.Days.Add(new DaySave { Day = dayIndex, RewardReceived = true });
            Save();
            OnClaimedReward?.Invoke(_data.Days[dayIndex]);
        }

        private RewardState GetRewardState(int dayIndex)
        {
            if (IsReceived(dayIndex))
            {
                return RewardState.Received;
            }

            return IsDue(dayIndex) ? RewardState.CanReceive : RewardState.CantReceive;
        }

        private int CycleLength()
        {
            switch (_data.Type)
            {
                case DailyRewardSystemType.EveryDay:
                    return 1;
                case DailyRewardSystemType.Week:
                    return 7;
                case DailyRewardSystemType.Month:
                    // For example, a cycle first opened in a leap-year February lasts 29 days.
                    return DateTime.DaysInMonth(_save.FirstOpen.Year, _save.FirstOpen.Month);
                default:
                    return _data.Days.Count;
            }
        }

        /// <summary>
        /// Only days below both the cycle length and the configured count take part.
        /// </summary>
        private bool IsDue(int dayIndex)
        {
            // Example: a Week with 10 configured days takes part up to index 6, and index 3 comes
            // due three calendar days after FirstOpen's date.
            return dayIndex >= 0 && dayIndex < Math.Min(CycleLength(), _data.Days.Count)
                && _now.Date >= _save.FirstOpen.Date.AddDays(dayIndex);
        }

        private bool IsReceived(int dayIndex)
        {
            return _save.Days.Exists(d => d.Day == dayIndex && d.RewardReceived);
        }

        /// <summary>
        /// A due day before today's that was never received.
        /// </summary>
        private bool HasMissedDay()
        {
            // Walks each date from FirstOpen up to yesterday; indices past the cap are never due,
            // so they can't count as missed.
            for (int i = 0; _save.FirstOpen.Date.AddDays(i) < _now.Date; i++)
            {
                if (IsDue(i) && !IsReceived(i))
                {
                    return true;
                }
            }

            return false;
        }

        private void Save()
        {
            PlayerPrefs.SetString(SaveKey, JsonConvert.SerializeObject(_save));
        }
    }
}
