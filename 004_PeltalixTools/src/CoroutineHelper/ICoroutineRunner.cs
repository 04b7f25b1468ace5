/*
 * A contract for starting a coroutine and later stopping it by the handle that Run returns.
 */
using System.Collections;
using UnityEngine;

namespace Peltalix.Tools.CoroutineHelper
{
    public interface ICoroutineRunner
    {
        Coroutine Run(IEnumerator coroutine);
        void Stop(Coroutine coroutine);
    }
}
