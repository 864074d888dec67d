// Stand-in for the Unity engine's Instantiate: clones object trees through their serialized fields (plain engine stand-in, not Unity's code).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, FieldInfo[]> SerializedFields = new Dictionary<Type, FieldInfo[]>();

        internal static Object Instantiate(Object original, Transform parent, bool posed, Vector3 position, Quaternion rotation)
        {
            if (original is null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original is GameObject g ? g : (original as Component)?.gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            if (source == null)
            {
                return CloneAsset(original, map);
            }

            var pairs = new List<(Component from, Component to)>();
            GameObject root = CreateTree(source, parent, map, pairs);
            root.name = source.name + "(Clone)";
            foreach (var (from, to) in pairs)
            {
                CopyFields(from, to, map, 0);
            }

            // With a parent, position and rotation are never applied here. Unity's overload with a
            // parent places the clone at them in world space.
            if (parent is null)
            {
                root.transform._localPosition = posed ? position : source.transform.position;
                root.transform._localRotation = posed ? rotation : source.transform.rotation;
            }
            EngineHost.Instantiated(root);
            return map[original];
        }

        static GameObject CreateTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var copy = new GameObject(source.name, false, source.transform is RectTransform);
            copy._activeSelf = source._activeSelf;
            copy.layer = source.layer;
            copy.transform.CopyFrom(source.transform);
            map[source] = copy;
            map[source.transform] = copy.transform;
            if (parent is not null)
            {
                copy.transform._parent = parent;
                parent._children.Add(copy.transform);
            }
            foreach (Component c in source._components)
            {
                if (c is Transform)
                {
                    continue;
                }
                var clone = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(clone);
                if (c is Behaviour b)
                {
                    ((Behaviour)clone).SetEnabledSilently(b.enabled);
                }
                map[c] = clone;
                pairs.Add((c, clone));
            }
            foreach (Transform child in source.transform._children)
            {
                CreateTree(child.gameObject, copy.transform, map, pairs);
            }
            return copy;
        }

        // ScriptableObjects and other assets: a new instance with the serialized fields copied.
        static Object CloneAsset(Object original, Dictionary<Object, Object> map)
        {
            Object copy = original is Material m ? new Material(m) : (Object)Activator.CreateInstance(original.GetType(), true);
            map[original] = copy;
            CopyFields(original, copy, map, 0);
            copy.name = original.name + "(Clone)";
            return copy;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in FieldsOf(from.GetType()))
            {
                f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map, depth));
            }
        }

        static FieldInfo[] FieldsOf(Type type)
        {
            if (!SerializedFields.TryGetValue(type, out FieldInfo[] fields))
            {
                var list = new List<FieldInfo>();
                for (Type t = type; t != null && !IsEngineBase(t); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(Fields))
                    {
                        if (!f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false)
                            && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType))
                        {
                            list.Add(f);
                        }
                    }
                }
                SerializedFields[type] = fields = list.ToArray();
            }
            return fields;
        }

        static bool IsEngineBase(Type t) => t == typeof(object) || t == typeof(Object) || t == typeof(Component)
            || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || typeof(Transform).IsAssignableFrom(t);

        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && IsElement(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsElement(t.GetGenericArguments()[0]);
            }
            if (t.IsValueType && t.Assembly == typeof(Object).Assembly)
            {
                return true;
            }
            return IsSerializableUserType(t);
        }

        static bool IsElement(Type t) => !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializable(t);

        // [Serializable] classes and structs of the scripts (not the runtime library's, not delegates).
        static bool IsSerializableUserType(Type t) => t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsGenericType
            && !typeof(Delegate).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System");

        static object CopyValue(object value, Type declared, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                case null:
                    return declared.IsSubclassOf(typeof(UnityEventBase)) && !declared.IsAbstract ? Activator.CreateInstance(declared, true) : null;
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case UnityEventBase e:
                    return e.CloneRepointed(o => map.TryGetValue(o, out Object mapped) ? mapped : o);
                case string _:
                    return value;
                case Array a:
                    Type elementType = a.GetType().GetElementType();
                    Array array = Array.CreateInstance(elementType, a.Length);
                    for (int i = 0; i < a.Length; i++)
                    {
                        array.SetValue(CopyValue(a.GetValue(i), elementType, map, depth), i);
                    }
                    return array;
                case IList list when value.GetType().IsGenericType:
                    Type itemType = value.GetType().GetGenericArguments()[0];
                    var copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list)
                    {
                        copy.Add(CopyValue(item, itemType, map, depth));
                    }
                    return copy;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || (type.IsValueType && type.Assembly == typeof(Object).Assembly))
            {
                return value;
            }
            if (depth >= 10 || !IsSerializableUserType(type))
            {
                return null;
            }
            object result = type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null
                ? RuntimeHelpers.GetUninitializedObject(type)
                : Activator.CreateInstance(type, true);
            CopyFields(value, result, map, depth + 1);
            return result;
        }
    }
}
