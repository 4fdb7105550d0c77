// Stand-in for the Unity engine (UnityEngine.MonoBehaviour): the base of the game's scripts, with
// their messages (called by the frame loop in UnityStandIn.Host), coroutines and Invoke by name.
using System;
using System.Collections;
using System.Reflection;
using UnityStandIn;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool onEnabled;
        [NonSerialized] internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Scheduler.Start(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            MethodInfo m = Messages.Find(GetType(), methodName, value == null ? 1 : 2);
            var routine = m == null ? null : Messages.Run(this, m, value) as IEnumerator;
            if (routine != null) return Scheduler.Start(this, routine, methodName);
            Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
            return null;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.done = true;
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine co in Host.coroutines)
                if (co.owner == this && co.methodName == methodName) co.done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in Host.coroutines)
                if (co.owner == this) co.done = true;
        }

        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1f); }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Host.invokes.Add(new Scheduler.Invocation { owner = this, methodName = methodName, due = Host.time + time, rate = repeatRate });
        }

        public void CancelInvoke() { Host.invokes.RemoveAll(i => i.owner == this); }

        public void CancelInvoke(string methodName) { Host.invokes.RemoveAll(i => i.owner == this && i.methodName == methodName); }

        public bool IsInvoking(string methodName) { return Host.invokes.Exists(i => i.owner == this && i.methodName == methodName); }

        // Awake the first time the object is active; OnEnable/OnDisable whenever "active and enabled"
        // changes; coroutines end when the object goes inactive.
        internal void Sync(bool active)
        {
            if (destroyed) return;
            if (active && !awoken)
            {
                awoken = true;
                Messages.Send(this, "Awake");
                active = gameObjectField.activeInHierarchy;
            }
            bool want = active && enabled && !destroyed;
            if (want && !onEnabled)
            {
                onEnabled = true;
                Messages.Send(this, "OnEnable");
            }
            else if (!want && onEnabled)
            {
                onEnabled = false;
                Messages.Send(this, "OnDisable");
            }
            if (!active) StopAllCoroutines();
        }
    }
}
