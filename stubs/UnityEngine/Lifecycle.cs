// Stand-in for the Unity engine's object lifecycle: scene objects, Awake/OnEnable/OnDisable/OnDestroy, deferred Destroy, messages found by name (plain engine stand-in, not Unity's code).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        static readonly List<GameObject> Objects = new List<GameObject>();
        static readonly List<(Object obj, float due)> Destroys = new List<(Object, float)>();
        static readonly Dictionary<(Type, string, bool), MethodInfo> Messages = new Dictionary<(Type, string, bool), MethodInfo>();

        // Components of type T on active scene objects, in creation order.
        internal static IEnumerable<T> ActiveComponents<T>()
            => ActiveObjects().SelectMany(go => go._components.ToArray()).Where(c => !c._destroyed).OfType<T>();

        internal static IEnumerable<GameObject> ActiveObjects() => Objects.ToArray().Where(Live);

        // Calls the named message on every enabled MonoBehaviour of the target's object that defines it.
        internal static void SendMessageTo(Component target, string methodName, object arg = null)
        {
            if (!target || !Live(target.gameObject))
            {
                return;
            }
            foreach (Component c in target.gameObject._components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.enabled && !mb._destroyed && mb._awoken && mb.gameObject.activeInHierarchy)
                {
                    Call(mb, methodName, arg);
                }
            }
        }

        static bool Live(GameObject go) => !go._destroyed && go.activeInHierarchy && go.IsInScene;

        internal static void Register(GameObject go)
        {
            if (!go._isAsset)
            {
                Objects.Add(go);
            }
        }

        internal static void Instantiated(GameObject root) => WakeTree(root);

        internal static void ComponentAdded(Component c) => WakeSelf(c.gameObject);

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now && !wasActive)
            {
                WakeTree(go);
            }
            else if (!now && wasActive && go.IsInScene)
            {
                DisableTree(go);
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b is MonoBehaviour mb && mb._awoken && !mb._destroyed && Live(mb.gameObject) && mb.enabled != mb._enableSent)
            {
                mb._enableSent = mb.enabled;
                Call(mb, mb.enabled ? "OnEnable" : "OnDisable");
            }
        }

        // Awake the first time the object is active in a running scene, then OnEnable (held back while a scene builds).
        static void WakeSelf(GameObject go)
        {
            if (_building > 0 || !Live(go))
            {
                return;
            }
            foreach (Component c in go._components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb._destroyed)
                {
                    if (!mb._awoken)
                    {
                        mb._awoken = true;
                        Call(mb, "Awake");
                    }
                    if (mb.enabled && !mb._enableSent && !mb._destroyed && go.activeInHierarchy)
                    {
                        mb._enableSent = true;
                        Call(mb, "OnEnable");
                    }
                }
            }
        }

        static void WakeTree(GameObject go)
        {
            WakeSelf(go);
            foreach (Transform child in go.transform._children.ToArray())
            {
                if (child.gameObject.activeInHierarchy)
                {
                    WakeTree(child.gameObject);
                }
            }
        }

        static void DisableTree(GameObject go) => ForTree(go, mb => mb._enableSent, mb =>
        {
            mb._enableSent = false;
            Call(mb, "OnDisable");
        });

        static void ForTree(GameObject go, Func<MonoBehaviour, bool> which, Action<MonoBehaviour> action)
        {
            foreach (MonoBehaviour mb in go._components.OfType<MonoBehaviour>().ToArray())
            {
                if (!mb._destroyed && which(mb))
                {
                    action(mb);
                }
            }
            foreach (Transform child in go.transform._children.ToArray())
            {
                ForTree(child.gameObject, which, action);
            }
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            if (obj is not null)
            {
                Destroys.Add((obj, Time.time + delay));
            }
        }

        static void RunDestroys()
        {
            for (int pass = 0; pass < 10 && Destroys.Any(d => d.due <= Time.time); pass++)
            {
                var due = Destroys.Where(d => d.due <= Time.time).ToList();
                Destroys.RemoveAll(d => d.due <= Time.time);
                due.ForEach(d => DestroyNow(d.obj));
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj is null || obj._destroyed)
            {
                return;
            }
            switch (obj)
            {
                case GameObject go:
                    DisableTree(go);
                    ForTree(go, mb => mb._awoken, mb => Call(mb, "OnDestroy"));
                    go.transform._parent?._children.Remove(go.transform);
                    go.transform._parent = null;
                    MarkDestroyed(go);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not allowed; destroy the GameObject instead.");
                    break;
                case Component c:
                    if (c is MonoBehaviour mb)
                    {
                        if (mb._enableSent)
                        {
                            mb._enableSent = false;
                            Call(mb, "OnDisable");
                        }
                        if (mb._awoken)
                        {
                            Call(mb, "OnDestroy");
                        }
                    }
                    c.gameObject?._components.Remove(c);
                    c._destroyed = true;
                    break;
                default:
                    obj._destroyed = true;
                    break;
            }
        }

        static void MarkDestroyed(GameObject go)
        {
            go._destroyed = true;
            Objects.Remove(go);
            go._components.ForEach(c => c._destroyed = true);
            go.transform._children.ForEach(child => MarkDestroyed(child.gameObject));
        }

        static void ForBehaviours(GameObject[] objects, Func<MonoBehaviour, bool> which, Action<MonoBehaviour> action)
        {
            foreach (GameObject go in objects.Where(Live))
            {
                foreach (MonoBehaviour mb in go._components.OfType<MonoBehaviour>().ToArray())
                {
                    if (mb._awoken && mb.enabled && !mb._destroyed && go.activeInHierarchy && which(mb))
                    {
                        action(mb);
                    }
                }
            }
        }

        static void Call(MonoBehaviour mb, string name, object arg = null)
        {
            MethodInfo m = FindMessage(mb.GetType(), name, arg != null);
            if (m != null)
            {
                Guard(() => m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { arg }, null));
            }
        }

        // Found by name at any access level, walking up the class chain; cached per type.
        internal static MethodInfo FindMessage(Type type, string name, bool withArg)
        {
            if (!Messages.TryGetValue((type, name, withArg), out MethodInfo found))
            {
                for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(x => x.Name == name && x.GetParameters().Length <= 1)
                        .OrderBy(x => x.GetParameters().Length == (withArg ? 1 : 0) ? 0 : 1)
                        .FirstOrDefault();
                }
                Messages[(type, name, withArg)] = found;
            }
            return found;
        }
    }
}
