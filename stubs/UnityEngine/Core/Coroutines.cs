// Stand-in for the Unity engine's coroutine scheduler: runs each coroutine to its first yield at once,
// then resumes it when what it yielded is over (next frame, scaled or real seconds, the next fixed
// step, a nested IEnumerator or another Coroutine ending).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Coroutines
    {
        internal static readonly List<Coroutine> all = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            all.Add(co);
            Step(co);
            return co;
        }

        internal static void Step(Coroutine co)
        {
            while (true)
            {
                if (co.done) return;
                if (!Object.IsAlive(co.owner) || !co.owner.gameObject.activeInHierarchy)
                {
                    StopTree(co);
                    return;
                }
                bool more;
                try { more = co.routine.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); more = false; }
                if (co.done) return;
                if (!more)
                {
                    co.done = true;
                    Coroutine waiter = co.waiter;
                    if (waiter != null && !waiter.done && waiter.waitingFor == co) Step(waiter);
                    return;
                }

                object y = co.routine.Current;
                co.waitingFor = y;
                co.yieldFrame = Time.frameCount;
                if (y is WaitForSeconds ws) co.resumeAt = Time.timeExact + ws.seconds;
                else if (y is WaitForSecondsRealtime wr) co.resumeAt = Time.realtimeExact + wr.seconds;
                else if (y is IEnumerator nested)
                {
                    Coroutine child = new Coroutine { owner = co.owner, routine = nested, waiter = co };
                    co.nested = child;
                    co.waitingFor = child;
                    all.Add(child);
                    Step(child);
                    return;
                }
                else if (y is Coroutine other)
                {
                    if (other.done) continue;
                    // If a second coroutine yields this same Coroutine, it replaces the first as
                    // waiter and the first one is never resumed; Unity instead reports that
                    // another coroutine is already waiting for this coroutine.
                    other.waiter = co;
                }
                return;
            }
        }

        internal static void StopTree(Coroutine co)
        {
            for (Coroutine c = co; c != null; c = c.nested) c.done = true;
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine co in all.ToArray())
                if (!co.done && co.owner == (object)owner && match(co)) StopTree(co);
        }

        // After each physics step: coroutines waiting for WaitForFixedUpdate.
        internal static void FixedPass()
        {
            foreach (Coroutine co in all.ToArray())
                if (!co.done && co.waitingFor is WaitForFixedUpdate) Step(co);
        }

        // After Update: coroutines that yielded null (or any other value) in an earlier frame, and
        // those whose seconds are over.
        internal static void UpdatePass()
        {
            foreach (Coroutine co in all.ToArray())
            {
                if (co.done || co.yieldFrame >= Time.frameCount) continue;
                object w = co.waitingFor;
                if (w is WaitForFixedUpdate || w is Coroutine) continue;
                if (w is WaitForSeconds && Time.timeExact < co.resumeAt - 1e-6) continue;
                if (w is WaitForSecondsRealtime && Time.realtimeExact < co.resumeAt - 1e-6) continue;
                Step(co);
            }
        }
    }
}
