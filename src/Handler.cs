/*
 * Schedules actions on coroutines keyed by the action delegate. An action can run after a
 * real-time or scaled delay, repeatedly, or once a condition holds. Scheduling with a delay or a
 * condition first cancels any pending run of the same delegate, so each delegate has at most one
 * entry in _routines, which CancelInvoke and IsInvoked look up. Each method returns the action so
 * the caller can keep it for cancelling.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Handler : MonoBehaviour 
{

        /// <summary>
        /// Counts real time since startup, so it keeps running while Time.timeScale is 0. The start
        /// time is taken when the instruction is constructed.
        /// </summary>
        private class WaitForSecondsUnscaled : CustomYieldInstruction
        {
                private float waitTime;
                private float startTime = Time.realtimeSinceStartup;
                public WaitForSecondsUnscaled(float time)
                {
                        waitTime = time;
                }
                
                public override bool keepWaiting
                {
                        get { return startTime + waitTime > Time.realtimeSinceStartup; }
                }
        }

        /// <summary>
        /// Uses unscaled time by default, so delayed actions still fire while the time scale is 0.
        /// </summary>
        public System.Action Invoke(System.Action action, float delay = 0.05f)
        {
                return Invoke(action, delay, true);
        }

        public System.Action InvokeScaled(System.Action action, float delay = 0.05f)
        {
                return Invoke(action, delay, false);
        }

        private System.Action Invoke(System.Action action, float delay, bool unscaled)
        {
                // A zero delay runs the action at once, without cancelling a pending run and
                // without showing in IsInvoked.
                if (delay == 0f)
                {
                        action();
                }
                else
                {
                        CancelInvoke(action);
                        IEnumerator routine = Execute(action, delay, unscaled);
                        _routines[action] = routine;
                        StartCoroutine(routine);
                }
                return action;
        }

        public System.Action InvokeRepeating(System.Action action, float delay, float rate, float range = 0f)
        {
                CancelInvoke(action);
                IEnumerator routine = ExecuteRepeating(action, delay, rate, range);
                _routines[action] = routine;
                StartCoroutine(routine);
                return action;
        }

        public System.Action RunWhen(System.Action action, System.Func<bool> condition, float interval = 0)
        {
                CancelInvoke(action);
                IEnumerator routine = ExecuteWhen(action, condition, interval);
                _routines[action] = routine;
                StartCoroutine(routine);
                return action;
        }

        public System.Action RunNextFrame(System.Action action)
        {
                // Each call builds a new condition, but the key is the action, so a second call
                // replaces the first pending run.
                return RunWhen(action, () => true, 0);
        }

        public System.Action RunWhenGameLoaded(System.Action action)
        {
                return RunWhen(action, () => LazyMonoBehaviour.isGameLoaded, 0);
        }

        public void CancelInvoke(System.Action action)
        {
                if (_routines.ContainsKey(action))
                {
                        StopCoroutine(_routines[action]);
                        _routines.Remove(action);
                }
        }

        public bool IsInvoked(System.Action action)
        {
                return _routines.ContainsKey(action);
        }

        private IEnumerator ExecuteWhen(System.Action action, System.Func<bool> conditionMet, float interval)
        {
                // With no interval the loop yields null and rechecks every frame. Otherwise it
                // rechecks after each real-time wait.
                IEnumerator awaitInterval = interval > 0 ? new WaitForSecondsRealtime(interval) : null;

                while (!conditionMet())
                {
                        yield return awaitInterval;
                }
                IEnumerator current;
                _routines.TryGetValue(action, out current);
                action();
                // Removed after the action, so IsInvoked stays true while the action runs; an
                // entry the action made by rescheduling itself stays.
                IEnumerator after;
                if (_routines.TryGetValue(action, out after) && after == current)
                {
                        _routines.Remove(action);
                }
        }

        private IEnumerator Execute(System.Action action, float delay, bool unscaled)
        {
                if (unscaled)
                {
                        yield return new WaitForSecondsUnscaled(delay);
                }
                else
                {
                        yield return new WaitForSeconds(delay);
                }
                // Follows the same removal rule as ExecuteWhen.
                IEnumerator current;
                _routines.TryGetValue(action, out current);
                action();
                IEnumerator after;
                if (_routines.TryGetValue(action, out after) && after == current)
                {
                        _routines.Remove(action);
                }
        }

        private IEnumerator ExecuteRepeating(System.Action action, float firstDelay, float rate, float range = 0)
        {
                // The first delay and every gap after it use scaled time. The loop runs until
                // CancelInvoke stops it.
                yield return new WaitForSeconds(firstDelay);

                while (true)
                {
                        action();
                        // With a range, each gap is drawn between rate minus range and rate plus
                        // range. For example, rate 2 with range 0.5 gives gaps of 1.5 to 2.5
                        // seconds.
                        float rateInterval = range != 0f
                                        ? UnityEngine.Random.Range(rate - range, rate + range)
                                        : rate;

                        yield return new WaitForSeconds(rateInterval);
                }
        }

        /// <summary>
        /// One entry per scheduled delegate. An entry is removed on cancel or after a one-shot run.
        /// </summary>
        private Dictionary<System.Action, IEnumerator> _routines = new Dictionary<System.Action, IEnumerator>();
}
