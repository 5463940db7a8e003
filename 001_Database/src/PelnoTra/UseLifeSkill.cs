/*
 * Runs a gathering life skill as a three-phase animation cycle. OnEnable reads the skill type from
 * the parent machine's enter parameter, looks up its cool-down, dismounts a mounted local player
 * and faces the chosen NPC. For Fishing and Mining it also swaps in the tool model and plays the
 * begin clip. OnUpdate counts m_ticeTime down and moves from Begin to Loop to End and back to
 * Begin, granting the reward to the local player on each End-to-Begin step. OnDisable re-equips
 * the weapon and restores the local player's UI, and SetOutState makes CheckTransImp return Idle.
 */
using UnityEngine;
using PelroTo;
using Database;
using Common;

namespace PelnoTra
{
    public class UseLifeSkill : EntityFState
    {
        private LifeSkillType m_useSkillType;
        private bool m_outState = false;
        /// <summary>
        /// Seconds left in the current phase: a clip length for Begin and End, and m_interval for
        /// Loop.
        /// </summary>
        private float m_ticeTime = 0;
        private Player m_player = null;
        private ulong m_seletNpcCode;
        /// <summary>
        /// Phase of the Fishing and Mining cycle; Cooking and Making never change it.
        /// </summary>
        private ActionState m_actionState = ActionState.Begin;
        private string m_modelRoot = "Prefab/role/lifeskilltool/";//生活技能工具路径       

        //生活技能参数
        private float m_interval = 10; //生活技能CD时间
        private string m_beginActionName = "";//开始动作名称
        private string m_loopActionName = "";//循环动作名称
        private string m_endActionName = "";//结束动作名称

        public UseLifeSkill()
            : base(EntityState.UseLifeSkill)
        {
        }

        public void SetOutState()
        {
            m_outState = true;
        }

        #region Attribute AND Method
        protected override bool OnEnable()
        {
            // m_cmd is replaced by the parent's enter parameter; its first int is the
            // LifeSkillType.
            m_cmd = GetParent().GetEnterParam() as CtrCmd;
            DataReader reader = m_cmd.CreateReader();
            m_useSkillType = (LifeSkillType)reader.Read<int>();
            // Length in seconds of the Loop phase, looked up per skill type from LifeSkillManager.
            m_interval = Singleton<LifeSkillManager>.Instance.GetSkillCD(m_useSkillType);

            m_player = m_host as Player;
            // Only a local player is dismounted here, and it is dismounted immediately, before the
            // tool and animations are set up.
            if (m_player.IsLocalPlayer() && m_player.mounted)
            {
                (m_player as LocalPlayer).RequestMountDownImediately();
            }
            // A local player uses the blackboard's NPC; a remote player uses the nearest
            // life-skill NPC. Without one the code is 0 and the player keeps its facing.
            Npc seletNpc = m_player.IsLocalPlayer()?((PlayerController)m_player.actionCmdController).blackboard.lifeSkillNpc : GetRemotePlayerNearestNPC(m_player);
            m_seletNpcCode = seletNpc != null ? seletNpc.code : 0;
            //重置状态
            m_outState = false;
            //根据不同的生活技能来实现不同的动作
            switch (m_useSkillType)
            {
                case LifeSkillType.Fishing:
                    m_beginActionName = "fishing_1";
                    m_loopActionName = "fishing_2";
                    m_endActionName = "fishing_3";
                    if (seletNpc != null) m_player.SetDirection2d(seletNpc.position2d - m_player.position2d);

                    // The right hand gets the tool model and the left hand is emptied. The
                    // left-hand animation player, when present, plays the same clip so both hands
                    // stay in step.
                    m_player.skin.SetSkinPath(SkinComponentsType.RightHand, m_modelRoot + "w_yugan");
                    m_player.skin.SetSkinPath(SkinComponentsType.LeftHand, "");
                    m_player.Play(m_beginActionName, WrapMode.ClampForever, true, 0.2f);
                    if (m_player.skin.HasAnimationPlayer(SkinComponentsType.LeftHand))
                    {
                        m_player.skin.GetAnimationPlayer(SkinComponentsType.LeftHand).Play(m_beginActionName, WrapMode.ClampForever, true, 0.2f);
                    }
                    // The first phase lasts as long as the begin clip on the main animation
                    // player.
                    m_ticeTime = m_player.skin.mainAnimationPlayer.GetClipLength(m_beginActionName);
                    m_actionState = ActionState.Begin;

                    // Only the local player gets the panel; remote players only animate.
                    if (m_player.IsLocalPlayer())
                    {
                        LifeSkillGetPanel.Open(m_useSkillType); //显示采集产出面板
                    }
                    break;
                case LifeSkillType.Mining:
                    m_beginActionName = "dig_1";
                    m_loopActionName = "dig_2";
                    m_endActionName = "dig_3";
                    if (seletNpc != null) m_player.SetDirection2d(seletNpc.position2d - m_player.position2d);
                    m_player.skin.SetSkinPath(SkinComponentsType.RightHand, m_modelRoot + "w_chutou");
                    m_player.skin.SetSkinPath(SkinComponentsType.LeftHand, "");
                    m_player.Play(m_beginActionName, WrapMode.ClampForever, true, 0.2f);
					
					if (m_player.skin.HasAnimationPlayer(SkinComponentsType.LeftHand))
					{
						m_player.skin.GetAnimationPlayer(SkinComponentsType.LeftHand).Play(m_beginActionName, WrapMode.ClampForever, true, 0.2f);
					}
                    m_ticeTime = m_player.skin.mainAnimationPlayer.GetClipLength(m_beginActionName);
                    m_actionState = ActionState.Begin;

                    if (m_player.IsLocalPlayer())
                    {
                        LifeSkillGetPanel.Open(m_useSkillType); //显示采集产出面板
                    }
                    break;
                // Cooking and Making set no clips or timer, so OnUpdate does nothing for them.
                case LifeSkillType.Cooking:
                    break;
                case LifeSkillType.Making:
                    break;
            }

            return base.OnEnable();
        }

