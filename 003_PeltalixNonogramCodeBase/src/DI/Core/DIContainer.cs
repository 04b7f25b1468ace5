using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Peltalix.DI
{
    /// <summary>
    /// One instance per type; unresolved types are looked up in the parent (project) container.
    /// </summary>
    public class DIContainer
    {
        private readonly DIContainer _parent;
        private readonly Dictionary<Type, object> _bindings = new Dictionary<Type, object>();
        private readonly List<object> _instances = new List<object>();

        public DIContainer(DIContainer parent = null)
        {
            _parent = parent;
        }

        /// <summary>
        /// Distinct registered instances in registration order.
        /// </summary>
        public IReadOnlyList<object> Instances => _instances;

        public void Register<T>(T instance) => Bind(typeof(T), instance);

        public void Register<T1, T2>(T1 instance)
        {
            Bind(typeof(T1), instance);
            Bind(typeof(T2), instance);
        }

        public void Register<T1, T2, T3>(T1 instance)
        {
            Bind(typeof(T1), instance);
            Bind(typeof(T2), instance);
            Bind(typeof(T3), instance);
        }

        /// <summary>
        /// Creates T, injects it from what is registered so far, and registers it.
        /// </summary>
        public void Register<T>() where T : new()
        {
            var instance = new T();
            InjectDependencies(instance);
            Register(instance);
        }

        public void RegisterSignal<T>() where T : new() => Register(new T());

        private object Resolve(Type type)
        {
            if (type == typeof(DIContainer))
                return this;
            if (_bindings.TryGetValue(type, out var instance))
                return instance;
            return _parent?.Resolve(type);
        }

        public IEnumerable<T> ResolveAll<T>() => _instances.OfType<T>().ToList();

        /// <summary>
        /// Fills every [Inject] field, private ones of base classes included.
        /// </summary>
        public void InjectDependencies(object target)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                foreach (var field in type.GetFields(flags))
                {
                    if (!field.IsDefined(typeof(InjectAttribute), true))
                        continue;
                    var value = Resolve(field.FieldType);
                    if (value != null)
                        field.SetValue(target, value);
                }
            }
        }

        /// <summary>
        /// Injects every MonoBehaviour of the object and its children, inactive ones included.
        /// </summary>
        public void InjectGameObject(GameObject gameObject)
        {
            foreach (var behaviour in gameObject.GetComponentsInChildren<MonoBehaviour>(true))
                InjectDependencies(behaviour);
        }

        private void Bind(Type type, object instance)
        {
            _bindings[type] = instance;
            if (instance != null && !_instances.Contains(instance))
                _instances.Add(instance);
        }
    }
}
