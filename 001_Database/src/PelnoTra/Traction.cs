/*
 * A guided skill state that draws a tether effect from the owner and records the hit effects it
 * spawns on targets so they can be stopped. A local player can end it early through a blackboard
 * break flag. The tether's shape depends on the target search type: the penetrating rectangle and
 * fan types use a maximum line length of range plus AOE range, and the single and no-target types
 * attach the tether to the target. Results linked to the action play hit effects, and OnDisable
 * stops those effects and the tether.
 */
using UnityEngine;
using static PelroTo.SlotTool;
using PelroTo;
using System;
using PelroTo.VFX;
using UnityEngine.PlayerLoop;
using UnityEngine.Networking;
using System.Collections.Generic;
using PelnoTra.PlayerBT;

namespace PelnoTra
{
    public class Traction : Guide
    {
        public Traction(Skill si) : base(si)
        {
            // The two lists are paired by index: each hit effect id and the code of the entity
            // that plays it.
            m_beAtkVfxIds = new List<uint>();
            m_beAtcCodes = new List<ulong>();
        }

        List<uint> m_beAtkVfxIds;
        List<ulong> m_beAtcCodes;
        uint m_vfxId;
        const int excutedTimes = 3;
        VFXEffectTraction m_vfxTraction;
        bool m_firstFinishState;
        public override void Initialize(Skill si)
        {
            base.Initialize(si);
        }
        public override bool Uninitialize()
        {
            bool ret = base.Uninitialize();

            m_beAtkVfxIds.Clear();
            m_beAtcCodes.Clear();
            m_vfxId = 0;
            return ret;
        }
        /// <summary>
        /// After the base tick, a set break flag ends the state, marks the skill for deletion and
        /// clears the flag so it does not carry over to the next skill.
        /// </summary>
        public override void OnTick(float dt)
        {
            base.OnTick(dt);

            if (owner != null && owner.IsLocalPlayer() && owner.actionCmdController != null)
            {
                var playCtrl = owner.actionCmdController as PlayerController;
                if (playCtrl != null)
                {
                    var bBoard = playCtrl.blackboard;
                    if (bBoard != null)
                    {
                        if (bBoard.breakSkillFlag)
                        {
                            FinishState();

                            skill.MarkToDelete();
                            
                            bBoard.Write_BreakSkillFlag(false);
                        }
                    }
                }
            }
        }
        public override void OnEnable()
        {
            m_firstFinishState = true;
            base.OnEnable();
            skill.PlayAbsorbSound();
            // The tether starts only when an attack effect name is set and a target exists.
            if (!String.IsNullOrEmpty(this.skillDef.m_baseData.SkillAttackSfx))
            {
                if (skill.target != null)
                {
                    BeginTractionVfx(skill.target);
                }
            }
        }

        /// <summary>
        /// Example: Ranger 6 and AoeRange 2 give a line length of 8. The fan type draws no fixed
        /// target, and other search types draw no tether.
        /// </summary>
        void BeginTractionVfx(Character target)
        {
            if (skillDef.m_targetSearchType == TargetSearchType.RECT_PENETRATE)//矩形穿刺
            {
                var maxLineLength = skillDef.m_baseData.Ranger+skillDef.m_baseData.AoeRange;
                if (owner != null && owner.actionCmdController != null)
                {
                    SetPenetrate(maxLineLength, target);
                }   
            }
            else if(skillDef.m_targetSearchType == TargetSearchType.FAN_PENETRATE)//扇形穿刺 半径=range+aoerange
            {
                var maxLineLength = skillDef.m_baseData.Ranger+skillDef.m_baseData.AoeRange;
                if (owner != null && owner.actionCmdController != null)
                {
                    SetPenetrate(maxLineLength, null);
                }
            }
            else if (skillDef.m_targetSearchType == TargetSearchType.SINGLE_CHARAC || skillDef.m_targetSearchType == TargetSearchType.NO_TARGET)
            {
                if (owner != null && owner.actionCmdController != null)
                {
                    SetUnPenetrate(target);
                }
            }
        }

        public override void OnTargetResultRecv()
        {
            base.OnTargetResultRecv();
        }

