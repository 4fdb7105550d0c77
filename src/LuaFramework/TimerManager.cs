/*
 * Runs one-shot delayed callbacks on Unity's frame loop. Add stores each callback with its due
 * time, and Update, while the running flag is set, fires and discards every timer whose due time
 * has passed. StopAllTimer, which Reset also uses, drops all pending timers and stops the
 * checking.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LuaFramework
{
    public class TimerManager :Base
    {
        public delegate void TaskFunc(object p);
        private class CombatTimerData
        {
            public object p = null;
            public TimerManager.TaskFunc f = null;
            public float delay;
            public float rt;
        }


        private bool runTime = false;

        List<CombatTimerData> timers = new List<CombatTimerData>();

        /// <summary>
        /// Expired timers are copied to a separate list and removed before any is invoked, so a
        /// callback that calls Add does not change the list being enumerated. The test is strict: a
        /// timer added at time 10 with delay 2.5 has rt 12.5 and fires on the first frame whose
        /// time exceeds 12.5.
        /// </summary>
        private void Update()
        {
            if(runTime==false)
            {
                return;
            }
            if (timers.Count > 0)
            {
                List<CombatTimerData> del = new List<CombatTimerData>();
                float tm = UnityEngine.Time.time;
                foreach (CombatTimerData t in timers)
                {
                    if (tm > t.rt)
                    {
                    
                        del.Add(t);
                    }
                }
                timers.RemoveAll(t =>
                {
                    if (tm > t.rt)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                });

                foreach (CombatTimerData dt in del)
                {
                    dt.f(dt.p);
                }

            }
        }
        /// <summary>
        /// Adding a timer also turns checking on, so StartAllTimer is not needed first. The return
        /// value is always 0, so no per-timer handle is given out.
        /// </summary>
        public int Add(float delay, TaskFunc tf, object p = null)
        {
            if (runTime == false)
            {
                runTime = true;
            }

            CombatTimerData data = new CombatTimerData();
            data.delay = delay;
            data.p = p;
            data.f = tf;
            data.rt = UnityEngine.Time.time + delay;
            timers.Add(data);
            return 0;
        }

        public void StartAllTimer()
        {
            runTime = true;
        }
        public void StopAllTimer()
        {
            timers.Clear();
            runTime = false;
        }
      

        public override void Reset()
        {
            StopAllTimer();
        }
    }
}
