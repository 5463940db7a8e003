/*
 * Keeps static, session-wide state for the local player: the behaviour-tree blackboard, property
 * and skill components, buff and skill caches, the player's skin, pet data and a table of pet
 * codes by position, plus progress and map values. localPlayer is derived from props, so it stays
 * null until props holds a component owned by a LocalPlayer. Clear tears the state down in a fixed
 * order and then emits the GameData cleared signal. The pet-position helpers treat code 0 as a
 * free slot. The damage and survival helpers turn battle props into two scalar scores.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Common;
using UnityEngine.Events;
using Locale;
using PelroTo;
using Database;

using Network.Messages;

namespace PelnoTra
{
    public static class LPersistentData
    {
        private static PlayerBT.Blackboard _backboard = new PlayerBT.Blackboard();
        /// <summary>
        /// Clear sets _backboard to null, so this getter builds a fresh blackboard on the next
        /// access instead of handing out null.
        /// </summary>
        public static PlayerBT.Blackboard backboard
        {
            get
            {
                if (_backboard == null)
                    _backboard = new PlayerBT.Blackboard();
                return _backboard;
            }
        }
        public static LocalPlayer localPlayer
        {
            get
            {
                // Null when props is null or when its owner is not a LocalPlayer, so callers must
                // check before use.
                return (props != null && props.owner is LocalPlayer) ? (props.owner as LocalPlayer) : null;
            }
        }
        public static BuffCache buffCache = null;
        public static SkillCache skillCache = null;

        public const int PetMaxCount = 9;
        public const int PetNextLineIndex = 3;
        /// <summary>
        /// The argument is only a capacity, so the list starts with Count 0. Until InitPetPosList
        /// runs, every index-based helper sees no slots and SparePosIndex returns -1.
        /// </summary>
        public static List<ulong> petPosIndexList = new List<ulong>(PetMaxCount);
        public static PetsData petsData = new PetsData();
        public static PlayerSkin playerModel = null;
        public static UInt64 playerCode = 0;
        public static SkillComponent skillStatus = null;
        public static RolePropertyComponent props = null;
        public static GS2U_TalentInitAck m_talentValue = null;
        public static int awakenProgress = 0;
        public static int preMapId = 0;
        public static int worldLevel = 0;
        public static bool doubleMount = false;
        public static bool inAwaken = false;
        public static bool isAutoAttackGuideOver = false;
        public static UInt64 lpRoleId = 0;
        /// <summary>
        /// Only destroys LocalPlayerRoot; the static fields here are reset by Clear, not by this
        /// call.
        /// </summary>
        public static void ClearData()
        {
            LocalPlayerRoot.Destroy();
        }

        /// <summary>
        /// Some of the order matters. buffCache is cleared before it is dropped, and
        /// ClearTopHatredObject runs on props before props is nulled, because afterwards it is no
        /// longer reachable from here. Pet skins are unloaded and their transforms destroyed before
        /// petsData is emptied. The cleared signal fires last, so listeners see the reset values,
        /// including a null localPlayer.
        /// </summary>
        public static void Clear()
        {
            if (buffCache != null)
            {
                buffCache.Clear();
                buffCache = null;
            }
             
            skillCache = null;
            awakenProgress = 0;            
            playerCode = 0;
            skillStatus = null;
            if (props != null)
            {
                props.ClearTopHatredObject();
            }
            props = null;
            _backboard = null;
            if (petPosIndexList != null)
            {
                // Clear empties the list rather than zeroing it, so InitPetPosList must run again
                // before SetPosIndex can succeed.
                petPosIndexList.Clear();
            }
         
            if (petsData != null)
            {
                for(int i = 0;i < petsData.Count;i++)
                {
                    EntitySkinManager.Instance.UnLoad(petsData[i].skin);
                    if(petsData[i].trans != null)
                    {
                        UnityEngine.Object.Destroy(petsData[i].trans);
                    }

                }
                petsData.Clear();
            }           
            if (playerModel != null)
            {
                EntitySkinManager.Instance.UnLoad(playerModel);
                playerModel = null;
            }
          
            Game.Sig.GameData.emit_LPersistentData_Cleared.Invoke();
        }

        public static void ClearPreMap()
        {
            preMapId = 0;
        }

        public static void ClearPetPosList()
        {
            ResetPetPosList();
        }

        public static void InitPetPosList()
        {
            // Appends PetMaxCount zeros to whatever is already in the list, so it expects an empty
            // list, for example right after Clear.
            for (int i = 0; i < PetMaxCount; i++)
            {
                petPosIndexList.Add(0);
            }
        }

        /// <summary>
        /// 重设位置表
        /// </summary>
        private static void ResetPetPosList()
        {
        }

        /// <summary>
        /// 空的位置序号
        /// </summary>
        public static int SparePosIndex()
        {
            // Returns the first index that holds 0, or -1 when every slot holds a pet code or the
            // list is empty. With codes [5, 0, 7] it returns 1.
            for (int i = 0; i < petPosIndexList.Count; i++)
            {
                if (petPosIndexList[i] == 0)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// 设置位置序号
        /// </summary>
        public static bool SetPosIndex(UInt64 petCode, int index)
        {
            // Succeeds only for an in-range index whose slot still holds 0, so an occupied slot is
            // never overwritten; the caller learns this from the false result.
            if (index >= 0 && index < petPosIndexList.Count && petPosIndexList[index] == 0)
            {
                petPosIndexList[index] = petCode;
                return true;
            }
            return false;
        }

        /// <summary>
        /// 尝试获取位置
        /// </summary>
        public static int TryGetPosIndex(UInt64 petCode)
        {
            // A linear search that returns the lowest index holding petCode, or -1. Searching for
            // 0 finds the first free slot, the same as SparePosIndex.
            for (int i = 0; i < petPosIndexList.Count; i++)
            {
                if (petPosIndexList[i] == petCode)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// 删除位置宠物信息
        /// </summary>
        public static void RemovePosIndex(int index)
        {
            // Out-of-range indexes, including the -1 the lookup helpers return, are ignored, so a
            // TryGetPosIndex result can be passed straight in.
            if (index < petPosIndexList.Count && index >= 0)
            {
                petPosIndexList[index] = 0;
            }
        }

        /// <summary>
        /// 获得输出生存比
        /// <param>伤害</param>
        /// <param>生存</param>
        /// </summary>
        public static void GetDamageSurvival(out float damage, out float survival)
        {
            damage = GetDamage();
            survival = GetSurvival();
        }

        public static float GetSurvival()
        {
            // Returns 0 with no props, for example after Clear.
            if (props == null)
                return 0;

            float dodge = props.GetBattleProp(AllBattleProp.Dodge);
            float parry = props.GetBattleProp(AllBattleProp.Parry);
            float block = props.GetBattleProp(AllBattleProp.Block);
            float blockfactor = props.GetBattleProp(AllBattleProp.Blockfactor);

            float phx_hp = props.GetBattleProp(AllBattleProp.PriProp_HP);
            float avgResist = GetAvgResist();

            // Effective health: HP is raised by each avoidance layer, with dodge and parry counted
            // at half and block weighted by blockfactor at half. Example: HP 1000, average resist
            // 0.5, dodge 0.2, parry and block 0 gives 1000 / 0.5 / 0.9 ≈ 2222. A term that makes a
            // divisor 0 gives float infinity, not an exception.
            return phx_hp / (1 - avgResist) / (1 - dodge * 0.5f) / (1 - parry * 0.5f) / (1 - block * blockfactor * 0.5f);
        }

        /*计算角色输出伤害*/

        public static float GetDamage()
        {
            if (props == null)
                return 0;

            float holyAttack = props.GetBattleProp(AllBattleProp.Holydamage);
            float physicalAttack = props.GetBattleProp(AllBattleProp.PriProp_PhysicalAttack);
            float shadowDamage = props.GetBattleProp(AllBattleProp.Shadowdamage);
            float elementDamage = props.GetBattleProp(AllBattleProp.Elementdamage);
            // All four damage types count equally before the multipliers are applied.
            float phx_damage = holyAttack + physicalAttack + shadowDamage + elementDamage;
            float attackSpeed = props.GetBattleProp(AllBattleProp.Attackspeed);
            float critical = props.GetBattleProp(AllBattleProp.Critical);
            float criticalfactor = props.GetBattleProp(AllBattleProp.Criticalfactor);
            float anger = props.GetBattleProp(AllBattleProp.HurtMaster);

            float coolspeed = props.GetBattleProp(AllBattleProp.Coolspeed);
            float energysave = props.GetBattleProp(AllBattleProp.EnergySave);

            // Each rate adds as one plus the rate. Example: damage 100, attack speed 0.2, critical
            // 0.5 with factor 1 and all others 0 gives 100 × 1.2 × 1.5 = 180.
            return phx_damage * (1 + attackSpeed) * (1 + critical * criticalfactor) * (1 + coolspeed) * (1 + energysave) * (1 + anger);
        }

        /// <summary>
        /// All four damage types share this divisor; a defence equal to it halves the share of
        /// damage left unresisted.
        /// </summary>
        const float physicalDefArg = 1280;
        const float HolyDefArg = 1280;
        const float shadowDefArg = 1280;
        const float elementDefArg = 1280;

        /// <summary>
        /// Reads props without a null check; GetSurvival, its only caller in this class, has
        /// already returned 0 when props is null.
        /// </summary>
        private static float GetAvgResist()
        {
            float physicalResist = props.GetBattleProp(AllBattleProp.Physicalresist);
            float holyResist = props.GetBattleProp(AllBattleProp.Holyresist);
            float shadowResist = props.GetBattleProp(AllBattleProp.Shadowresist);
            float elementResist = props.GetBattleProp(AllBattleProp.Elementresist);
            float physicalDef = props.GetBattleProp(AllBattleProp.PriProp_PhysicalDefence);
            // Holy, shadow and element all read the magic defence prop, so only physical defence
            // differs between the four types.
            float holyDef = props.GetBattleProp(AllBattleProp.PriProp_MagicDefence);
            float shadowDef = props.GetBattleProp(AllBattleProp.PriProp_MagicDefence);
            float elementDef = props.GetBattleProp(AllBattleProp.PriProp_MagicDefence);

            // Folds defence into resistance by dividing the unresisted share 1 − r by 1 + def /
            // 1280. With r 0.2 and def 1280: 1 − 0.8 / 2 = 0.6.
            physicalResist = 1 - ((1 - physicalResist) / (1 + physicalDef / physicalDefArg));
            holyResist = 1 - ((1 - holyResist) / (1 + holyDef / HolyDefArg));
            shadowResist = 1 - ((1 - shadowResist) / (1 + shadowDef / shadowDefArg));
            elementResist = 1 - ((1 - elementResist) / (1 + elementDef / elementDefArg));

            // A plain mean, so each damage type weighs a quarter whatever its share of the
            // incoming damage.
            float avgResist = (physicalResist + holyResist + shadowResist + elementResist) / 4;
            return avgResist;
        }   
    }
}
