/*
 * Lets code outside Unity components start and stop coroutines by forwarding to this
 * MonoBehaviour's own StartCoroutine and StopCoroutine.
 */
using System.Collections;
using UnityEngine;

namespace Peltalix.Tools.CoroutineHelper
{
    public class CoroutineRunner : MonoBehaviour, ICoroutineRunner
    {
        public Coroutine Run(IEnumerator coroutine)
        {
            return StartCoroutine(coroutine);
        }

        public void Stop(Coroutine coroutine)
        {
            StopCoroutine(coroutine);
        }
    }
}
