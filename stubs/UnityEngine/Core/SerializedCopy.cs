// Stand-in for Unity's object cloning (Object.Instantiate): copies a GameObject tree, making each component
// anew (constructor and field initializers run) and then copying its serialized fields: public or
// [SerializeField]/[SerializeReference] instance fields of every class level, not [NonSerialized],
// readonly or const. References to objects inside the copied tree point to the copies; lists, arrays
// and [Serializable] classes are copied deeply; other types (delegates, dictionaries...) are not copied.
// The UI half relies on this: state that must survive Instantiate lives in serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class SerializedCopy
    {
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, (Vector3, Quaternion)? placement)
        {
            if (Object.IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original is Component comp ? comp.gameObject : original as GameObject;
            if (source == null)
            {
                // A plain object (ScriptableObject...): a new instance with its serialized fields.
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject so)
                {
                    EngineHost.RegisterScriptable(so);
                }
                return copy;
            }

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CloneTree(source, map);
            foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
            {
                if (pair.Key is Component from)
                {
                    CopyFields(from, pair.Value, map);
                }
            }
            clone.name = source.name + "(Clone)";
            Transform t = clone.transform;
            if (parent != null)
            {
                t._parent = parent;
                parent._children.Add(t);
            }
            if (placement.HasValue)
            {
                t.rotation = placement.Value.Item2;
                t.position = placement.Value.Item1;
            }
            else if (parent != null && worldPositionStays)
            {
                // Keep the original's world values under the new parent.
                t.rotation = source.transform.rotation;
                t.position = source.transform.position;
            }
            if (parent != null)
            {
                t.OnParentChanged();
            }
            EngineHost.ActiveChanged(clone, false);
            return (Object)map[original];
        }

        // New objects and components for the tree, not yet awakened; map gets source -> copy.
        private static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name, source.transform.GetType(), false);
            go._activeSelf = source._activeSelf;
            go.tag = source.tag;
            map[source] = go;
            map[source.transform] = go.transform;
            for (int i = 1; i < source._components.Count; i++)
            {
                Component from = source._components[i];
                var c = (Component)Activator.CreateInstance(from.GetType(), true);
                c._gameObject = go;
                go._components.Add(c);
                EngineHost.RegisterComponent(c);
                map[from] = c;
            }
            foreach (Transform child in source.transform._children)
            {
                Transform childCopy = CloneTree(child.gameObject, map).transform;
                childCopy._parent = go.transform;
                go.transform._children.Add(childCopy);
            }
            return go;
        }

        // Serialized fields of every class level, most derived first.
        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (_fields.TryGetValue(type, out FieldInfo[] fields))
            {
                return fields;
            }
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Declared))
                {
                    if (!f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute))
                        && (f.IsPublic || f.IsDefined(typeof(SerializeField)) || f.IsDefined(typeof(SerializeReference))))
                    {
                        list.Add(f);
                    }
                }
            }
            fields = list.ToArray();
            _fields[type] = fields;
            return fields;
        }

        internal static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
            {
                if (IsCopied(f.FieldType) || f.IsDefined(typeof(SerializeReference)))
                {
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        private static bool IsCopied(Type type)
        {
            // Element types are checked recursively, so arrays of arrays and lists of lists are
            // copied too; Unity's serializer skips such nested collections.
            if (type.IsArray)
            {
                return IsCopied(type.GetElementType());
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsCopied(type.GetGenericArguments()[0]);
            }
            // Any value type passes here, whereas Unity serializes a custom struct only when it is
            // marked [Serializable].
            return type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type)
                || IsSerializableClass(type);
        }

        // An own [Serializable] class; framework types (dictionaries, delegates...) are not copied.
        private static bool IsSerializableClass(Type type)
        {
            return type.IsClass && !type.IsAbstract && type.IsDefined(typeof(SerializableAttribute), false)
                && !typeof(Delegate).IsAssignableFrom(type) && !(type.Namespace ?? "").StartsWith("System");
        }

        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum)
            {
                return value;
            }
            if (value is Object obj)
            {
                return map.TryGetValue(obj, out object mapped) ? mapped : obj;
            }
            Type type = value.GetType();
            if (type.IsValueType)
            {
                return value;
            }
            if (map.TryGetValue(value, out object done))
            {
                return done;
            }
            if (value is Array array)
            {
                Array newArray = Array.CreateInstance(type.GetElementType(), array.Length);
                map[value] = newArray;
                for (int i = 0; i < array.Length; i++)
                {
                    newArray.SetValue(CopyValue(array.GetValue(i), map), i);
                }
                return newArray;
            }
            if (value is IList list && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var newList = (IList)Activator.CreateInstance(type);
                map[value] = newList;
                foreach (object item in list)
                {
                    newList.Add(CopyValue(item, map));
                }
                return newList;
            }
            if (!IsSerializableClass(type))
            {
                return value;
            }
            object copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);
            // Recording the copy before filling it keeps shared and cyclic references shared in
            // the clone; outside [SerializeReference] fields, Unity's serializer gives each
            // reference to a plain class its own copy.
            map[value] = copy;
            CopyFields(value, copy, map);
            return copy;
        }
    }
}
