/*
 * Trigger that fires repeatedly while a collider stays inside it, spaced by m_intervalTime. It is
 * capped by m_totalTriggerCount only when that value is above zero.
 */
using UnityEngine;
namespace MapElement
{
    public class ContinuousTrigger : Trigger
    {
        public float m_intervalTime = 1f;
        private int m_currentContinuousTriggerCount = 0;
        private float m_curIntervalTime = 0f;
        public override void DoTriggerOut()
        {
            // The fired count is copied to the base counter minus one, and the countdown is zeroed
            // so that re-entry fires immediately.
            m_currentTriggerCount = m_currentContinuousTriggerCount;
            m_curIntervalTime = 0;
            --m_currentTriggerCount;
            base.DoTriggerOut();
        }
        void OnTriggerStay(Collider collider)
        {
            if (m_totalTriggerCount > 0 && m_currentContinuousTriggerCount >= m_totalTriggerCount)
            {//最大触发次数
                return;
            }
            // The first stay fires at once. For example, with an interval of 1 and 0.02 per call,
            // it fires again about 51 calls later.
            if(m_curIntervalTime <= 0)
            {
                m_curIntervalTime = m_intervalTime;
                DoTriggerIn();
                ++m_currentContinuousTriggerCount;
            }
            else
            {
                m_curIntervalTime -= Time.deltaTime;
            }
        }
    }
}