        /// <summary>
        /// Stores the effect id in m_vfxId so that OnDisable can stop it.
        /// </summary>
        void SetUnPenetrate(Character target)
        {
            m_vfxTraction = VFXHelper.PlayEntitySlotMissile<VFXEffectTraction>(this.owner, skillDef.m_baseData.SkillAttackSfx, skillDef.m_baseData.SkillAbsorbSfxSlot, out m_vfxId, true, 1f, skillDef.m_baseData.AbsorbSfxScal);

            if (m_vfxTraction != null)
            {
                m_vfxTraction.SetTractionType(VFXEffectTraction.TractionType.Unpenetrate);

                if (target != null && target.transform != null && owner != null && owner.transform!=null)
                {
                    m_vfxTraction.SetTarget(owner.transBodyInfoCacheRoot, target.transBodyInfoCacheRoot);
                }
            }
        }

        /// <summary>
        /// Same as SetUnPenetrate, but with the penetrating type and a capped line length.
        /// </summary>
        void SetPenetrate(float maxLineLength, Character target)
        {
            m_vfxTraction = VFXHelper.PlayEntitySlotMissile<VFXEffectTraction>(this.owner, skillDef.m_baseData.SkillAttackSfx, skillDef.m_baseData.SkillAbsorbSfxSlot, out m_vfxId, true, 1f, skillDef.m_baseData.AbsorbSfxScal);

            if (m_vfxTraction != null)
            {
                m_vfxTraction.SetTractionType(VFXEffectTraction.TractionType.Penetrate);
                if (target != null && target.transform != null && owner != null && owner.transform != null)
                {
                    m_vfxTraction.SetTarget(owner.transBodyInfoCacheRoot, target.transBodyInfoCacheRoot);
                }
                m_vfxTraction.SetMaxLineLength(maxLineLength);
            }
        }
        /// <summary>
        /// Stops each recorded hit effect whose entity can still be found. The tether is stopped
        /// and its length reset only when its id is nonzero.
        /// </summary>
        public override void OnDisable()
        {
            base.OnDisable();

            if (owner != null && owner.scene != null)
            {
                for (int i = 0; i < m_beAtkVfxIds.Count; i++)
                {
                    PelroTo.Entity entity = owner.scene.FindEntity(m_beAtcCodes[i]);
                    if (entity != null && entity.vfxPlayer != null)
                    {
                        entity.vfxPlayer.Stop(m_beAtkVfxIds[i]);
                    }
                }
            }
            if (m_vfxId != 0 && skill.owner != null && skill.owner.vfxPlayer != null)
            {
                skill.owner.vfxPlayer.Stop(m_vfxId);
                m_vfxId = 0;
                m_vfxTraction.Length = 0;
                m_vfxTraction.ReSetTractionLength();
            }

        }

        /// <summary>
        /// Queued. It plays the hit effect only while the result's excuted count is still 0, and
        /// this method does not change that count.
        /// </summary>
        public void OnMelee(GS2U_AttackResultEx msg)
        {
            skill.QueueAction(() =>
            {
                if (owner != null && owner.scene != null)
                {
                    PelroTo.Entity target = owner.scene.FindEntity(msg.result.m_targetCode);
                    if (target != null && msg.excuted == 0)
                    {
                        uint beatV = 0;
                        VFXHelper.PlayEntitySlotVFX(target, skillDef.m_baseData.SkillBeAtkSfx, skillDef.m_baseData.SkillBeAtkSlots, out beatV, true, null, 1f, skillDef.m_baseData.BeAtkSfxScal);
                        m_beAtkVfxIds.Add(beatV);
                        m_beAtcCodes.Add(msg.result.m_targetCode);

                        skill.PlayHitVFX(target as Character);
                    }
                }
                return true;
            });
        }
        /// <summary>
        /// Hit effects come from numerical results only when the skill is linked to action.
        /// </summary>
        public override void OnNumericalResultRecv(int index)
        {
            base.OnNumericalResultRecv(index);

            GS2U_AttackResultEx ar = skill.GetNResult(index);

            if (skill.linkToAction)
            {

                if (ar != null)
                {
                    OnMelee(ar);
                }

            }
        }
    }
}
