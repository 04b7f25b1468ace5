/*
 * Coin counter: on Start it shows the coin sprite and current coin total, then animates the label
 * whenever ScoreService reports a new coin total, and unsubscribes when destroyed.
 */
using Peltalix.DailyRewardSystem.Data.Rewards;

namespace Peltalix.DailyRewardSystem.Realisation.Score
{
    public class CoinsScoreView : ScoreViewBase
    {
        protected override void DefaultInitialize()
        {
            Icon.sprite = RewardViewRepository.GetSprite(typeof(CoinReward));
            ScoreText.SetText(ScoreService.Coins.ToString());
        }

        protected override void Subscribe()
        {
            ScoreService.OnCoinsAmountChanges += OnScoreChanged;
        }

        protected override void Unsubscribe()
        {
            ScoreService.OnCoinsAmountChanges -= OnScoreChanged;
        }
    }
}
