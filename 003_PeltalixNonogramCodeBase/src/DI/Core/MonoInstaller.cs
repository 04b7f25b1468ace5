using UnityEngine;

namespace Peltalix.DI
{
    /// <summary>
    /// Adds its bindings to the container the context hands it.
    /// </summary>
    public abstract class MonoInstaller : MonoBehaviour
    {
        public DIContainer Container { get; set; }

        public abstract void Register();
    }
}
