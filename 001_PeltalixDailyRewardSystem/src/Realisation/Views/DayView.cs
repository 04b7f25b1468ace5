/*
 * One day's tile in the popup. Initialize sets the DAY label, picks the background and completion
 * mark from the RewardState, and shows either the day's custom sprite or one injected RewardView
 * per reward. Its button claims the day through the service and redraws the tile as received. It
 * also redraws as received whenever the service reports that same Day object claimed, as when the
 * popup claims all due days.
 */
using Peltalix.DailyRewardSystem.Data;
using Peltalix.DI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Peltalix.DailyRewardSystem.Realisation.Views
{
    public class DayView : MonoBehaviour
    {
        [SerializeField]
        private Image _background = null;

        [SerializeField]
        private Image _customPreview = null;

        [SerializeField]
        private GameObject _completedMark = null;
        
        [SerializeField]
        private Transform _rewardParent = null;

        [SerializeField]
        private TMP_Text _numberOfDay = null;

        [SerializeField]
        private RewardView _rewardView = null;

        [SerializeField]
        private Button _button = null;

        [Space, SerializeField]
        private Sprite _activeState = null;

        [SerializeField]
        private Sprite _disableState = null;

        /// <summary>
        /// Stays -1 until Initialize sets the real index.
        /// </summary>
        private int _dayIndex = -1;

        private Day _day = null;

        [Inject]
        private DIContainer _diContainer;

        [Inject]
        private DailyRewardService _dailyRewardService;
        
        private void Start()
        {
            _button.onClick.AddListener(OnClaim);

            _dailyRewardService.OnClaimedReward += OnClaimedReward;
        }

        private void OnDestroy()
        {
            _button.onClick.RemoveListener(OnClaim);
            _dailyRewardService.OnClaimedReward -= OnClaimedReward;
        }

        /// <summary>
        /// dayIndex is zero-based; the label shows it plus one, so index 0 reads "DAY
        /// 1".
        /// </summary>
        public void Initialize(Day day, int dayIndex, RewardState state)
        {
            _day = day;
            _dayIndex = dayIndex;

            _numberOfDay.SetText($"DAY {dayIndex + 1}");

            // Old reward views are cleared first, because Initialize runs again on each claim
            // redraw.
            foreach (Transform child in _rewardParent)
            {
                Destroy(child.gameObject);
            }

            // Reset before the state check, so a redraw into another state doesn't keep a stale
            // mark.
            _completedMark.SetActive(false);
            
            if (state == RewardState.Received)
            {
                _background.sprite = _disableState;
                _completedMark.SetActive(true);
            }
            else if(state == RewardState.CanReceive)
            {
                _background.sprite = _activeState;
            }
            else if (state == RewardState.CantReceive)
            {
                _background.sprite = _disableState;
            }

            // Example: with UseCustomPreview true, only the custom image shows, and the method
            // returns before creating any RewardView.
            _customPreview.gameObject.SetActive(day.UseCustomPreview);
            _rewardParent.gameObject.SetActive(!day.UseCustomPreview);

            if (day.UseCustomPreview)
            {
                _customPreview.sprite = day.CustomPreview;
                return;
            }

            foreach (var reward in day.Rewards)
            {
                var viewObject = Instantiate(_rewardView, _rewardParent);
                _diContainer.InjectGameObject(viewObject.gameObject);
                viewObject.Initialize(reward);
            }
        }

        private void OnClaim()
        {
            if (_dailyRewardService.CanClaimReward(_dayIndex))
            {
                _dailyRewardService.ClaimReward(_dayIndex);
                Initialize(_day,_dayIndex, RewardState.Received);
            }
            else
            {
                Debug.Log("Cant claim reward");
            }
        }

        private void OnClaimedReward(Day day)
        {
            // Matches by reference, so only the tile built from the same Day instance redraws; the
            // popup passes in the service's own Day objects.
            if (ReferenceEquals(day, _day))
                Initialize(_day, _dayIndex, RewardState.Received);
        }
    }
}
