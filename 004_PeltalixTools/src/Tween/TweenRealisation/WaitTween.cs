/*
 * Waits without animating anything, invoking the update callback once per frame until Duration
 * seconds pass since StartTime, then invoking completion.
 */
using System.Collections;
using UnityEngine;

namespace Peltalix.Tools.Tween.TweenRealisation
{
    public class WaitTween : Tween
    {
        public WaitTween(float duration) : base(duration) { }

        protected override IEnumerator Run()
        {
            // Time.time is scaled game time, so a zero timeScale stalls the wait.
            while (UnityEngine.Time.time - StartTime < Duration)
            {
                _onUpdate?.Invoke();
                yield return null;
            }
            _onComplete?.Invoke();
        }
    }
}
