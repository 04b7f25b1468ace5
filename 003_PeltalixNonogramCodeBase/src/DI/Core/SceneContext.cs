using System.Collections.Generic;
using Peltalix.DI.Interfaces;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Peltalix.DI
{
    /// <summary>
    /// Start of DI for a scene (or, as project context, for the whole game): runs the installers,
    /// injects the registrations and the scene's behaviours, then initializes the registrations.
    /// </summary>
    public class SceneContext : MonoBehaviour
    {
        /// <summary>
        /// The project context's container, kept across scene loads; parent of every scene's.
        /// </summary>
        public static DIContainer ProjectContainer { get; private set; }

        [SerializeField] private List<MonoInstaller> _installers;
        [SerializeField] private bool _isProjectContext;

        private DIContainer _container;

        private void Awake()
        {
            _container = new DIContainer(_isProjectContext ? null : ProjectContainer);
            if (_isProjectContext)
            {
                DontDestroyOnLoad(transform.root.gameObject);
                ProjectContainer = _container;
            }

            foreach (var installer in _installers)
            {
                installer.Container = _container;
                installer.Register();
            }

            foreach (var instance in _container.Instances)
                _container.InjectDependencies(instance);

            if (_isProjectContext)
            {
                _container.InjectGameObject(transform.root.gameObject);
            }
            else
            {
                foreach (var root in SceneManager.GetActiveScene().GetRootGameObjects())
                    _container.InjectGameObject(root);
            }

            foreach (var initializable in _container.ResolveAll<IInitializable>())
                initializable.Initialize();
        }

        private void OnDestroy()
        {
            foreach (var disposable in _container.ResolveAll<IDisposable>())
                disposable.Dispose();
        }
    }
}
