/*
 * Runs an entity's death: plays the death clip, records and announces the killer, asks the local
 * player to revive, and later removes non-player entities from the scene. OnEnable does the
 * one-off work, and CheckTransImp counts down a 4 s delay without ever leaving the state.
 * PostDelete posts the delete message at most once, whether reached through the timer or through
 * OnDisable. The static DeadAtEnd flag is shared by all instances and used up by the next
 * character death.
 */
using System;
using Common;
using PelroTo;

namespace PelnoTra
{
	public class Dead : EntityFState
	{
		private const float DeleteObjectDelay = 4.0f;
		private const string AnimationName = "dead";
		float m_lastAnimTime = 0.0f;
		bool m_emitDelete = false;
		static bool m_isPlayToEnd = false;


        public static void DeadAtEnd()
        {
            // Makes the next character death jump straight to the clip's last frame; the flag is
            // cleared after use or when a Dead state is disabled.
            m_isPlayToEnd = true;
        }

        private float m_deleteDelay = DeleteObjectDelay;

        public Dead() :
            base(PelroTo.EntityState.Dead)
        {
            // Nothing for now...
        }

        protected override bool OnEnable()
        {
			bool knockResist = false;
            if (m_cmd != null)
            {
                using (DataReader r = m_cmd.CreateReader())
                {
                    // The command carries one flag; for wild pets it adds a second, clamped play
                    // of the death clip.
                    knockResist = r.Read<bool>();
                }
            }

            m_deleteDelay = DeleteObjectDelay;
            m_emitDelete = false;
            if (m_host != null)
            {
                m_host.Deselect();
                CombatUtil.ClearLPLockAttackFlag(m_host as Character);
            }
            // When login faild, m_host is null!!
            if ((m_host == null) || (m_host.animation == null) || (m_host.scene == null) || (m_host.scene.msger == null))
            {
                return false;
            }

            m_lastAnimTime = 0.0f;

            m_lastAnimTime = m_host.skin.GetClipLength(AnimationName, SkinComponentsType.Count);
            m_host.FreezeAnimation(false);
            if (m_lastAnimTime > 0.0f)
            {
                Pet pet = (m_host as Pet);
                if (pet != null)
                {
                    if (pet.petType == PetType.PT_WILD)
					{
						m_host.Play(AnimationName, UnityEngine.WrapMode.Once, true, 0.2f, 1.0f, 0);
						if (knockResist)
							m_host.skin.Play(AnimationName, UnityEngine.WrapMode.ClampForever, true, 0.1f, 1f, 1);
					}                
                }
            }

            Character character = (m_host as Character);
            if (character != null)
            {
				m_host.Play(AnimationName, UnityEngine.WrapMode.Once, true, 0.2f, 1.0f, 0);

				// Playing at speed 10000 and sampling at 1 puts the pose on the clip's last frame
				// at once instead of letting the clip play out.
				if (m_isPlayToEnd)
                {
					m_host.skin.Play(AnimationName, UnityEngine.WrapMode.ClampForever, false, 0.1f, 10000f, 1);
					m_host.animation.SampleAnimation(1f);
                    m_isPlayToEnd = false;
                }

                if (character.deadDetail != null)
                {
                    character.deadDetail.m_killerName = DarkLandLogic.GetKillerCampName(character);
                }
                if (m_host is LocalPlayer)
                {
                    m_host.scene.gfxController.EnableGrayScreen(true);
                    Scene activeScene = WorldState.activeScene;
					// Revival is requested only outside the arena. The killer name and then the
					// killer code are written to the message, and the death details are stored in
					// the game settings.
					if (activeScene != null && !Singleton<ArenaPanelManager>.Instance.isArena)
                    {
                        Message msg = activeScene.msger.PostMessage(MessageId.RequestRevive, 3f);
                            if (msg != null && character.deadDetail != null)
                            {
                                Singleton<GameSettingData>.Instance.deadInfo = character.deadDetail;
                                msg.Write<string>(character.deadDetail.m_killerName);
                                msg.Write<ulong>(character.deadDetail.m_killerCode);
                            }
                        
                    }
                }

                if (character.deadDetail != null)
                {
                    // The death event fires once per detail record, which is then cleared so a
                    // repeat enable does not announce it again.
                    Game.Sig.scene.emit_RoleDead.Invoke(character, character.deadDetail);
                    character.deadDetail = null;
                }
            }
            return true;
        }

        protected override void OnDisable()
        {
            // Leaving Dead early still posts the delete for non-players, because PostDelete also
            // runs here.
            PostDelete();
            m_isPlayToEnd = false;
        }

        protected override bool OnInit(object param)
        {
            return base.OnInit(param);
        }

        protected override uint CheckTransImp(float _dt)
        {
            // Counts the 4 s down by frame time, then posts the delete. The state id is always
            // returned, so the entity stays Dead.
            if (m_deleteDelay <= 0.0f)
                PostDelete();
            else
                m_deleteDelay -= _dt;

            return m_id;
        }

        protected void PostDelete()
        {
            if (!m_emitDelete)
            {
                m_emitDelete = true;
                // Players are never deleted here; for other entities, a null message is logged
                // instead of written.
                if (!(m_host is Player))
                {
                    Message msg = m_host.scene.msger.PostMessage(MessageId.DeleteObject);
                    if (msg != null)
                        msg.Write<ulong>(m_host.code);
                    else ULogFile.sharedInstance.LogErrorEx<ulong>("RunningLog", "Dead in Dead state, code: {0}", m_host.code);
                }
            }
        }
    }
}
