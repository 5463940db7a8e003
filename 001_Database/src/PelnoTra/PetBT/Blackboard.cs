/*
 * Shared memory for a pet's behaviour-tree nodes. It records who owns the pet, where to move and
 * how close to get, and which skill, attack target and skill targets are pending. Nodes read
 * through properties and change state through Write_ and Erase_ pairs. Several getters are not
 * plain reads: attackTarget and skillMainlyTarget clear a target that has no model or is dead or
 * asleep, and skillProto reloads or drops the skill template to match skillID. Initialize sets the
 * owner and controller that several members dereference.
 */
using System;
using System.Collections.Generic;
using PelroTo;
using Common;

namespace PelnoTra.PetBT
{
    /// <summary>
    /// 宠物行为黑板
    /// </summary>
    public class Blackboard
    {
        public void Destory()
        {
        }
        #region const vars
        // some flags
        public const int Flag_Nil = -1;
        public const int Flag_False = 0;
        public const int Flag_True = 1;

        /// <summary>
        /// 最大重新规划距离
        /// </summary>
        public float MaxReplanDistance = 10.0f;
        /// <summary>
        /// 最小重新规划距离
        /// </summary>
        public float MinReplanDistance = 2.0f;

        /// <summary>
        /// DataTable enum
        /// </summary>
        public const int DT_Flag_InteractiveWithObject = 0;
        #endregion


        /// <summary>
        /// Keyed storage for flags such as DT_Flag_InteractiveWithObject; EraseAll clears it.
        /// </summary>
        private Common.DataTable m_dataTable = new Common.DataTable();

        #region data member
        /// <summary>
        /// Owner of Blackboard
        /// </summary>
        private Pet m_owner = null;

        /// <summary>
        /// Action Controller
        /// </summary>
        private ActionCmdController m_controller = null;

        /// <summary>
        /// 按键或跟随玩家移动的标记
        /// </summary>
        private bool m_moveMark = false;

        /// <summary>
        /// 移动到这个目标
        /// </summary>
        private Character m_moveTarget = null;

        /// <summary>
        /// 距离目标点的半径范围
        /// </summary>
        private float m_radiusDistance = 0;

        /// <summary>
        /// 最近一次移到的目标点
        /// </summary>
        private Character m_prevTarget = null;

        /// <summary>
        /// 自动战斗时需要释放的技能模板id
        /// </summary>
        private uint m_skillID = 0;
        //自动战斗时需要使用的技能类
        private SkillProtoClient m_skillProto;

        /// <summary>
        /// 是否自动战斗
        /// </summary>
        private bool m_autoAttack = false;

        /// <summary>
        /// 普攻时的对象
        /// </summary>
        private Character m_attackTarget = null;

        /// <summary>
        /// 技能攻击的主目标
        /// </summary>
        private Character m_skillMainlyTarget = null;

        /// <summary>
        /// 技能攻击的目标列表
        /// </summary>
        private List<Character> m_skillTargets = new List<Character>();

        #endregion


        #region property
        public Pet owner { get { return m_owner; } }
        public ActionCmdController controller { get { return m_controller; } }
        public bool moveMark { get { return m_moveMark; } }
        public Character moveTarget { get { return m_moveTarget; } }
        public float radiusDistance { get { return m_radiusDistance; } }
        public Character prevTarget { get { return m_prevTarget; } }
        public float MinDistancs
        {
            // Stop distance used when following: the base replan distance plus the pet's body
            // radius, so 2.0 and 0.5 give 2.5.
            get { return MinReplanDistance + owner.bodyRadius; }
        }

