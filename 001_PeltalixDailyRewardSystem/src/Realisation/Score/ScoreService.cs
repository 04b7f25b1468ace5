/*
 * Keeps coin and gem totals: Initialize loads them from a JSON string in PlayerPrefs, then
 * subscribes to claims from the daily reward service. Each claimed day's rewards go through
 * setters that raise the change events, and the whole ScoreData is then written back under one
 * key. Initialize must run before the totals are read, since _scoreData is null until Load.
 */
using System;
using Newtonsoft.Json;
using Peltalix.DailyRewardSystem.Data;
using Peltalix.DailyRewardSystem.Data.Rewards;
using Peltalix.DI;
using Peltalix.DI.Interfaces;
using UnityEngine;

namespace Peltalix.DailyRewardSystem.Realisation.Score
{
    public class ScoreService : IInitializable
    {
        private const string ScoreSaveKey = "Score";
        
        private ScoreData _scoreData;

        public event Action<int> OnGemsAmountChanges;
        public event Action<int> OnCoinsAmountChanges;

        [Inject]
        private DailyRewardService _dailyRewardService;

        public int Gems
        {
            get => _scoreData.Gems;
            private set
            {
                // The event fires before the field is written, so a handler that reads Gems inside
                // it still sees the old total.
                OnGemsAmountChanges?.Invoke(value);
                _scoreData.Gems = value;
            }
        }

        public int Coins
        {
            get => _scoreData.Coins;
            private set
            {
                OnCoinsAmountChanges?.Invoke(value);
                _scoreData.Coins = value;
            }
        }

        public void Initialize()
        {
            Load();
            _dailyRewardService.OnClaimedReward += OnClaimedReward;
        }

        private void OnClaimedReward(Day day)
        {
            foreach (var reward in day.Rewards)
            {
                // Rewards of any other type match no case and add nothing.
                switch (reward)
                {
                    case CoinReward:
                        Coins += reward.Amount;
                        break;
                    case GemReward:
                        Gems += reward.Amount;
                        break;
                }
            }
            
            Save();
        }

        private void Save()
        {
            PlayerPrefs.SetString(ScoreSaveKey, JsonConvert.SerializeObject(_scoreData));
        }

        private void Load()
        {
            string saveString = PlayerPrefs.GetString(ScoreSaveKey, string.Empty);
            // A missing key returns the empty default, which starts both totals at zero.
            _scoreData = saveString == string.Empty
                ? new ScoreData()
                : JsonConvert.DeserializeObject<ScoreData>(saveString);
        }
    }
}
