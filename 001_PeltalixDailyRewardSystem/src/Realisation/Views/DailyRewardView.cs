/*
 * Popup listing every day from the reward service. It hides itself on Start and reappears when the
 * service raises OnRewardAvailable. On each raise it rebuilds one injected DayView per day and
 * remembers which indexes are claimable. Pressing the claim button or the background claims each
 * remembered index the service still allows, then hides the popup.
 */
using System.Collections.Generic;
using Peltalix.DailyRewardSystem.Data;
using Peltalix.DailyRewardSystem.Realisation.Score;
using Peltalix.DI;
using UnityEngine;
using UnityEngine.UI;

namespace Peltalix.DailyRewardSystem.Realisation.Views
{
    public class DailyRewardView : MonoBehaviour
    {
        [SerializeField]
        private Transform _dayParent = null;
        
        [SerializeField]
        private DayView _dayView = null;

        [SerializeField]
        private Button _claimButton = null;

        [SerializeField]
        private Button _backgroundClose = null;
        
        [Inject]
        private DIContainer _diContainer;

        [Inject]
        private DailyRewardSystemData _data;

        [Inject]
        private DailyRewardService _dailyRewardService;
        
        private void Start()
        {
            // Starts hidden; only OnRewardAvailable shows it again.
            gameObject.SetActive(false);
            _dailyRewardService.OnRewardAvailable += OnRewardAvailable;
            _claimButton.onClick.AddListener(OnClaimReward);
            // The background click goes to the same handler, so dismissing the popup also claims
            // the due rewards.
            _backgroundClose.onClick.AddListener(OnClaimReward);
        }

        private void OnDestroy()
        {
            _dailyRewardService.OnRewardAvailable -= OnRewardAvailable;
            _backgroundClose.onClick.RemoveListener(OnClaimReward);
        }

        private void OnRewardAvailable()
        {
            gameObject.SetActive(true);
            
            // Old day views are destroyed before rebuilding, so repeated raises don't stack rows.
            foreach (Transform child in _dayParent)
            {
                Destroy(child.gameObject);
            }
            
            _claimDays.Clear();
            
            // Example: with seven days where only index 2 is claimable, this builds views named
            // Day 0 to Day 6, and _claimDays holds [2].
            for (int i = 0; i < _dailyRewardService.Days.Count; i++)
            {
                Day day = _dailyRewardService.Days[i];

                var view = Instantiate(_dayView, _dayParent);
                view.name = "Day " + i;
                // Injection must precede Initialize, which uses the view's injected container and
                // service.
                _diContainer.InjectGameObject(view.gameObject);

                RewardState state = _dailyRewardService.GetRewardState(day);

                if (state == RewardState.CanReceive)
                {
                    _claimDays.Add(i);
                }
                
                view.Initialize(day, i, state);
            }
        }

        /// <summary>
        /// Indexes of the days due at the last raise; cleared on each raise with the day row.
        /// </summary>
        private List<int> _claimDays = new List<int>();
        
        private void OnClaimReward()
        {
            // Iterates over a copy, so changes to _claimDays made while claiming cannot break the
            // loop.
            foreach (var index in new List<int>(_claimDays))
            {
                if (_dailyRewardService.CanClaimReward(index))
                {
                    // Indexes the service refuses are logged and skipped.
                    _dailyRewardService.ClaimReward(index);
                }
                else
                {
                    Debug.LogError("Cant claim reward");
                }
            }
            
            gameObject.SetActive(false);
        }
    }
}
