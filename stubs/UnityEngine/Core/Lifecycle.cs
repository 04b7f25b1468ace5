// Stand-in for Unity's script message dispatch: finds Awake/OnEnable/Start/Update/... by reflection on the
// most derived type (any access, inherited too), calls each once per event and logs what they throw.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Lifecycle
    {
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<(Type, string), MethodInfo> _cache = new Dictionary<(Type, string), MethodInfo>();

        // The parameterless method of that name declared closest to the object's own type.
        internal static MethodInfo Find(Type type, string name)
        {
            if (_cache.TryGetValue((type, name), out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
            {
                // Only parameterless methods are found, because the lookup passes Type.EmptyTypes;
                // a Unity message that takes an argument, such as OnApplicationPause(bool), is not
                // matched through Find, Has or Call.
                found = t.GetMethod(name, Declared, null, Type.EmptyTypes, null);
                if (found != null)
                {
                    break;
                }
            }
            _cache[(type, name)] = found;
            return found;
        }

        internal static bool Has(Object target, string name) => Find(target.GetType(), name) != null;

        internal static object Call(Object target, string name)
        {
            MethodInfo method = Find(target.GetType(), name);
            return method == null ? null : Invoke(method, target, null);
        }

        private static object Invoke(MethodInfo method, object target, object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        internal static bool SendMessage(MonoBehaviour target, string name, object value)
        {
            for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Declared))
                {
                    if (m.Name != name)
                    {
                        continue;
                    }
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)))
                    {
                        Invoke(m, target, new[] { value });
                        return true;
                    }
                    if (ps.Length == 0)
                    {
                        Invoke(m, target, null);
                        return true;
                    }
                }
            }
            return false;
        }

        // Awake (once) and OnEnable for the behaviours of an object that is active in the hierarchy.
        internal static void Activate(GameObject go)
        {
            foreach (Component c in go._components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb._destroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                if (!mb._awakened)
                {
                    mb._awakened = true;
                    Call(mb, "Awake");
                }
                if (mb.enabled && !mb._enabledState && !mb._destroyed && go.activeInHierarchy)
                {
                    mb._enabledState = true;
                    Call(mb, "OnEnable");
                }
            }
        }

        // OnDisable for the enabled behaviours of an object leaving the hierarchy; its coroutines stop.
        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go._components.ToArray())
            {
                if (c is MonoBehaviour mb && mb._enabledState)
                {
                    mb._enabledState = false;
                    Call(mb, "OnDisable");
                }
            }
            Coroutines.StopOwnedBy(go);
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb.enabled && !mb._enabledState && mb._awakened && mb.gameObject.activeInHierarchy)
            {
                mb._enabledState = true;
                Call(mb, "OnEnable");
            }
            else if (!mb.enabled && mb._enabledState)
            {
                mb._enabledState = false;
                Call(mb, "OnDisable");
            }
        }

        // Start (void, or IEnumerator run as a coroutine) before the first Update.
        internal static void RunStart(MonoBehaviour mb)
        {
            mb._started = true;
            if (Call(mb, "Start") is IEnumerator routine && mb.gameObject.activeInHierarchy)
            {
                mb.StartCoroutine(routine);
            }
        }
    }
}
