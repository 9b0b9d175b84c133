// Stand-in for the Unity engine (UnityEngine): MonoBehaviour (coroutines, Invoke/InvokeRepeating/CancelInvoke)
// and the yield instructions. Host resumes coroutines and runs Invokes as it steps frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Begin(routine, null);
        public Coroutine StartCoroutine(string methodName, object value = null) => Begin(Host.Call(this, methodName, value) as IEnumerator, methodName);
        Coroutine Begin(IEnumerator routine, string method)
        {
            // A null routine makes this stub return null without starting anything, whereas
            // Unity's StartCoroutine(IEnumerator) throws a NullReferenceException for it.
            if (routine == null) return null;
            if (!go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = this, root = routine, method = method };
            c.stack.Push(routine);
            Host.coroutines.Add(c);
            c.Run();
            return c;
        }
        IEnumerable<Coroutine> Mine() => Host.coroutines.Where(c => c.owner == (object)this && !c.done);
        public void StopCoroutine(IEnumerator routine) { foreach (var c in Mine()) if (c.root == routine) c.done = true; }
        public void StopCoroutine(string methodName) { foreach (var c in Mine()) if (c.method == methodName) c.done = true; }
        public void StopCoroutine(Coroutine routine) { if (routine != null && routine.owner == (object)this) routine.done = true; }
        public void StopAllCoroutines() { foreach (var c in Mine()) c.done = true; }

        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0);
        /// <summary>
        /// The rate goes in unchecked here, whereas Unity's InvokeRepeating throws for a repeat
        /// rate that is not zero but at most 0.00001; zero, which Invoke passes, is allowed in
        /// both.
        /// </summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Host.invokes.Add(new Host.Inv { mb = this, name = methodName, at = Time.time + time, rate = repeatRate });
        public void CancelInvoke() => Host.invokes.RemoveAll(i => i.mb == (object)this);
        public void CancelInvoke(string methodName) => Host.invokes.RemoveAll(i => i.mb == (object)this && i.name == methodName);
        public bool IsInvoking() => Host.invokes.Any(i => i.mb == (object)this);
        public bool IsInvoking(string methodName) => Host.invokes.Any(i => i.mb == (object)this && i.name == methodName);
    }

    public class YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string method;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int frame;
        internal float until;
        internal bool done;

        internal void Run()
        {
            while (!done)
            {
                var top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); done = true; break; }
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) done = true;
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator e2 && !(y is CustomYieldInstruction)) { stack.Push(e2); continue; }
                wait = y;
                frame = Time.frameCount;
                if (y is WaitForSeconds w) until = Time.time + w.seconds;
                break;
            }
        }

        // phase: 0 = after FixedUpdate, 1 = after Update
        internal bool Ready(int phase)
        {
            switch (wait)
            {
                case WaitForFixedUpdate _: return phase == 0 && Time.frameCount > frame;
                default:
                    if (phase != 1 || Time.frameCount <= frame) return false;
                    switch (wait)
                    {
                        case WaitForSeconds _: return Time.time >= until;
                        case Coroutine c: return c.done;
                        case AsyncOperation a: return a.isDone;
                        case CustomYieldInstruction c: return !c.keepWaiting;
                        default: return true;
                    }
            }
        }
    }
}
