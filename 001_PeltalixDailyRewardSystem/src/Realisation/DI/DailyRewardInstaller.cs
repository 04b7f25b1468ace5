/*
 * Registers the three serialized assets in the container, then builds the reward service, injects
 * its dependencies and registers that instance, and finally registers the score service by type.
 */
using Peltalix.DailyRewardSystem.Data;
using Peltalix.DailyRewardSystem.Realisation.Score;
using Peltalix.DI;
using UnityEngine;

namespace Peltalix.DailyRewardSystem.Realisation.DI
{
    public class DailyRewardInstaller : MonoInstaller
    {
        [SerializeField]
        private DailyRewardSystemData _dailyRewardSystemData;
        
        [SerializeField]
        private RewardViewRepository _rewardViewRepository;
        
        [SerializeField]
        private CheatsData _cheatsData;
        
        public override void Register()
        {
            Container.Register(_dailyRewardSystemData);
            Container.Register(_rewardViewRepository);
            Container.Register(_cheatsData);
            
            var service = new DailyRewardService();
            Container.InjectDependencies(service);
            
            Container.Register(service);

            // Registered after the reward service instance, because ScoreService injects
            // DailyRewardService.
            Container.Register<ScoreService>();
        }
    }
}
