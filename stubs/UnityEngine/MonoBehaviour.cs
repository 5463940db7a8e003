// Stand-in for UnityEngine.MonoBehaviour: a script component whose engine messages (Awake, OnEnable,
// Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy...) the frame loop calls by name,
// with coroutines and Invoke/InvokeRepeating.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_OnEnableCalled;
        internal bool m_Started;
        internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();
        internal readonly List<InvokeEntry> m_Invokes = new List<InvokeEntry>();

        internal sealed class InvokeEntry
        {
            internal string method;
            internal float time;
            internal float repeatRate;
        }

        public bool useGUILayout { get; set; } = true;

        public static void print(object message) => Debug.Log(message);

        #region Life cycle

        // Brings the messages in line with the object's state: Awake on first activation, then OnEnable/OnDisable.
        internal void RefreshState()
        {
            GameObject go = m_GameObject;
            if (m_Destroyed || go == null || go.m_IsTemplate || go.m_Destroyed) return;
            bool active = go.activeInHierarchy;
            if (active && !m_Awoken)
            {
                m_Awoken = true;
                EngineLoop.Register(this);
                Messages.SendEvent(this, "Awake");
                if (m_Destroyed || m_GameObject == null) return;
                active = go.activeInHierarchy;
            }
            bool shouldBeEnabled = active && enabled && m_Awoken;
            if (shouldBeEnabled && !m_OnEnableCalled)
            {
                m_OnEnableCalled = true;
                Messages.SendEvent(this, "OnEnable");
            }
            else if (!shouldBeEnabled && m_OnEnableCalled)
            {
                m_OnEnableCalled = false;
                Messages.SendEvent(this, "OnDisable");
            }
            if (!active) StopAllCoroutines();
        }

        internal void Disable()
        {
            if (!m_OnEnableCalled) return;
            m_OnEnableCalled = false;
            Messages.SendEvent(this, "OnDisable");
        }

        internal void SendDestroy()
        {
            StopAllCoroutines();
            m_Invokes.Clear();
            if (m_Awoken) Messages.SendEvent(this, "OnDestroy");
            EngineLoop.Unregister(this);
        }

        internal override void DestroyNow()
        {
            if (m_Destroyed) return;
            Disable();
            SendDestroy();
            base.DestroyNow();
        }

        #endregion

        #region Coroutines

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (m_GameObject == null || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine(this, routine, null);
            m_Coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo method = Messages.Find(GetType(), methodName);
            if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            IEnumerator routine;
            try
            {
                routine = (IEnumerator)method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
            Coroutine coroutine = StartCoroutine(routine);
            if (coroutine != null) coroutine.m_MethodName = methodName;
            return coroutine;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in m_Coroutines.ToArray())
                if (c.m_Root == routine) c.Stop();
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && m_Coroutines.Contains(routine)) routine.Stop();
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in m_Coroutines.ToArray())
                if (c.m_MethodName == methodName) c.Stop();
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in m_Coroutines.ToArray()) c.Stop();
            m_Coroutines.Clear();
        }

        #endregion

        #region Invoke

        public void Invoke(string methodName, float time)
        {
            m_Invokes.Add(new InvokeEntry { method = methodName, time = Time.time + time, repeatRate = 0f });
        }

        /// <summary>
        /// Unity throws for a repeatRate that is not zero but is at most 0.00001. Here a negative
        /// rate is kept and runs only once, and a tiny positive rate repeats.
        /// </summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            m_Invokes.Add(new InvokeEntry { method = methodName, time = Time.time + time, repeatRate = repeatRate });
        }

        public void CancelInvoke() => m_Invokes.Clear();

        public void CancelInvoke(string methodName) => m_Invokes.RemoveAll(e => e.method == methodName);

        public bool IsInvoking() => m_Invokes.Count > 0;

        public bool IsInvoking(string methodName) => m_Invokes.Exists(e => e.method == methodName);

        // Runs the invokes that are due (called by the frame loop).
        internal void RunInvokes()
        {
            foreach (InvokeEntry entry in m_Invokes.ToArray())
            {
                if (m_Destroyed) return;
                if (entry.time > Time.time || !m_Invokes.Contains(entry)) continue;
                if (entry.repeatRate > 0f) entry.time += entry.repeatRate;
                else m_Invokes.Remove(entry);
                MethodInfo method = Messages.Find(GetType(), entry.method, 0);
                if (method == null)
                {
                    Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + entry.method + " couldn't be called.");
                    continue;
                }
                Messages.Call(this, method, null);
            }
        }

        #endregion
    }
}
