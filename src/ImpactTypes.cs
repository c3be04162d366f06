/*
 * Defines changes applied to a Settings object. Each impact holds a delta; Begin takes the target
 * from its parameters, and Apply passes the delta to the target's AdditionByPercent. The base
 * Begin applies once and ends immediately, which PermanentChanger keeps. PeriodicChanger repeats
 * the apply on a coroutine, and TimerChanger applies once and later hands Replace a snapshot taken
 * when the target was set.
 */
using UnityEngine;
using System;
using System.Collections;

namespace CyreLor
{
    public abstract class Impact : IImpact
    {
        protected Settings delta;
        private Settings target;

        public virtual void Replace(Settings value)
        {
            target.Replace(value);
        }

        public virtual void Apply()
        {
            target.AdditionByPercent(delta);
        }

        protected virtual void SetTarget(Settings target)
        {
            this.target = target;
        }

        public virtual void Begin(params object[] parameters)
        {
            SetTarget(parameters.Get<Settings>(0));
            Apply();
            End();
        }

        public virtual void End()
        {

        }
    }
    public class PeriodicChanger : Impact
    {
        private float timer = 1f;
        private int count = 3;

        public PeriodicChanger(Settings delta, float timer, int count)
        {
            this.delta = delta;
            this.timer = timer;
            this.count = count;
            Debug.Log("Created impact: [" + this.ToString() + "]");
        }

        public override string ToString()
        {
            return "{Periodic changer; delta::" + delta.ToString() + "; timer::" + timer + "; count::" + count +"}";
        }

        /// <summary>
        /// Unlike the base Begin, nothing is applied here directly; the coroutine runs on the
        /// MonoBehaviour taken from the parameters, so it stops if that behaviour's object is
        /// destroyed or deactivated.
        /// </summary>
        public override void Begin(params object[] parameters)
        {
            SetTarget(parameters.Get<Settings>(0));
            parameters.Get<MonoBehaviour>(0).StartCoroutine(Tick());
        }

        private IEnumerator Tick()
        {
            // A count of -1 repeats forever. Otherwise count is lowered before each apply, so
            // count 3 applies three times (3→2, 2→1, 1→0), waiting timer seconds after each, then
            // End runs. Zero or other negatives end at once without applying.
            while (count > 0 || count == -1)
            {
                if (count > 0)
                    count--;
                Apply();
                yield return new WaitForSeconds(timer);
            }
            End();
        }
    }

    public class TimerChanger : Impact
    {
        private Settings baseSettings;

        private float timer = 1f;

        public TimerChanger(Settings delta, float timer)
        {
            this.delta = delta;
            this.timer = timer;
            Debug.Log("Created impact: [" + this.ToString() + "]");
        }

        public override string ToString()
        {
            return "{Timer changer; delta::" + delta.ToString() + "; timer::" + timer + "}";
        }

        protected override void SetTarget(Settings target)
        {
            base.SetTarget(target);
            // The snapshot is cloned before Apply runs, so Revert hands Replace the values from
            // before the delta was added.
            baseSettings = target.Clone();
        }

        public override void Begin(params object[] parameters)
        {
            SetTarget(parameters.Get<Settings>(0));
            parameters.Get<MonoBehaviour>(0).StartCoroutine(Tick());
        }

        private IEnumerator Tick()
        {
            Apply();
            yield return new WaitForSeconds(timer);
            Revert();
        }

        private void Revert()
        {
            Replace(baseSettings);
        }
    }

    public class PermanentChanger : Impact
    {
        public PermanentChanger(Settings delta)
        {
            this.delta = delta;
            Debug.Log("Created impact: [" + this.ToString() + "]");
        }

        public override string ToString()
        {
            return "{Permanent changer; delta::" + delta.ToString() + "}";
        }
    }
}
