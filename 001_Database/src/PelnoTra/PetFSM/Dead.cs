/*
 * Death state for a pet, built on the shared Dead state. Fight pets play the death effect and
 * sound from the pet config on entry. They then stay in this state while a one-second countdown
 * runs in CheckTransImp, after which PostDelete is called. Other pets leave transitions to the
 * base state and slowly sink their body downward in OnUpdate.
 */
using System.Collections.Generic;
using Database;
using PelroTo;
using UnityEngine;

namespace PelnoTra.PetFSM
{
    /// <summary>
    /// 宠物死亡状态
    /// </summary>
    public class Dead : PelnoTra.Dead
    {
        /// <summary>
        /// 持有宠物
        /// </summary>
        private Pet m_hostPet;

        /// <summary>
        /// 动画名
        /// </summary>
        private const string AnimationName = "dead";

        /// <summary>
        /// 下沉速度
        /// </summary>
        private const float ms_dropDownSpeed = 0.5f;

        /// <summary>
        /// 这次状态开始了多长时间
        /// </summary>
        private float m_elapsedTime = 0;

        /// <summary>
        /// 当宠物变为沉睡状态 1秒后会继续删除，此值为倒计时
        /// </summary>
        private const float m_sleepTimeVFXTime = 1.0f;

        /// <summary>
        /// 当宠物变为沉睡状态 1秒后会继续删除，此值为倒计时
        /// </summary>
        private float m_sleepTimeVFXTimeMark = 0;

        /// <summary>
        /// 以下全是IState接口的虚方法
        /// </summary>
        protected override bool OnEnter()
        {
            bool res = base.OnEnter();

            // The host is cached as a Pet; a host of another type leaves this null, and both
            // pet-specific paths are skipped.
            m_hostPet = m_host as Pet;
            // The countdown restarts on every entry.
            m_sleepTimeVFXTimeMark = m_sleepTimeVFXTime;

            if (m_hostPet != null && m_hostPet.petType == PetType.PT_FIGHT)
            {
                PlaySleepVfx();
            }

            return res;
        }

        protected override bool OnUpdate(float dt)
        {
            bool res = base.OnUpdate(dt);
            if (m_hostPet != null && m_hostPet.petType != PetType.PT_FIGHT)
            {
                PlayDyingEffect(dt);
            }
            return res;
        }
        protected override void OnDisable()
        {
            // Resets the sinking timer so the next death waits the full delay again.
            m_elapsedTime = 0;
            base.OnDisable();
        }

        protected override uint CheckTransImp(float _dt)
        {
            if (m_hostPet != null && m_hostPet.petType == PetType.PT_FIGHT)
            {
                // With a countdown of 1.0 and dt 0.5, the mark goes 1.0, 0.5, 0.0, and the third
                // check calls PostDelete. The mark no longer changes after that, so each later
                // check calls it again while the state stays active. Returning m_id keeps the
                // fight pet in this state.
                if (m_sleepTimeVFXTimeMark <= 0)
                {
                    // 1秒后删除
                    PostDelete();
                }
                else
                {
                    m_sleepTimeVFXTimeMark -= _dt;
                }
                
                return m_id;
            }
            else
            {
                return base.CheckTransImp(_dt);
            }
        }

        protected void PlaySleepVfx()
        {
            if (m_hostPet != null)
            {
                string skillVFXID = null;
                List<string> petSounds = new List<string>();
                List<uint> handles = new List<uint>();
                float vfxScale = 1.0f;
                float vfxSoundScale = 1.0f;

                // Missing config leaves the effect ID null and the sound list empty, and both are
                // still passed to the VFX helper.
                Cfgpet petData = Cfgpet.Get(m_hostPet.id);
                if (petData != null)
                {
                    skillVFXID = petData.PetDeathEffect;
                    petSounds.Add(petData.DeathSfxSlots);
                }
                PelroTo.VFX.VFXHelper.PlayEntitySlotsVFX(m_hostPet, skillVFXID, petSounds, ref handles, true, null, vfxScale, vfxSoundScale);

            }


        }

        private void PlayDyingEffect(float deltaTime)
        {
            if (m_hostPet != null && m_hostPet.transform != null)
            {
                m_elapsedTime += deltaTime;
                // Once the body has lain for ms_waitingTime, it drops at ms_dropDownSpeed units
                // per second; at dt 0.02 that is 0.01 units a frame.
                if (m_elapsedTime > PetFSM.Dead.ms_waitingTime)
                {
                    m_hostPet.transform.position += Vector3.down * deltaTime * PetFSM.Dead.ms_dropDownSpeed;
                }
            }
        }

        /// <summary>
        /// 死亡状态停留时间
        /// </summary>
        private static float ms_waitingTime = 1.0f;
    }
}
