/*
 * Generic singleton base for scene managers: Awake stores this object's T component in a static
 * field, and Instance reads that field through Static.GetInstanceProperty.
 */
using System.Diagnostics;
using UnityEngine;

namespace Grad.Util.Helpers
{
    /// <summary>
    /// Base for the managers scripts.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    [DebuggerStepThrough]
    public abstract class ManagerBase<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;
        public static T Instance => Static.GetInstanceProperty(ref _instance);

        protected virtual void Awake()
        {
            // Each Awake overwrites the shared static, so the most recently awakened manager of
            // type T becomes Instance.
            _instance = transform.GetComponent<T>();
        }
    }
}
