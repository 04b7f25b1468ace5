/*
 * Plain coin and gem totals that ScoreService saves as JSON.
 */
namespace Peltalix.DailyRewardSystem.Realisation.Score
{
    public class ScoreData
    {
        public int Coins;
        public int Gems;
    }
}
