/*
 * Idle state for an entity: entering it starts the looping idle animation, and it never asks to
 * leave on its own.
 */
using System;
using UnityEngine;
using PelroTo;

namespace PelnoTra
{
    public class Wait : EntityFState
    {
        protected const string AnimName_Idle = "idle";
        public Wait() : base(PelroTo.EntityState.Wait)
        {
            
        }

        protected override bool OnEnable()
        {
            // Skipped when idle is already playing, so re-entering does not restart it or its 0.2
            // blend.
            if(m_host.animation.GetCurrentPlayingAnimation() != AnimName_Idle)
                m_host.Play(AnimName_Idle, WrapMode.Loop, true, 0.2f, 1, 0);

            return true;
        }

        protected override void OnDisable()
        {
        }

        protected override bool OnInit(System.Object param)
        {
            return base.OnInit(param);
        }

        protected override void OnDestroy()
        {
        }

        protected override uint CheckTransImp(float _dt)
        {
            // Returning its own id means no transition is requested.
            return m_id;
        }
    }
} // namespace PelnoTra
