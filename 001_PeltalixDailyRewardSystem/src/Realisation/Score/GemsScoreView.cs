/*
 * Gem counter: on Start it shows the gem sprite and current gem total, then animates the label
 * whenever ScoreService reports a new gem total, and unsubscribes when destroyed.
 */
using Peltalix.DailyRewardSystem.Data.Rewards;

namespace Peltalix.DailyRewardSystem.Realisation.Score
{
    public class GemsScoreView : ScoreViewBase
    {
        protected override void DefaultInitialize()
        {
            Icon.sprite = RewardViewRepository.GetSprite(typeof(GemReward));
            ScoreText.SetText(ScoreService.Gems.ToString());
        }

        protected override void Subscribe()
        {
            ScoreService.OnGemsAmountChanges += OnScoreChanged;
        }

        protected override void Unsubscribe()
        {
            ScoreService.OnGemsAmountChanges -= OnScoreChanged;
        }
    }
}