        #endregion

        /// <summary>
        /// Scans the active scene's NPCs linearly for the closest life-skill NPC. Ties keep the
        /// earlier one because the comparison is strict, and null is returned when none exists.
        /// </summary>
        protected Npc GetRemotePlayerNearestNPC(Player player)
        {
            Npc result = null;
            System.Collections.Generic.List<Npc> npcList = WorldState.activeScene.entities.listNpc;
            float tempDistance = float.MaxValue;
            Vector2 pos = player.position2d;
            for (int index = 0; index < npcList.Count; ++index)
            {
                if (npcList[index].IsLifeSkillNpc())
                {
                    if (tempDistance > Vector2.Distance(npcList[index].position2d, pos))
                    {
                        tempDistance = Vector2.Distance(npcList[index].position2d, pos);
                        result = npcList[index];
                    }
                }
            }
            return result;
        }

        #region 自有方法
        protected override void OnDisable()
        {
            // Only Fishing and Mining have cleanup here, matching the setup they get in OnEnable.
            switch (m_useSkillType)
            {
                case LifeSkillType.Fishing:
                case LifeSkillType.Mining:
                    // Re-equips the weapon whose id is stored in the base property at
                    // __EquipmentIDBegin.
                    int weaponNo = m_player.props.GetBaseProp<int>(RolebaseAttribute.__EquipmentIDBegin);
                    m_player.Equip(EquipmentDefine.EquipmentType.Weapon, weaponNo);//换回原来的武器

                    if (m_player.IsLocalPlayer())
                    {
                        LifeSkillGetPanel.Close(); //关闭产出界面
                        MainPanel mainPanel = Common.UIManager.Instance.FindUISceneByType<MainPanel>();
                        if(mainPanel!=null)
                        {
                            // The life-skill button is shown again only when the persistent
                            // blackboard still holds a life-skill NPC; otherwise it is hidden.
                            PlayerBT.Blackboard blackboard = PelnoTra.LPersistentData.backboard;
                            if(blackboard!=null&& blackboard.lifeSkillNpc!=null)
                            {
                                mainPanel.ShowLifeSkillBtn(true, blackboard.lifeSkillNpc);
                            }
                            else
                            {
                                mainPanel.ShowLifeSkillBtn(false,null);
                            }
                        }
                        
                    }
                    break;
                case LifeSkillType.Cooking:
                    break;
                case LifeSkillType.Making:
                    break;
            }


            base.OnDisable();
        }

