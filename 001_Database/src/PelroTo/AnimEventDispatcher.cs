/*
 * Unity animation events call these methods by name on the model's object, and each one only
 * enqueues a call. HandleEventQueue later replays the queue in arrival order against whatever
 * target is set at that moment. Arguments are captured when the event fires, so each delivery
 * carries the values the animation gave at that time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PelroTo
{
    /// <summary>
    /// 动画事件分发：sits on a model; the events its animations raise are queued and delivered to
    /// the target when HandleEventQueue runs, so they reach whoever is the target at that time.
    /// </summary>
    public class AnimEventDispatcher : MonoBehaviour
    {
        public IAnimEventInterface target;

        /// <summary>
        /// Holds pending events between HandleEventQueue runs; nothing is delivered until it is
        /// called.
        /// </summary>
        private Queue<Action<IAnimEventInterface>> m_events = new Queue<Action<IAnimEventInterface>>();

        public void HandleEventQueue()
        {
            // Drains the whole queue. With no target, each event is still dequeued and so is
            // dropped rather than kept for a later target.
            while (m_events.Count > 0) {
                Action<IAnimEventInterface> e = m_events.Dequeue();
                if (target != null)
                    e(target);
            }
        }

        #region animation events
        /// <summary>
        /// These method names must not change, since animation events refer to them by name.
        /// </summary>
        public void OnAnimEvent_ActionBegin() { m_events.Enqueue(t => t.OnAnimEvent_ActionBegin()); }
        public void OnAnimEvent_ActionEnd() { m_events.Enqueue(t => t.OnAnimEvent_ActionEnd()); }
        public void OnAnimEvent_CameraShake() { m_events.Enqueue(t => t.OnAnimEvent_CameraShake()); }
        public void OnAnimEvent_Hit(int index) { m_events.Enqueue(t => t.OnAnimEvent_Hit(index)); }
        public void OnAnimEvent_Missile(int index) { m_events.Enqueue(t => t.OnAnimEvent_Missile(index)); }
        public void OnAnimEvent_BladeBegin() { m_events.Enqueue(t => t.OnAnimEvent_BladeBegin()); }
        public void OnAnimEvent_BladeEnd() { m_events.Enqueue(t => t.OnAnimEvent_BladeEnd()); }
        public void OnAnimEvent_PlaySFX(string name) { m_events.Enqueue(t => t.OnAnimEvent_PlaySFX(name)); }
        public void OnAnimEvent_FootStep() { m_events.Enqueue(t => t.OnAnimEvent_FootStep()); }
        public void OnAnimEvent_SetComboState() { m_events.Enqueue(t => t.OnAnimEvent_SetComboState()); }
        public void OnAnimEvent_MoveBegin() { m_events.Enqueue(t => t.OnAnimEvent_MoveBegin()); }
        public void OnAnimEvent_MoveEnd() { m_events.Enqueue(t => t.OnAnimEvent_MoveEnd()); }
        public void OnAnimEvent_Command(string cmd) { m_events.Enqueue(t => t.OnAnimEvent_Command(cmd)); }

        /// <summary>
        /// An event's string holds the effect and its slot as "name,slot".
        /// </summary>
        public void OnAnimEvent_PlayVFX(string param)
        {
            string name = param;
            string slot = string.Empty;
            // Splits at the first comma only: "fx,hand" gives fx and hand, and "fx,a,b" gives fx
            // and "a,b". With no comma, or a null string, the whole string is the name and the
            // slot stays empty.
            int comma = param == null ? -1 : param.IndexOf(',');
            if (comma >= 0) {
                name = param.Substring(0, comma);
                slot = param.Substring(comma + 1);
            }
            m_events.Enqueue(t => t.OnAnimEvent_PlayVFX(name, slot));
        }
        #endregion
    }
}
