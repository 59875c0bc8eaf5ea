// Stand-in for the Unity engine (UnityEngine.dll): Behaviour, MonoBehaviour, coroutines, yield instructions and Invoke. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                var mb = this as MonoBehaviour;
                if (mb != null && !destroyed) Engine.RefreshOne(mb);
            }
        }

        internal bool isActiveAndEnabled { get { return enabled && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        // awoken: Awake ran; running: OnEnable delivered and no OnDisable since; started: Start ran.
        [NonSerialized] internal bool awoken, running, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("StartCoroutine: routine is null");
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutine.Start(this, routine);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            var m = Engine.FindMethod(GetType(), methodName, 0);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            var routine = (IEnumerator)Engine.Call(this, m, null);
            return routine == null ? null : StartCoroutine(routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.owner == this) routine.Kill();
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var c in Coroutine.all.ToArray()) if (c.owner == this && c.routine == routine) c.Kill();
        }

        public void StopAllCoroutines() { Coroutine.StopAll(this); }

        public void Invoke(string methodName, float time) { Invocation.Add(this, methodName, time, -1f); }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Invocation.Add(this, methodName, time, Math.Max(repeatRate, 0.0001f));
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }

    // A running routine: a stack of enumerators (nested IEnumerator yields run inside it) and what it waits for.
    public sealed class Coroutine : YieldInstruction
    {
        internal static readonly List<Coroutine> all = new List<Coroutine>();
        static long tick;

        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        readonly List<Coroutine> waiters = new List<Coroutine>();
        internal bool done;
        object wait;
        int waitFrame;
        long waitTick;
        double resumeAt;

        Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            stack.Push(routine);
        }

        // Runs the routine up to its first yield; null when it ended without yielding.
        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine(owner, routine);
            all.Add(c);
            c.Advance();
            return c.done ? null : c;
        }

        void Advance()
        {
            while (!done)
            {
                var top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(); return; }
                if (done) return;
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Finish(); return; }
                    continue;
                }
                var y = top.Current;
                var nested = y as IEnumerator;
                if (nested != null && !(y is CustomYieldInstruction)) { stack.Push(nested); continue; }
                wait = y;
                waitFrame = Time.frameCount;
                waitTick = tick;
                if (y is WaitForSeconds) resumeAt = Time.timeD + ((WaitForSeconds)y).seconds;
                else if (y is WaitForSecondsRealtime) resumeAt = Time.unscaledD + ((WaitForSecondsRealtime)y).seconds;
                else if (y is Coroutine)
                {
                    var other = (Coroutine)y;
                    if (other.done) wait = null; else other.waiters.Add(this);
                }
                return;
            }
        }

        void Finish()
        {
            done = true;
            foreach (var w in waiters.ToArray()) if (!w.done && w.wait == this) w.Advance();
            waiters.Clear();
        }

        internal void Kill() { done = true; }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var c in all) if (c.owner == (object)owner) c.done = true;
        }

        bool Ready()
        {
            if (wait == null) return true;
            if (wait is WaitForSeconds) return Time.timeD >= resumeAt;
            if (wait is WaitForSecondsRealtime) return Time.unscaledD >= resumeAt;
            if (wait is Coroutine) return ((Coroutine)wait).done;
            if (wait is WaitForEndOfFrame) return false;
            var custom = wait as CustomYieldInstruction;
            if (custom != null)
            {
                try { return !custom.keepWaiting; }
                catch (Exception e) { Debug.LogException(e); done = true; return false; }
            }
            return true;
        }

        // Frame step 7: resumes routines whose wait is over (never in the frame they yielded).
        internal static void Tick()
        {
            tick++;
            foreach (var c in all.ToArray())
                if (!c.done && c.waitFrame < Time.frameCount && c.Ready()) c.Advance();
            all.RemoveAll(c => c.done);
        }

        // Frame step 9: resumes routines that yielded WaitForEndOfFrame before this point of the frame.
        internal static void EndOfFrame()
        {
            long now = ++tick;
            foreach (var c in all.ToArray())
                if (!c.done && c.wait is WaitForEndOfFrame && c.waitTick < now) c.Advance();
            all.RemoveAll(c => c.done);
        }

        internal static void ResetAll() { foreach (var c in all) c.done = true; all.Clear(); tick = 0; }
    }

    // Invoke / InvokeRepeating: a method called by name after a delay in scaled time.
    sealed class Invocation
    {
        static readonly List<Invocation> all = new List<Invocation>();
        MonoBehaviour owner;
        MethodInfo method;
        double at;
        float rate;
        int frame;
        bool cancelled;

        internal static void Add(MonoBehaviour owner, string methodName, float time, float rate)
        {
            var m = Engine.FindMethod(owner.GetType(), methodName, 0);
            if (m == null)
            {
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + methodName + " couldn't be called.");
                return;
            }
            all.Add(new Invocation { owner = owner, method = m, at = Time.timeD + time, rate = rate, frame = Time.frameCount });
        }

        internal static void CancelAll(MonoBehaviour owner)
        {
            foreach (var i in all) if (i.owner == (object)owner) i.cancelled = true;
        }

        internal static void Tick()
        {
            foreach (var i in all.ToArray())
            {
                if (i.cancelled || i.frame >= Time.frameCount || Time.timeD < i.at) continue;
                if (i.owner.destroyed) { i.cancelled = true; continue; }
                if (i.rate < 0) i.cancelled = true; else i.at += i.rate;
                Engine.Call(i.owner, i.method, null);
            }
            all.RemoveAll(i => i.cancelled);
        }

        internal static void ResetAll() { all.Clear(); }
    }
}