        protected override bool OnUpdate(float _dt)
        {
            m_ticeTime -= _dt;

            // Example for Fishing with a 1.5-second begin clip, an m_interval of 10 and a 1-second
            // end clip: Loop starts at 1.5 s, End at 11.5 s, and at 12.5 s the reward is granted
            // and Begin is replayed. Time below zero is dropped, because each phase sets
            // m_ticeTime afresh.
            if (m_ticeTime <= 0)
            {
                switch (m_useSkillType)
                {
                    case LifeSkillType.Fishing:
                    case LifeSkillType.Mining:
                        {
                            if (m_actionState == ActionState.Begin)
                            {
                                // Loop uses WrapMode.Loop and a fixed m_interval, unlike Begin and
                                // End, whose clips clamp on their last frame and last for their
                                // clip length.
                                m_player.Play(m_loopActionName, WrapMode.Loop, true, 0.2f);
                                if (m_player.skin.HasAnimationPlayer(SkinComponentsType.LeftHand))
                                {
                                    m_player.skin.GetAnimationPlayer(SkinComponentsType.LeftHand).Play(m_loopActionName, WrapMode.Loop, true, 0.2f);
                                }
                                
                                m_ticeTime = m_interval;
                                m_actionState = ActionState.Loop;
                            }
                            else if (m_actionState == ActionState.Loop)
                            {
                                m_player.Play(m_endActionName, WrapMode.ClampForever, true, 0.2f);
								if (m_player.skin.HasAnimationPlayer(SkinComponentsType.LeftHand))
								{
									m_player.skin.GetAnimationPlayer(SkinComponentsType.LeftHand).Play(m_endActionName, WrapMode.ClampForever, true, 0.2f);
								}
                                m_ticeTime = m_player.skin.mainAnimationPlayer.GetClipLength(m_endActionName);
                                m_actionState = ActionState.End;
                            }
                            else if (m_actionState == ActionState.End)
                            {
                                m_player.Play(m_beginActionName, WrapMode.ClampForever, true, 0.2f);
								if (m_player.skin.HasAnimationPlayer(SkinComponentsType.LeftHand))
								{
									m_player.skin.GetAnimationPlayer(SkinComponentsType.LeftHand).Play(m_beginActionName, WrapMode.ClampForever, true, 0.2f);
								}
                                m_ticeTime = m_player.skin.mainAnimationPlayer.GetClipLength(m_beginActionName);
                                m_actionState = ActionState.Begin;
                                // Only the local player requests the reward, using the NPC code
                                // chosen in OnEnable, which may be 0.
                                if (m_player.IsLocalPlayer())
                                {
                                    Singleton<LifeSkillManager>.Instance.GiveReward(m_useSkillType, m_seletNpcCode);
                                }
                            }
                            break;
                        }

                    case LifeSkillType.Cooking:
                        break;
                    case LifeSkillType.Making:
                        break;
                }
            }
            // base.OnUpdate runs after the phase step in every case, including Cooking and Making.
            return base.OnUpdate(_dt);
        }



        /// <summary>
        /// Stays in this state until SetOutState is called; there is no timed exit.
        /// </summary>
        protected override uint CheckTransImp(float _dt)
        {
            if (m_outState)
            {
                return (uint)EntityState.Idle;
            }
            return m_id;
        }
        #endregion

        private enum ActionState
        {
            Begin,
            Loop,
            End
        }
    }
}
