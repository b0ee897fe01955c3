// Stand-in for the Unity engine's events (UnityEngine.Events). Listeners added in code, and the
// persistent calls a scene's inspector would hold (a target object, a method by name, an optional
// fixed argument), which Instantiate points at the copy.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        internal List<object[]> persistent = new List<object[]>();
        internal List<Delegate> runtime = new List<Delegate>();

        /// <summary>A call as a scene holds it: the method of that name on the target, with the
        /// fixed arguments given, or else the event's own arguments, or none.</summary>
        public void AddPersistentListener(Object target, string methodName, params object[] args)
        {
            persistent.Add(new object[] { target, methodName, args });
        }

        protected void Call(params object[] args)
        {
            foreach (var p in persistent.ToArray())
            {
                var target = p[0];
                var given = (object[])p[2];
                var pass = given.Length > 0 ? given : args;
                var m = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(x => x.Name == (string)p[1]).OrderByDescending(x => x.GetParameters().Length)
                    .First(x => x.GetParameters().Length == 0 || (x.GetParameters().Length == pass.Length
                        && x.GetParameters().Select((q, i) => pass[i] == null || q.ParameterType.IsInstanceOfType(pass[i])).All(ok => ok)));
                try { m.Invoke(target, m.GetParameters().Length == 0 ? null : pass); }
                catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            }
            foreach (var d in runtime.ToArray())
            {
                try { d.DynamicInvoke(args); }
                catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            }
        }

        internal UnityEventBase CloneFor(Dictionary<object, object> map)
        {
            var copy = (UnityEventBase)MemberwiseClone();
            copy.persistent = persistent.Select(p => new object[] { map.ContainsKey(p[0]) ? map[p[0]] : p[0], p[1], p[2] }).ToList();
            copy.runtime = new List<Delegate>();
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void Invoke() { Call(); }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { runtime.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { runtime.Remove(call); }
        public void Invoke(T0 arg0) { Call(arg0); }
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1> : UnityEventBase
    {
        public void Invoke(T0 arg0, T1 arg1) { Call(arg0, arg1); }
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) { Call(arg0, arg1, arg2); }
    }
}

// The scripts only import these two namespaces; one empty type each makes them exist.
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour { }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour { }
}
