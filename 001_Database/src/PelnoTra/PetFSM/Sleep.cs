/*
 * Sleep state for fight pets. Entering resets the countdown, emits the enter-sleep signal, plays
 * the death effect and sound from the pet config and removes the HUD. CheckTransImp then counts
 * 1.2 seconds down, hides the pet and posts a delete message for it. SetOutCondition makes the
 * next check ask for the PSBT_Normal state. OnDisable shows the pet again with its appear effect,
 * raises its life index and emits the exit-sleep signal.
 */
using System.Collections.Generic;
using PelroTo;
using UnityEngine;
using Common;
using Database;
using PelroTo.VFX;

namespace PelnoTra.PetFSM
{
    public class Sleep : EntityFState
    {
        /// <summary>
        /// 当宠物转变为沉睡状态，播放沉睡特效的时间
        /// </summary>
        private const float m_sleepTimeVFXTime = 1.2f;
        /// <summary>
        /// 当宠物转变为沉睡状态，播放沉睡特效的时间倒计时标记
        /// </summary>
        private float m_sleepTimeVFXTimeMark;

        private Pet m_hostPet;
        
        //退出睡眠状态的条件
        private bool outToSleepState;

        //避免重进，重复删除
        private bool m_emitDelete;

        public Sleep()
            : base(EntityState.Sleep)
        {

        }

        public void SetOutCondition()
        {
            this.outToSleepState = true;
            
            // The HUD comes back only when the pet has a Body skin.
            if (null != m_hostPet.skin && m_hostPet.skin.HasSkin(PelroTo.SkinComponentsType.Body))
            {
                HUDSys.HUDManager.Add(m_hostPet);
            }
        }

        protected override bool OnEnable()
        {
            this.m_hostPet = m_host as Pet;

            // Non-fight pets return false and get none of the sleep handling.
            if (m_hostPet.petType == PetType.PT_FIGHT)
            {
                m_sleepTimeVFXTimeMark = m_sleepTimeVFXTime;
                outToSleepState = false;
                
                Game.Sig.pet.emit_EnterSleepState(m_hostPet);
                //播放沉睡特效
                PlaySleepVfx();

                //删除血条等信息
                HUDSys.HUDManager.Delete(m_hostPet);

                return true;
            }

            return false;
        }

        protected void PlaySleepVfx()
        {
            //播放沉睡特效
            string skillVFXID = null;
            List<string> petSounds = new List<string>();
            List<uint> handles = new List<uint>();
            float vfxScale = 1.0f;
            float vfxSoundScale = 1.0f;
            Cfgpet petData = Cfgpet.Get(m_hostPet.id);
            if (petData != null)
            {
                skillVFXID = petData.PetDeathEffect;
                petSounds.Add(petData.DeathSfxSlots);
            }
            VFXHelper.PlayEntitySlotsVFX(m_hostPet, skillVFXID, petSounds, ref handles, true, null, vfxScale, vfxSoundScale);
        }

        protected void HandleTransIntoSleep()
        {
            HandleTransVisual(false);
            PostDelete();
        }

        protected void HandleTransOutSleep()
        {
            // Only a living pet with a transform is shown again, plays the appear effect and has
            // its life index raised.
            if (null != m_hostPet && null != m_hostPet.transform && !m_hostPet.IsDead())
            {
                HandleTransVisual(true);
                m_hostPet.PlayAppearVFX();
                
                m_hostPet.IncreaseLifeIndex();
            }
        }

        private void HandleTransVisual(bool isVisual)
        {
            if (null != m_hostPet && null != m_hostPet.transform && !m_hostPet.IsDead())
            {
                m_hostPet.transform.gameObject.SetActive(isVisual);
            }
        }

        protected override void OnDisable()
        {
            m_sleepTimeVFXTimeMark = 0;

            HandleTransOutSleep();

            Game.Sig.pet.emit_ExitSleepState(m_hostPet);
        }

        protected override uint CheckTransImp(float _dt)
        {
            // The exit request is checked before the countdown, so once it is set the countdown no
            // longer runs.
            if (outToSleepState)
            {
                return (uint)PetStateBodyType.PSBT_Normal;
            }
            
            if (this.m_hostPet.petType == PetType.PT_FIGHT)
            {
                // With dt 0.5 the mark goes 1.2, 0.7, 0.2, -0.3, and the fourth check hides the
                // pet and calls PostDelete. Later checks repeat this, and m_emitDelete limits the
                // delete message to one.
                if (m_sleepTimeVFXTimeMark <= 0)
                {
                    //播放完沉睡特效直接隐藏
                    HandleTransIntoSleep();
                }
                else
                {
                    m_sleepTimeVFXTimeMark -= _dt;
                }
            }
            
            return m_id;
        }

        

        protected void PostDelete()
        {
            // The flag is set once and never cleared in this class, so only the first call posts a
            // message.
            if (!m_emitDelete)
            {
                m_emitDelete = true;
                // Player hosts are not deleted this way. Any other host gets a DeleteObject
                // message carrying its code, and a failed post is logged.
                if (!(m_host is Player))
                {
                    Message msg = m_host.scene.msger.PostMessage(MessageId.DeleteObject);
                    if (msg != null)
                    {
                        msg.Write(m_host.code);
                    }
                    else
                    {
                        ULogFile.sharedInstance.LogErrorEx("RunningLog", "Dead in Dead state, code: {0}", m_host.code);
                    }
                }
            }
        }
    }
}
