// Stand-in for UnityEngine.Events: UnityAction, UnityEvent with persistent (inspector-wired) and runtime listeners (plain engine stand-in, not Unity's code).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        readonly List<(Object target, string method, Object argument)> _persistent = new List<(Object, string, Object)>();

        // Host-only: what wiring a method to the event in the inspector would do, with the object
        // argument the inspector may give it.
        public void AddPersistentListener(Object target, string methodName, Object argument = null) =>
            _persistent.Add((target, methodName, argument));

        public abstract void RemoveAllListeners();

        // A fresh event of the same type: persistent calls kept (targets re-pointed), runtime listeners dropped.
        internal UnityEventBase CloneRepointed(Func<Object, Object> repoint)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            copy._persistent.AddRange(_persistent.Select(p => (repoint(p.target), p.method, p.argument == null ? null : repoint(p.argument))));
            return copy;
        }

        // Persistent calls run first, by name on their target: with the event's argument, or without one.
        protected void InvokePersistent(object[] args)
        {
            foreach (var (target, method, argument) in _persistent.ToArray())
            {
                if (!target)
                {
                    continue;
                }
                object[] callArgs = argument != null ? new object[] { argument } : args;
                MethodInfo m = EngineHost.FindMessage(target.GetType(), method, callArgs.Length == 1);
                if (m == null)
                {
                    throw new MissingMethodException(target.GetType().Name, method);
                }
                m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : callArgs, null);
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => _listeners.Add(call);

        public void RemoveListener(UnityAction call) => _listeners.Remove(call);

        public override void RemoveAllListeners() => _listeners.Clear();

        public void Invoke()
        {
            InvokePersistent(Array.Empty<object>());
            foreach (UnityAction listener in _listeners.ToArray())
            {
                listener();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => _listeners.Add(call);

        public void RemoveListener(UnityAction<T0> call) => _listeners.Remove(call);

        public override void RemoveAllListeners() => _listeners.Clear();

        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
            foreach (UnityAction<T0> listener in _listeners.ToArray())
            {
                listener(arg0);
            }
        }
    }
}
