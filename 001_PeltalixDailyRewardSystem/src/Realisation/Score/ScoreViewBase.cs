/*
 * Base class for score counters: Start runs the subclass's initial display and then its
 * subscription, and OnDestroy removes the subscription. Subclasses point their score event at
 * OnScoreChanged, which animates the label up to each new total.
 */
using Peltalix.DailyRewardSystem.Data;
using Peltalix.DI;
using Peltalix.Tools.Tween;
using Peltalix.Tools.Tween.Data;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Peltalix.DailyRewardSystem.Realisation.Score
{
    public abstract class ScoreViewBase : MonoBehaviour
    {
        [Inject] 
        protected ScoreService ScoreService;

        [Inject] 
        protected RewardViewRepository RewardViewRepository;
        
        [SerializeField] 
        protected TMP_Text ScoreText;
        
        [SerializeField] 
        protected Image Icon;

        private Tween _tween;
        
        protected abstract void DefaultInitialize();
        
        protected abstract void Subscribe();
        
        protected abstract void Unsubscribe();

        private void Start()
        {
            DefaultInitialize();
            Subscribe();
        }

        private void OnDestroy()
        {
            Unsubscribe();
        }

        protected void OnScoreChanged(int score)
        {
            // Stopping the running tween first keeps two counters from driving the same text when
            // totals change in quick succession.
            _tween?.Stop();
            // Counts the text to the new total over 2 seconds with EaseInOutBack easing.
            _tween = PeltalixTween.ToTextCounter(ScoreText, score, 2)
                .SetEasy(Easy.EaseInOutBack);
        }
    }
}
