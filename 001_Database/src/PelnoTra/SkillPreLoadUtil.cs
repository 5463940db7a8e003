/*
 * Keeps the local player's skill visual effects and sounds preloaded, following skill signals.
 * AddGameMsg subscribes handlers to Game.Sig events and DelGameMsg removes the same handlers, so
 * the two should be called in pairs. Handlers skip any character whose code is not
 * LPersistentData.playerCode. They then look up each skill id's SkillProtoClient, collect its VFX
 * paths and sound names into one shared static list, and hand each non-empty entry to VFXManager
 * or SoundSystem. Unloading does not destroy anything: sounds are marked non-immortal and VFX pool
 * entries are flagged for culling.
 */
using System.Collections.Generic;
using UnityEngine;
using Common;
using Network.Messages;
using PelroTo;

namespace PelnoTra
{
    public class SkillPreLoadUtil
    {
        /// <summary>
        /// Static buffer shared by every instance. Each gathering method clears it before filling
        /// it, so it holds only the current skill's paths.
        /// </summary>
        private static List<string> strList = new List<string>();
        private const string hangUpSlotPrefabPath = "UI/Skin/SkillRing";

        /// <summary>
        /// 绑定skill相关回调
        /// </summary>
        public void AddGameMsg()
        {
            Game.Sig.skill.slot_SkillInfoList += InitGenergleSkill;
            Game.Sig.skill.slot_InitInitiativeSkillSlotInfo += InitActiveSkill;
            Game.Sig.skill.slot_InitPassiveSkillSlotInfo += InitPassiveSkill;
            // The three slot-change signals share ChangeSkill because they carry the same
            // parameters.
            Game.Sig.skill.slot_ChangeTransformSkillSlotInfo += ChangeSkill;
            Game.Sig.skill.slot_ChangeSPakillSlotInfo += ChangeSkill;
            Game.Sig.skill.slot_ChangeSInkillSlotInfo += ChangeSkill;
            Game.Sig.skill.slot_PreLoadSkill += PreLoadSkill;
            Game.Sig.MountAndPet.slot_OnUpdateSkill += OnUpdatePetSkill;
        }
        /// <summary>
        /// 移除skill相关回调
        /// </summary>
        public void DelGameMsg()
        {
            Game.Sig.skill.slot_SkillInfoList -= InitGenergleSkill;
            Game.Sig.skill.slot_InitInitiativeSkillSlotInfo -= InitActiveSkill;
            Game.Sig.skill.slot_InitPassiveSkillSlotInfo -= InitPassiveSkill;
            Game.Sig.skill.slot_ChangeTransformSkillSlotInfo -= ChangeSkill;
            Game.Sig.skill.slot_ChangeSPakillSlotInfo -= ChangeSkill;
            Game.Sig.skill.slot_ChangeSInkillSlotInfo -= ChangeSkill;
            Game.Sig.skill.slot_PreLoadSkill -= PreLoadSkill;
            Game.Sig.MountAndPet.slot_OnUpdateSkill -= OnUpdatePetSkill;
        }

        /// <summary>
        /// Acts only for the player's own character, preloading the general skill when the skill
        /// status and its generalSkill exist.
        /// </summary>
        private void InitGenergleSkill(Character owner)
        {
            if (owner != null && owner.code == LPersistentData.playerCode)
            {
                PreLoadSkillRing();
                SkillComponent skillStatus = LPersistentData.skillStatus;
                if (skillStatus != null)
                {
                    if (skillStatus.generalSkill != null)
                    {
                        PreLoadSkill(skillStatus.generalSkill.m_id);
                    }
                }
            }
        }

        private void PreLoadSkillRing()
        {
        }

        /// <summary>
        /// Also subscribed directly to slot_PreLoadSkill. The VFX pass finishes with strList before
        /// the sound pass reuses it.
        /// </summary>
        private void PreLoadSkill(uint skillId)
        {
            SkillProtoClient skillP =
                SkillManager.Instance.GetSkillProto(skillId);

            PreLoadVFX(skillP);

            PreLoadSound(skillP);
        }

        private void UnPreLoadSkill(uint skillId)
        {
            SkillProtoClient skillP =
                SkillManager.Instance.GetSkillProto(skillId);

            UnPreLoadVFX(skillP);

            UnPreLoadSound(skillP);
        }
        private void InitActiveSkill(ulong code)
        {
            InitSkill(code, true);
        }
        private void InitPassiveSkill(ulong code)
        {
            InitSkill(code, false);
        }

