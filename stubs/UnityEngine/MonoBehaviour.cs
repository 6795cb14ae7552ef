// Stand-in for UnityEngine.MonoBehaviour, Coroutine and the yield instructions (the Unity engine is
// not here). Coroutines are stepped by UnityStandIn.Engine each frame.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Coroutines and Invoke are handed to UnityStandIn.Engine, which steps them. Methods named by
    /// string are looked up on this type or a base type, taking the first match with at most one
    /// parameter.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (go == null || !go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return UnityStandIn.Engine.StartCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = FindMethod(methodName);
            var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            // An inactive object gives null here with no error logged, while the IEnumerator
            // overload and Unity both log one.
            if (go == null || !go.activeInHierarchy) return null;
            return UnityStandIn.Engine.StartCoroutine(this, routine, methodName);
        }

        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.stopped = true; }

        public void StopCoroutine(IEnumerator routine) { UnityStandIn.Engine.StopCoroutines(this, c => c.Holds(routine)); }

        public void StopCoroutine(string methodName) { UnityStandIn.Engine.StopCoroutines(this, c => c.methodName == methodName); }

        public void StopAllCoroutines() { UnityStandIn.Engine.StopCoroutines(this, c => true); }

        public void Invoke(string methodName, float time) { UnityStandIn.Engine.Invoke(this, FindMethod(methodName), time, -1f); }




        public static void print(object message) { Debug.Log(message); }

        MethodInfo FindMethod(string methodName)
        {
            for (Type t = GetType(); t != null; t = t.BaseType)
            {
                var m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length <= 1);
                if (m != null) return m;
            }
            throw new MissingMethodException(GetType().Name, methodName);
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly string methodName;
        internal readonly System.Collections.Generic.Stack<IEnumerator> stack = new System.Collections.Generic.Stack<IEnumerator>();
        internal object waiting;
        internal float waitUntil;
        internal int lastFrame;
        internal bool stopped, done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            this.methodName = methodName;
            stack.Push(routine);
        }

        internal bool Holds(IEnumerator routine) { return stack.Contains(routine); }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }
}
