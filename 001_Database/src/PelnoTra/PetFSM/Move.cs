/*
 * Pet movement state that refreshes the run speed from the pet's move-speed battle property on
 * each sync and scales the move animation to match it.
 */
using PelroTo;
using UnityEngine;

namespace PelnoTra.PetFSM
{
    public class Move : PelnoTra.Move
    {
        private Pet m_host;
		private const float KMountAnimtionSpeed = 7.0f;
        protected override bool OnEnable()
        {
            m_host = this.character as Pet;
            return base.OnEnable();
        }
        protected override void OnSyncMoveSpeedAnim()
        {
            Character host = this.character;
            if (host != null)
            {
                //速度为动态根据角色当前属性变化
                if (m_host != null && host.props != null)
                {
                    m_runSpeed = host.props.GetBattleProp(AllBattleProp.PriProp_MoveSpeed);
                }
                // Playback speed is the run speed divided by 7, times the character's
                // move-animation scale. A run speed of 14 with a scale of 1 plays the animation at
                // double rate.
                float speed = m_runSpeed / KMountAnimtionSpeed;
                
                if (m_host.animation != null)
                {
                    m_host.animation.SetCurrentSpeed(speed * character.GetCurrentMoveAnimSpeedScale());
                }
            }
        }
    }
}
