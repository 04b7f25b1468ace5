/*
 * Shows one reward: its sprite is looked up in the repository by the reward's runtime type, and
 * its amount is printed as text. The repository must be injected before Initialize is called.
 */
using Peltalix.DailyRewardSystem.Data;
using Peltalix.DI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Peltalix.DailyRewardSystem.Realisation.Views
{
    public class RewardView : MonoBehaviour
    {
        [SerializeField]
        private Image _preview;

        [SerializeField]
        private TMP_Text _amount;

        [Inject]
        private RewardViewRepository _rewardViewRepository;

        public void Initialize(Reward reward)
        {
            _preview.sprite = _rewardViewRepository.GetSprite(reward.GetType());
            _amount.text = reward.Amount.ToString();
        }
    }
}
