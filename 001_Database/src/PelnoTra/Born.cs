/*
 * Plays the monster's born clip once when the state is entered, and reports that clip's length as
 * the time this transition state waits before Idle.
 */
using UnityEngine;
using PelroTo;

namespace PelnoTra
{
    /// <summary>
    /// 出生状态：a monster plays its born animation once, then idles.
    /// </summary>
    public class Born : TransitionState
    {
        public Born()
            : base(EntityState.Born, EntityState.Idle)
        {
        }

        private string bornAnim
        {
            get
            {
                Monster monster = m_host as Monster;
                // Hosts that are not monsters, and monsters without a born clip, get an empty name
                // here.
                return monster == null ? string.Empty : monster.m_bornAnim;
            }
        }

        protected override float GetTransitionTime()
        {
            // With no clip or no skin the wait is 0; otherwise it is the clip's length, for
            // example 1.5 for a 1.5 s clip.
            if (string.IsNullOrEmpty(bornAnim) || m_host.skin == null)
                return 0f;
            return m_host.skin.GetClipLength(bornAnim);
        }

        protected override bool OnEnable()
        {
            if (!string.IsNullOrEmpty(bornAnim))
                m_host.Play(bornAnim, WrapMode.Once);
            return true;
        }
    }
}
