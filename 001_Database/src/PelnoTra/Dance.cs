/*
 * Plays a dance animation as an entity state and returns the host to Idle when a non-looping dance
 * ends. The animation name, duration and loop flag are read from the state's command on entry and
 * on each refresh.
 */
using UnityEngine;
using Network.Messages;

namespace PelnoTra
{
    
	public class Dance : PelroTo.EntityFState
	{
		private float mTransitionTime;
		private float mDeltaTime;
		private float mStartTime;
		private float mDanceTime;
		private bool  mIsLoop;
        private Player mCharacter;
		private string mAnimationName = "";

		public Dance() : base(PelroTo.EntityState.Dance) {}

        protected override bool OnEnable()
        {
            if (m_host != null)
            {
                mCharacter = m_host as Player;
                if (null != mCharacter.skin)
                {
                    mCharacter.skin.ResetHudSlot(PelroTo.SkinComponentsType.Body, PelroTo.SlotTool.Slot.Normal);
                }
            }
            return true;
        }
        protected override bool OnEnter()
		{
			if (base.OnEnter())
			{
				PlayDance();
				return true;
			}
			return false;
		}

		/// <summary>
		/// Looping dances never leave this state on their own. Non-looping dances add up frame time
		/// and switch the player FSM to Idle once the elapsed time reaches mDanceTime.
		/// </summary>
		protected override bool OnUpdate(float _dt)
		{
			if (!mIsLoop)
			{
				mDeltaTime += _dt;
				if (mDeltaTime >= mDanceTime)
				{
					mCharacter.fsm.TransTo((uint)PelroTo.EntityState.Idle, null);
				}
			}
			
			return true;
		}

        /// <summary>
        /// A refresh reads the command again and restarts the dance with zero elapsed time.
        /// </summary>
        internal protected override void OnRefresh ( PelroTo.CtrCmd param )
        {
 	        base.OnRefresh(param);
	        PlayDance();
        }

        protected override void OnDisable()
        {
            mCharacter.skin.ResetHudSlot(PelroTo.SkinComponentsType.Body, PelroTo.SlotTool.Slot.Custom1);
            base.OnDisable();
        }

        void PlayDance()
        {
            PelroTo.DataReader reader = m_cmd.CreateReader();

            mAnimationName = reader.Read<string>();
            mDanceTime = reader.Read<float>();
            mIsLoop = reader.Read<bool>();
            mTransitionTime = m_host.skin.GetClipLength(mAnimationName, PelroTo.SkinComponentsType.Count);
            // The duration read from the command is replaced by the clip length minus 0.1 s. For
            // example, a 2.0 s clip ends after 1.9 s.
            mDanceTime = mTransitionTime - 0.1f;
            m_host.Play(mAnimationName, mIsLoop ? WrapMode.Loop : WrapMode.Clamp, true, 0.2f, 1.0f, 0);
            mStartTime = Time.realtimeSinceStartup;
            mDeltaTime = 0.0f;
        }
	}
}