        public bool IsMoveToHost
        {
            get
            {
                // Host-follow mode needs the move target to carry the host's code and no live
                // attack target. Reading attackTarget here may itself clear a dead target, which
                // can switch the mode to following.
                if (moveTarget != null &&
                    owner != null &&
                    owner.hostEntity != null &&
                    moveTarget.code == owner.hostEntity.code &&
                    attackTarget == null)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// 使用技能时的ID
        /// </summary>
        public uint skillID { get { return m_skillID; } }
        /// <summary>
        /// 普攻时的对象
        /// </summary>
        public Character attackTarget
        {
            get
            {
                if (null != m_attackTarget)
                {
                    // A target without a model, or one that is dead or asleep, is dropped on read,
                    // so callers get null instead of that target.
                    if (null == m_attackTarget.model || m_attackTarget.IsDeadOrSleep())
                    {
                        Erase_AttackTarget();
                    }
                }
                return m_attackTarget;
            }
        }
        public uint curUseSkill { get { return m_skillID; } }
        public SkillProtoClient skillProto
        {
            get
            {
                // Keeps the template in step with the ID. An ID of 0 drops the template; a nonzero
                // ID with a missing or different template loads the matching one from
                // SkillManager.
                if (m_skillID == 0 && m_skillProto != null)
                {
                    Erase_UseSkillProto();
                }
                else if (m_skillID != 0)
                {
                    if (m_skillProto == null || m_skillID != m_skillProto.m_baseData.SkillID)
                    {
                        m_skillProto = Singleton<SkillManager>.Instance.GetSkillProto(m_skillID);
                    }
                }


                return m_skillProto;
            }
        }
        /// <summary>
        /// 自动战斗
        /// </summary>
        public bool autoAttack { get { return m_autoAttack; } }

        /// <summary>
        /// 数据表
        /// </summary>
        public Common.DataTable dataTable { get { return m_dataTable; } }

        /// <summary>
        /// 是否已经处理与选中对象的交互
        /// </summary>
        public int hasSelectObjectHandled { get { return m_dataTable.Get<int>(DT_Flag_InteractiveWithObject); } }

        #endregion

        /// <summary>
        /// Sets the owner and controller that MinDistancs, the scene lookups and the list form of
        /// Write_SkillTargets dereference.
        /// </summary>
        public void Initialize(Pet owner, ActionCmdController c)
        {
            m_owner = owner;
            m_controller = c;
        }

        /// <summary>
        /// 设置移动目标
        /// </summary>
        public void Write_MoveTo(Character target)
        {
            m_moveTarget = target;
        }

        public void Erase_MoveTo()
        {
            m_moveTarget = null;
        }

        public void Write_MoveMark()
        {
            m_moveMark = true;
        }

        public void Erase_MoveMark()
        {
            m_moveMark = false;
        }

        public void Write_RadiusDistance(float f)
        {
            m_radiusDistance = f;
            // Negative radii are clamped to 0, as when the follow radius realInterval -
            // MinDistancs goes below zero; for example, -1.5 becomes 0.
            if (m_radiusDistance < 0)
            {
                m_radiusDistance = 0;
            }
        }

        public void Erase_RadiusDistance()
        {
            m_radiusDistance = 0;
        }

        public void Write_SelectObjectHandleFlag(int flag)
        {
            m_dataTable.Set<int>(DT_Flag_InteractiveWithObject, flag);
        }

        public void Erase_SelectObjectHandleFlag()
        {
            // Erasing writes Flag_Nil instead of removing the entry, so hasSelectObjectHandled
            // reads -1 afterwards.
            m_dataTable.Set<int>(DT_Flag_InteractiveWithObject, Flag_Nil);
        }

        #region Combat
        /// <summary>
        /// 记录宠物战斗用的技能id
        /// </summary>
        /// <param name="id"></param>
        public void Write_UseSkillID(uint id)
        {
            // Writes the ID and loads its template in one step; otherwise the skillProto getter
            // would load it on first read.
            m_skillID = id;
            m_skillProto = Singleton<SkillManager>.Instance.GetSkillProto(id);
        }
        /// <summary>
        /// 擦除宠物战斗用的技能id
        /// </summary>
        public void Erase_UseSkillID()
        {
            m_skillID = (uint)0;
            m_skillProto = null;
        }
        /// <summary>
        /// 记录宠物战斗用的技能信息
        /// </summary>
        /// <param name="skillProto"></param>
        public void Write_UseSkillProto(SkillProtoClient skillProto)
        {
            // The ID is taken from the template, so the skillProto getter finds the two matching
            // and keeps this instance.
            m_skillID = (uint)skillProto.m_baseData.SkillID;
            m_skillProto = skillProto;
        }
        /// <summary>
        /// 擦除宠物战斗用的技能信息
        /// </summary>
        public void Erase_UseSkillProto()
        {
            m_skillID = (uint)0;
            m_skillProto = null;
        }
        /// <summary>
        /// 记录宠物自动战斗状态
        /// </summary>
        public void Write_AutoAttack()
        {
            m_autoAttack = true;
        }
        /// <summary>
        /// 擦除宠物自动战斗状态
        /// </summary>
        public void Erase_AutoAttack()
        {
            m_autoAttack = false;
        }
        /// <summary>
        /// 技能施放的中心对象（有可能为空）
        /// </summary>
        public Character skillMainlyTarget
        {
            get
            {
                if (null != m_skillMainlyTarget)
                {
                    // Clearing here empties skillTargets as well as the main target, so a single
                    // read of skillMainlyTarget can wipe a target list that was about to be used.
                    if (null == m_skillMainlyTarget.model || m_skillMainlyTarget.IsDeadOrSleep())
                    {
                        Erase_SkillTargets();
                    }
                }
                return m_skillMainlyTarget;
            }
        }

        public List<Character> skillTargets
        {
            get { return m_skillTargets; }
        }

        public void Write_SkillTargets(Character target)
        {
            if (target != null)
            {
                // Rewrites the targets only when the new target's code differs from the current
                // main target's; a null target is ignored.
                if (m_skillMainlyTarget == null || m_skillMainlyTarget.code != target.code)
                {
                    Write_SkillTargets(new List<Character>() { target });
                }
            }
        }

        public void Write_SkillTargets(uint target)
        {
            // Looks the character up in the owner's scene unless an attack target and a main
            // target both exist and the main target already has this code.
            if (m_attackTarget == null || m_skillMainlyTarget == null || (m_skillMainlyTarget != null && m_skillMainlyTarget.code != target))
            {
                Character c = owner.scene.Find<Character>(target);
                Write_SkillTargets(new List<Character>() { c });
            }
        }

        /// <summary>
        /// 记录宠物技能的中心对象和对象目标,target列表中首项必须是主目标
        /// </summary>
        /// <param name="target"></param>
        public void Write_SkillTargets(List<Character> targets)
        {
            // A null or empty list is logged with the current skill ID and leaves the previous
            // targets in place.
            if (targets == null || targets.Count == 0)
            {
                ULogFile.sharedInstance.LogErrorEx("RunningLog", "Combat--Write Skill Targets failed! skill id:{0}", skillProto == null ? 0 : skillProto.m_baseData.SkillID);
                return;
            }
            Erase_SkillTargets();
            //targets[0] : 主目标
            m_skillMainlyTarget = targets[0];
            // A main target other than the pet itself also becomes the attack target, unless the
            // attack target already has that code. A self-targeted skill leaves the attack target
            // alone.
            if (null != m_skillMainlyTarget && m_skillMainlyTarget.code != owner.code)
            {
                //启用系统自动攻击
                if (attackTarget == null || m_skillMainlyTarget.code != attackTarget.code)
                {
                    Write_AttackTarget(m_skillMainlyTarget);
                }
            }

            // The whole list, main target included, is copied in, so skillTargets[0] is the main
            // target.
            m_skillTargets.AddRange(targets);
        }


        public void Erase_SkillTargets()
        {
            m_skillTargets.Clear();
            m_skillMainlyTarget = null;
        }

        public void Write_AttackTarget(Character target)
        {
            if (null == m_attackTarget || target != m_attackTarget)
            {
                m_attackTarget = target;
            }
        }

        public void Erase_AttackTarget()
        {
            m_attackTarget = null;
        }

        public void Write_RadiusCombatDistance(float factor = 1.0f)
        {
            float range = 0;
            // The radius changes only when CombatUtil reports a range; otherwise the previous
            // radius stays.
            if (CombatUtil.CalculationSkillRange(skillID, skillMainlyTarget, factor, out range))
            {
                Write_RadiusDistance(range);
            }
        }

        public void Write_AttackCode(ulong code)
        {
            Write_AttackTarget(owner.scene.Find<Character>(code));
        }

        public void Erase_AttackCode()
        {
            m_attackTarget = null;
        }

        /// <summary>
        /// 擦掉一切
        /// </summary>
        public void EraseAll()
        {
            // Clears the move target, the current skill, the attack target, the skill targets and
            // the data table. autoAttack, moveMark, the radius and prevTarget are kept.
            Erase_MoveTo();
            EraseCurrCombat();
            m_dataTable.Clear();
        }

        public void EraseCurrCombat()
        {
            Erase_UseSkillID();
            Erase_AttackTarget();
            Erase_SkillTargets();
        }
        /// <summary>
        /// 擦掉所有与战斗有关的数据
        /// </summary>
        public void EraseCombat()
        {
            // Same as EraseCurrCombat, and also turns auto-attack off.
            EraseCurrCombat();
            Erase_AutoAttack();
        }
        #endregion

        public void Write_PrevTarget(Character target)
        {
            m_prevTarget = target;
        }

        public bool IsExistSkillTarget()
        {
            // Uses the self-clearing getters, so a target that has died counts as absent and is
            // erased by this call.
            return attackTarget != null || skillMainlyTarget != null;
        }
    }
}