        /// <summary>
        /// Chooses the initiative or passive table. Codes other than the player's, or a missing
        /// skill status, are ignored.
        /// </summary>
        private void InitSkill(ulong code, bool isActive)
        {
            if (code == LPersistentData.playerCode)
            {
                SkillComponent temp = LPersistentData.skillStatus;

                if (temp != null)
                {
                    if (isActive)
                    {
                        InitSkillTable(temp.initiative);
                    }
                    else
                    {
                        InitSkillTable(temp.passive);
                    }
                }
            }
        }
        /// <summary>
        /// Walks the table's array rows. Rows that TryGet cannot read are skipped.
        /// </summary>
        private void InitSkillTable(Common.DataTable tabel)
        {
            SkillSlotInfo dt = default(SkillSlotInfo);
            for (int i = 0; i < tabel.GetArrayCount(); i++)
            {
                if (tabel.TryGet(i, ref dt))
                {
                    PreLoadSkill(dt.m_skillID);
                }
            }
        }

        private void ChangeSkill(ulong code, uint index, uint mark, uint oldIndex, uint oldID, uint skillID)
        {
            if (code == LPersistentData.playerCode)
            {
                uint newSkillId = 0U;
                uint deletedSkillId = 0U;
                // Mark 0 replaces a skill: the new skillID is loaded and oldID unloaded, so oldID
                // 101 with skillID 205 preloads 205 and releases 101. Mark 1 removes skillID. Any
                // other mark leaves both ids at zero, so nothing happens.
                if (mark == 0U)
                {
                    newSkillId = skillID;
                    deletedSkillId = oldID;
                }
                else if (mark == 1)
                {
                    deletedSkillId = skillID;
                }
                LoadAddSkill(newSkillId);
                UnLoadOldSkill(deletedSkillId);
            }
        }
        private void LoadAddSkill(uint addSkillId)
        {
            // An id of zero means there is no skill to load.
            if (addSkillId != 0)
            {
                PreLoadSkill(addSkillId);
            }
        }

        private void UnLoadOldSkill(uint deleteSkillId)
        {
            if (deleteSkillId != 0)
            {
                UnPreLoadSkill(deleteSkillId);
            }
        }

        private void PreLoadVFX(SkillProtoClient skillP)
        {
            // GetSkillVFXPath writes into the list it is given, so the previous skill's entries
            // are cleared first.
            strList.Clear();
            SkillManager.Instance.GetSkillVFXPath(skillP, strList,false);
            LoadVFX(strList);
        }

        /// <summary>
        /// The parameter has the same name as the static field and refers to the same list in the
        /// callers shown.
        /// </summary>
        private void LoadVFX(List<string> strList)
        {
            if (strList != null)
            {
                for (int i = 0; i < strList.Count; i++)
                {
                    string path = strList[i];
                    if (!string.IsNullOrEmpty(path))
                    {
                        VFXManager.Instance.PreloadPrefab(path, true);
                    }
                }
            }
        }

        private void PreLoadSound(SkillProtoClient skillP)
        {
            strList.Clear();
            SkillManager.Instance.GetSkillSoundName(skillP, strList);
            LoadSound(strList);
        }
        private void UnPreLoadSound(SkillProtoClient skillP)
        {
            strList.Clear();
            SkillManager.Instance.GetSkillSoundName(skillP, strList);
            UnLoadSound(strList);
        }
        private void UnPreLoadVFX(SkillProtoClient skillP)
        {
            strList.Clear();
            SkillManager.Instance.GetSkillVFXPath(skillP, strList,false);
            UnLoadVFX(strList);
        }

        private void UnLoadSound(List<string> strList)
        {
            if(strList != null)
            {
                for(int i = 0; i < strList.Count; ++i)
                {
                    string path = strList[i];
                    if (!string.IsNullOrEmpty(path))
                    {
                        // Marks the sound as no longer immortal instead of unloading it
                        // immediately.
                        SoundSystem.Instance.SetSoundImmortal(path, false);
                    }
                }
            }
        }

        private void UnLoadVFX(List<string> strList)
        {
            if (strList != null)
            {
                for (int i = 0; i < strList.Count; ++i)
                {
                    string path = strList[i];
                    if (!string.IsNullOrEmpty(path))
                    {
                        // The path is converted with VFXManager.FixPath before its entry in
                        // vfxPool is flagged for cull-despawn.
                        ModelPathMan.SetPoolCullDespawnFlag(GameObjectPool.vfxPool,VFXManager.FixPath(path,true), true);
                    }
                }
            }
        }

        private void LoadSound(List<string> strList)
        {
            if (strList != null)
            {
                for (int i = 0; i < strList.Count; i++)
                {
                    string path = strList[i];
                    if (!string.IsNullOrEmpty(path))
                    {
                        // Prepares each named sound with the flag set to true; UnLoadSound later
                        // clears the immortal mark for the same names.
                        SoundSystem.Instance.PrepareSound(path,true);
                    }
                }
            }
        }

        private void OnUpdatePetSkill(ushort petId, ushort skillId, bool isAdd)
        {
        }
    }
}
