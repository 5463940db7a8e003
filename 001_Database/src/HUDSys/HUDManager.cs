/*
 * Keeps one HUD entry (HUDData) per host entity in mHUDHeap and routes game events and HUD
 * requests to the matching entry, found by host code. Initialize subscribes to game signals:
 * death, scene and map changes, revival, target changes and attribute changes add, remove or
 * update entries. If the UI module from HUDPanel.Instance is not yet available, character and
 * plant additions are queued as Func<bool> actions in mHUDChaceMachine, and so are title and hide
 * requests. Refrash updates every entry and then calls mHUDChaceMachine.Refrash. Combat and buff
 * messages first make sure the target has an entry, creating one for a living Monster, then pass
 * text, color and OR-ed eHUDCombatMsgType flags to that entry.
 */
using Common;
namespace HUDSys
{
    using Database;
    using PelnoTra;
    using System;
    using System.Collections.Generic;
    using PelroTo;
    using UnityEngine;

    public class HUDManager : Singleton<HUDManager>, IHUDManager
    {
        /// <summary>
        /// Holds the deferred Func&lt;bool&gt; actions queued by AddHUD, HideHUD and SetTitle; it
        /// is driven only from the end of Refrash.
        /// </summary>
        private HUDChaceMachine mHUDChaceMachine = new HUDChaceMachine();
        /// <summary>
        /// Pets added on entering mount state and removed on exiting it; Pet_slot_PetEntityInited
        /// adds no HUD for a pet in this list.
        /// </summary>
        private List<Pet> mPetList = new List<Pet>();
        /// <summary>
        /// Code of the last target that was a Monster in world state; it changes only when the new
        /// target is a monster, so PlayerCurTarget can lag behind the real target.
        /// </summary>
        private ulong mOldTarget;
        /// <summary>
        /// Static and fetched lazily from HUDPanel.Instance; while it is null, character and plant
        /// additions are deferred rather than added. BackToLoginClearData resets it to null.
        /// </summary>
        private static IHUDUIModule mIHUDUIModule;
        /// <summary>
        /// Entries are found by linear scan on HostCode or host reference; the add methods check
        /// for an existing entry first, and the remove methods drop only the first match.
        /// </summary>
        private List<HUDData> mHUDHeap = new List<HUDData>();

        public static IHUDManager GetInstance
        {
            get
            {
                // Each access retries fetching the UI module if an earlier attempt left it null.
                if (mIHUDUIModule == null)
                {
                    mIHUDUIModule = HUDPanel.Instance();
                }
                return Singleton<HUDManager>.Instance;
            }
        }

        /// <summary>
        /// Releases every entry before emptying the list; queued actions in mHUDChaceMachine are
        /// not touched here.
        /// </summary>
        private void Clear()
        {
            if (this.mHUDHeap.Count > 0)
            {
                for (int i = 0; i < this.mHUDHeap.Count; i++)
                {
                    this.mHUDHeap[i].Release();
                }
            }
            this.mHUDHeap.Clear();
        }

        /// <summary>
        /// Refreshes the title through HUDBase first, then forwards the int attribute change to
        /// every entry, whatever its host.
        /// </summary>
        private void CharactorTitleChanged(Character character, RolebaseAttribute type, int value, bool relativeValue)
        {
            Singleton<HUDBase>.Instance.RefrashTitle(character, type);
            for (int i = 0; i < this.mHUDHeap.Count; i++)
            {
                this.mHUDHeap[i].Property_slot_AttributeChange_int(character, type, value, relativeValue);
            }
        }

        /// <summary>
        /// Works in one of two modes. With damageHp non-null, only the element at index produces a
        /// message, and an index outside damageHp produces nothing. With damageHp null, every
        /// attackResult element produces one message with zero damage. The flags passed on are the
        /// result type OR-ed with the relationship flag and the left/right flag. Example: damageHp
        /// of 3 items, attackResult of 2 items and index 2 give damage damageHp[2] with result type
        /// 0.
        /// </summary>
        public void CombatMsg(Entity user, Entity target, List<uint> attackResult, List<int> damageHp, int damageBack = 0, int index = -1)
        {
            if (target == null)
            {
                return;
            }
            // A target with no entry gets one only through CreateHUDForMonsterInCombat; for any
            // other target, the message is dropped.
            if ((this.mHUDHeap.Find(delegate (HUDData item) {
                return item.HostCode == target.code;
            }) == null) && (this.CreateHUDForMonsterInCombat(target) == null))
            {
                return;
            }
            Pet pet = user as Pet;
            // True only for a local pet of type SystemPet; the text and color builders both
            // receive it.
            bool isLocalPet = (pet != null) && (pet.IsLocal() && (pet.petType == PetType.SystemPet));
            // Null when the target is not a Character; it is passed to JudgeRelationship as is.
            Character character = target as Character;
            eHUDCombatMsgType combatType = Singleton<HUDBase>.Instance.JudgeRelationship(character);
            eHUDCombatMsgType anotherType = Singleton<HUDBase>.Instance.JudgeIsLeft(user, target) ? eHUDCombatMsgType.OnUserLeft : eHUDCombatMsgType.OnUserRight;
            if (damageHp != null)
            {
                // A non-null but empty damage list ends here and does not fall back to
                // attackResult.
                if (damageHp.Count == 0)
                {
                    return;
                }
                if ((index >= 0) && (index < damageHp.Count))
                {
                    int combatMsgType = 0;
                    // When attackResult is null or shorter than index+1, the result type stays 0.
                    if ((attackResult != null) && (index < attackResult.Count))
                    {
                        combatMsgType = (int) attackResult[index];
                    }
                    string msgText = Singleton<HUDBase>.Instance.AnalyzeCombatMsg(damageHp[index], combatMsgType, isLocalPet);
                    Color color = Singleton<HUDBase>.Instance.AnalyzerCombatMsgColor(damageHp[index], user, target, isLocalPet, combatMsgType);
                    this.SetCombatMsg(msgText, color, target.code, (eHUDCombatMsgType) (combatMsgType | ((int) combatType) | ((int) anotherType)));
                }
            }
            else if (attackResult != null)
            {
                for (int i = 0; i < attackResult.Count; i++)
                {
                    int type = (int) attackResult[i];
                    string msgText = Singleton<HUDBase>.Instance.AnalyzeCombatMsg(0, (int) attackResult[i], isLocalPet);
                    // Color is computed with zero damage and result type -1 for every entry, while
                    // the text uses the actual result type.
                    Color color = Singleton<HUDBase>.Instance.AnalyzerCombatMsgColor(0, user, target, isLocalPet, -1);
                    this.SetCombatMsg(msgText, color, target.code, (eHUDCombatMsgType) (type | ((int) combatType) | ((int) anotherType)));
                }
            }
        }

        /// <summary>
        /// Only a living Monster gets an entry here. The result is what lookup finds right after
        /// AddHUD, so a null return tells the caller that no entry exists yet.
        /// </summary>
        private HUDData CreateHUDForMonsterInCombat(Entity target)
        {
            if (target == null)
            {
                return null;
            }
            if (target is Monster)
            {
                Monster monster = target as Monster;
                if (monster.IsDead())
                {
                    return null;
                }
                this.AddHUD(monster);
                return this.FindHUDData(monster);
            }
            return null;
        }

        /// <summary>
        /// Every handler added here is removed in Uninitialize with a matching delegate; a new
        /// subscription needs its removal there as well.
        /// </summary>
        public override void Initialize()
        {
            Game.Sig.pet.slot_EnterSleepState += new Game.SigDef.EnterSleepState(this.Pet_slot_EnterSleepState);
            Game.Sig.scene.slot_RoleDead += new Game.SigDef.RoleDead(this.Scene_slot_RoleDead);
            Game.Sig.scene.slot_EnterScene += new Game.SigDef.EnterScene(this.Scene_slot_EnterScene);
            Game.Sig.scene.slot_RequestChangeMap += new Game.SigDef.RequestChangeMap(this.Scene_slot_RequestChangeMap);
            Game.Sig.property.slot_AttributeChange_int += new Game.SigDef.AttributeChange_int(this.CharactorTitleChanged);
            Game.Sig.player.slot_PlayerRevived += new Game.SigDef.PlayerRevived(this.Player_slot_PlayerRevived);
            Game.Sig.player.slot_PlayerTargetChanged += new Game.SigDef.PlayerTargetChanged(this.Player_slot_PlayerTargetChanged);
            Game.Sig.property.slot_AttributeChange_float += new Game.SigDef.AttributeChange_float(this.Property_slot_AttributeChange_float);
            Game.Sig.property.slot_AttributeChange_str += new Game.SigDef.AttributeChange_str(this.Property_slot_AttributeChange_str);
        }

        private void Npc_slot_NPCEntityInited(Npc npc)
        {
            this.AddHUD(npc);
        }

        /// <summary>
        /// Moving the pet into mPetList keeps a later entity-init signal from re-adding its HUD
        /// while mounted.
        /// </summary>
        private void Pet_slot_EnterMountState(Pet pet)
        {
            this.RemoveHUD(pet);
            this.mPetList.Add(pet);
        }

        private void Pet_slot_EnterSleepState(Pet pet)
        {
            this.RemoveHUD(pet);
        }

        /// <summary>
        /// Re-adds the HUD and takes the pet out of mPetList, so later init signals for it add a
        /// HUD again.
        /// </summary>
        private void Pet_slot_ExitMountState(Pet pet)
        {
            this.AddHUD(pet);
            this.mPetList.Remove(pet);
        }

        private void Pet_slot_PetEntityInited(Pet pet)
        {
            if (!this.mPetList.Contains(pet))
            {
                this.AddHUD(pet);
            }
        }

        /// <summary>
        /// A dead role loses its entry; Player_slot_PlayerRevived adds players back.
        /// </summary>
        private void Scene_slot_RoleDead(Character owner, Character.DeadInfo deadMsg)
        {
            this.RemoveHUD(owner);
        }

        /// <summary>
        /// Map change requests clear all entries, so the local player's HUD is rebuilt here when a
        /// scene is entered.
        /// </summary>
        private void Scene_slot_EnterScene(int mapid)
        {
            LocalPlayer localPlayer = GameUtil.GetLocalPlayer();
            if (localPlayer != null)
            {
                this.AddHUD(localPlayer);
            }
        }

        private void Scene_slot_RequestChangeMap(string name)
        {
            this.Clear();
        }

        /// <summary>
        /// Updates entries from last to first, skipping null slots, then runs the queued actions.
        /// It then clears IsTriggerCheckFT, so a flag set by TriggerRefrashHUDType lasts through
        /// one Refrash pass.
        /// </summary>
        public void Refrash()
        {
            if (this.mHUDHeap.Count > 0)
            {
                for (int i = this.mHUDHeap.Count - 1; i >= 0; i--)
                {
                    if (this.mHUDHeap[i] != null)
                    {
                        this.mHUDHeap[i].Update();
                    }
                }
            }
            this.mHUDChaceMachine.Refrash();
            Singleton<HUDBase>.Instance.IsTriggerCheckFT = false;
        }

        /// <summary>
        /// Unsubscribes, releases all entries and destroys the HUD singletons this manager relies
        /// on.
        /// </summary>
        public override void Uninitialize()
        {
            Game.Sig.scene.slot_RoleDead -= new Game.SigDef.RoleDead(this.Scene_slot_RoleDead);
            Game.Sig.scene.slot_EnterScene -= new Game.SigDef.EnterScene(this.Scene_slot_EnterScene);
            Game.Sig.scene.slot_RequestChangeMap -= new Game.SigDef.RequestChangeMap(this.Scene_slot_RequestChangeMap);
            Game.Sig.property.slot_AttributeChange_int -= new Game.SigDef.AttributeChange_int(this.CharactorTitleChanged);
            Game.Sig.player.slot_PlayerRevived -= new Game.SigDef.PlayerRevived(this.Player_slot_PlayerRevived);
            Game.Sig.pet.slot_EnterSleepState -= new Game.SigDef.EnterSleepState(this.Pet_slot_EnterSleepState);
            Game.Sig.player.slot_PlayerTargetChanged -= new Game.SigDef.PlayerTargetChanged(this.Player_slot_PlayerTargetChanged);
            Game.Sig.property.slot_AttributeChange_float -= new Game.SigDef.AttributeChange_float(this.Property_slot_AttributeChange_float);
            Game.Sig.property.slot_AttributeChange_str -= new Game.SigDef.AttributeChange_str(this.Property_slot_AttributeChange_str);
            this.Clear();
            Singleton<HUDWarehouse>.Destroy();
            Singleton<HUDBase>.Destroy();
            Singleton<HUDSchemeManager>.Destroy();
            Singleton<HUDCombatUIMgr>.Destroy();
        }

        /// <summary>
        /// Adds a HUD only when the monster's Cfgmonster record exists and its MonsterType equals
        /// 1.
        /// </summary>
        private void Monster_slot_MonsterEntityInited(Monster monster)
        {
            if (monster != null)
            {
                Cfgmonster monsterAttribute = Cfgmonster.Get(monster.id);
                if ((monsterAttribute != null) && (monsterAttribute.MonsterType == 1))
                {
                    this.AddHUD(monster);
                }
            }
        }

        private void Entity_slot_EntityUninitialize(Entity entity)
        {
            this.RemoveHUD(entity.code);
        }

        /// <summary>
        /// Nulling the module means the next GetInstance or AddHUD fetches the panel again before
        /// adding entries directly.
        /// </summary>
        public void BackToLoginClearData()
        {
            this.Clear();
            Singleton<HUDCombatUIMgr>.Instance.Clear();
            Singleton<HUDWarehouse>.Instance.Uninitialize();
            mIHUDUIModule = null;
        }

        /// <summary>
        /// Only freeze, slowdown, silence and dizzy map to text. Any other buff type leaves val
        /// empty and returns without a message. The entry check matches CombatMsg.
        /// </summary>
        public void BuffStateMsg(BuffEffectType buffType, Character target)
        {
            if (target == null)
            {
                return;
            }
            if ((this.mHUDHeap.Find(delegate (HUDData item) {
                return item.HostCode == target.code;
            }) == null) && (this.CreateHUDForMonsterInCombat(target) == null))
            {
                return;
            }
            string val = "";
            bool onUserLeft = true;
            switch (buffType)
            {
                case BuffEffectType.BuffEffectFreeze:
                    val = HUDConstVariable.HUDCombatMsgTypeResLib[eHUDCombatMsgType.Frozen];
                    onUserLeft = true;
                    break;
                case BuffEffectType.BuffEffectSlowdown:
                    val = HUDConstVariable.HUDCombatMsgTypeResLib[eHUDCombatMsgType.Slow];
                    onUserLeft = true;
                    break;
                case BuffEffectType.BuffEffectSilence:
                    val = HUDConstVariable.HUDCombatMsgTypeResLib[eHUDCombatMsgType.NoMagic];
                    onUserLeft = true;
                    break;
                case BuffEffectType.BuffEffectDizzy:
                    val = HUDConstVariable.HUDCombatMsgTypeResLib[eHUDCombatMsgType.Dizziness];
                    onUserLeft = true;
                    break;
            }
            if (string.IsNullOrEmpty(val))
            {
                return;
            }
            eHUDCombatMsgType combatMsgType = eHUDCombatMsgType.BuffEffect;
            // onUserLeft is true on every path that reaches here, so buff text is always marked
            // OnUserLeft.
            if (onUserLeft)
            {
                combatMsgType |= eHUDCombatMsgType.OnUserLeft;
            }
            this.SetCombatMsg(val, Color.white, target.code, combatMsgType);
        }

        public Camera HUDSceneCamera
        {
            get => 
                Singleton<HUDBase>.Instance.HUDSceneCamera;
            set => 
                Singleton<HUDBase>.Instance.HUDSceneCamera = value;
        }

        /// <summary>
        /// Forwards to HUDSchemeManager, which owns the created scheme.
        /// </summary>
        public HUDScheme CreateHUDScheme(string name)
        {
            return Singleton<HUDSchemeManager>.Instance.AddHUDScheme(name);
        }

        /// <summary>
        /// Static shortcut to AddHUD(Character) on the singleton.
        /// </summary>
        public static bool Add(Character character)
        {
            return Singleton<HUDManager>.Instance.AddHUD(character);
        }

        /// <summary>
        /// An existing entry only gets its host refreshed, and the call returns false. With the
        /// module present, the entry is added at once and the call returns true. Otherwise the
        /// module is fetched, but the add is still queued and the call returns false, even when the
        /// fetch just succeeded. The entry then appears on the next Refrash.
        /// </summary>
        public bool AddHUD(Character character)
        {
            HUDData hUDData = this.FindHUDData(character);
            if (hUDData != null)
            {
                hUDData.RefrashHost(character);
                return false;
            }
            Func<bool> act = null;
            if (mIHUDUIModule != null)
            {
                this.mHUDHeap.Add(new HUDDataCharacter(character));
                return true;
            }
            if (mIHUDUIModule == null)
            {
                mIHUDUIModule = HUDPanel.Instance();
            }
            act = () => {
                if (mIHUDUIModule != null)
                {
                    // Checking again when the action runs keeps a duplicate out if another path
                    // added the entry after it was queued.
                    if (this.FindHUDData(character) == null)
                    {
                        this.mHUDHeap.Add(new HUDDataCharacter(character));
                    }
                    // Returns true once the module is present, even when no entry was added
                    // because one already existed.
                    return true;
                }
                return false;
            };
            this.mHUDChaceMachine.AddChaceAction(act);
            return false;
        }

        /// <summary>
        /// Same immediate-or-deferred flow as the Character overload, except that entries are
        /// matched by PlantTrans reference rather than host code.
        /// </summary>
        public bool AddHUD(PlantTrans plant)
        {
            Func<bool> act = null;
            HUDData hUDData = this.FindHUDData(plant);
            if (hUDData == null)
            {
                if (mIHUDUIModule != null)
                {
                    this.mHUDHeap.Add(new HUDDataPlantTrans(plant));
                    return true;
                }
                if (mIHUDUIModule == null)
                {
                    mIHUDUIModule = HUDPanel.Instance();
                }
                act = () => {
                    if (mIHUDUIModule != null)
                    {
                        if (this.FindHUDData(plant) == null)
                        {
                            this.mHUDHeap.Add(new HUDDataPlantTrans(plant));
                        }
                        return true;
                    }
                    return false;
                };
                this.mHUDChaceMachine.AddChaceAction(act);
                return false;
            }
            (hUDData as HUDDataPlantTrans).PlantTrans = plant;
            return false;
        }

        /// <summary>
        /// An entity that is neither a character nor a plant gets a plain entry, matched by code.
        /// </summary>
        public bool AddHUD(Entity entity)
        {
            // No module check and no deferral; the entry is added at once unless the code is
            // already present.
            if (this.FindHUDData(entity.code) != null)
            {
                return false;
            }
            this.mHUDHeap.Add(new HUDDataEntity(entity));
            return true;
        }

        public bool RemoveHUD(Entity entity)
        {
            return this.RemoveHUD(entity.code);
        }

        public static bool Delete(Character character)
        {
            return Singleton<HUDManager>.Instance.RemoveHUD(character);
        }

        /// <summary>
        /// Matches by Host reference rather than code, removes only the first match and returns
        /// false on every path.
        /// </summary>
        public bool RemoveHUD(Character character)
        {
            if (this.mHUDHeap.Count > 0)
            {
                for (int i = 0; i < this.mHUDHeap.Count; i++)
                {
                    if (this.mHUDHeap[i].Host == character)
                    {
                        this.mHUDHeap[i].Release();
                        this.mHUDHeap[i] = null;
                        this.mHUDHeap.RemoveAt(i);
                        return false;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Code 0 never matches; otherwise the first entry with that HostCode is released and
        /// removed.
        /// </summary>
        public bool RemoveHUD(ulong code)
        {
            if (code != 0L)
            {
                if (this.mHUDHeap.Count > 0)
                {
                    for (int i = 0; i < this.mHUDHeap.Count; i++)
                    {
                        if (this.mHUDHeap[i].HostCode == code)
                        {
                            this.mHUDHeap[i].Release();
                            this.mHUDHeap[i] = null;
                            this.mHUDHeap.RemoveAt(i);
                            return false;
                        }
                    }
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Only HUDDataPlantTrans entries are compared, by reference to the plant.
        /// </summary>
        public bool RemoveHUD(PlantTrans plant)
        {
            if (this.mHUDHeap.Count > 0)
            {
                for (int i = 0; i < this.mHUDHeap.Count; i++)
                {
                    if ((this.mHUDHeap[i] is HUDDataPlantTrans) && ((this.mHUDHeap[i] as HUDDataPlantTrans).PlantTrans == plant))
                    {
                        this.mHUDHeap[i].Release();
                        this.mHUDHeap[i] = null;
                        this.mHUDHeap.RemoveAt(i);
                        return false;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Looks up by the character's code; a null character or a missing entry does nothing.
        /// </summary>
        public bool RefrashHUD(Character character)
        {
            HUDData hUDData;
            if (character == null)
            {
                return false;
            }
            if ((hUDData = this.FindHUDData(character.code)) != null)
            {
                hUDData.Refrash();
            }
            return false;
        }

        public bool RefrashHUD(ulong code)
        {
            HUDData hUDData;
            if ((hUDData = this.FindHUDData(code)) != null)
            {
                hUDData.Refrash();
            }
            return false;
        }

        /// <summary>
        /// Each entry takes its hide state from its scheme's Hide, and an entry without a scheme is
        /// hidden.
        /// </summary>
        private void RefrashAllHUDHideProterty()
        {
            if (this.mHUDHeap.Count > 0)
            {
                for (int i = 0; i < this.mHUDHeap.Count; i++)
                {
                    HUDData data = this.mHUDHeap[i];
                    if (data != null)
                    {
                        bool hide = (data.Scheme != null) ? data.Scheme.Hide : true;
                        data.ForceHide(hide);
                    }
                }
            }
        }

        private void Player_slot_PlayerEntityInited(Player player)
        {
            this.AddHUD(player);
        }

        private void Player_slot_PlayerRevived(Player player)
        {
            if (player != null)
            {
                this.AddHUD(player);
            }
        }

        /// <summary>
        /// The old target's entry is removed only if that code is still a Monster in world state. A
        /// new monster target is remembered and added. Every entry then hears about the new target
        /// code. If the new target is not a monster, mOldTarget keeps the old code, and a later
        /// change tries that removal again, which then finds nothing.
        /// </summary>
        private void Player_slot_PlayerTargetChanged(ulong targetCode)
        {
            if (GameUtil.GetEntityFromWorldState<Monster>(this.mOldTarget) != null)
            {
                this.RemoveHUD(this.mOldTarget);
            }
            Monster entityFromWorldState = GameUtil.GetEntityFromWorldState<Monster>(targetCode);
            if (entityFromWorldState != null)
            {
                this.mOldTarget = targetCode;
                this.AddHUD(entityFromWorldState);
            }
            for (int i = 0; i < this.mHUDHeap.Count; i++)
            {
                this.mHUDHeap[i].Player_slot_PlayerTargetChanged(targetCode);
            }
        }

        private void Property_slot_AttributeChange_float(Character owner, RolebaseAttribute type, float value)
        {
            for (int i = 0; i < this.mHUDHeap.Count; i++)
            {
                this.mHUDHeap[i].Property_slot_AttributeChange_float(owner, type, value);
            }
        }

        private void Property_slot_AttributeChange_str(Character owner, RolebaseAttribute type, string value)
        {
            for (int i = 0; i < this.mHUDHeap.Count; i++)
            {
                this.mHUDHeap[i].Property_slot_AttributeChange_str(owner, type, value);
            }
        }

        /// <summary>
        /// Last monster target, not necessarily the current one.
        /// </summary>
        public ulong PlayerCurTarget =>
            this.mOldTarget;

        /// <summary>
        /// Always queued, keyed by character. The action returns false while the character is null
        /// or has no entry, and hides or shows the entry once it exists.
        /// </summary>
        public void HideHUD(Character character, bool isHide)
        {
            Func<bool> action = null;
            action = () => {
                if (character == null)
                {
                    return false;
                }
                HUDData hUDData = this.FindHUDData(character.code);
                if (hUDData != null)
                {
                    hUDData.ForceHide(isHide);
                    return true;
                }
                return false;
            };
            this.mHUDChaceMachine.AddChaceAction(character, action);
        }

        /// <summary>
        /// Returns the first entry whose HostCode equals code, or null.
        /// </summary>
        private HUDData FindHUDData(ulong code)
        {
            if (this.mHUDHeap.Count > 0)
            {
                for (int i = 0; i < this.mHUDHeap.Count; i++)
                {
                    if (this.mHUDHeap[i].HostCode == code)
                    {
                        return this.mHUDHeap[i];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Null-safe lookup by the character's code.
        /// </summary>
        private HUDData FindHUDData(Character character)
        {
            if (character != null)
            {
                ulong code = character.code;
                if (this.mHUDHeap.Count > 0)
                {
                    for (int i = 0; i < this.mHUDHeap.Count; i++)
                    {
                        if (this.mHUDHeap[i].HostCode == code)
                        {
                            return this.mHUDHeap[i];
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Matches HUDDataPlantTrans entries by plant reference; a null plant returns null.
        /// </summary>
        private HUDData FindHUDData(PlantTrans plant)
        {
            if (plant != null)
            {
                if (this.mHUDHeap.Count > 0)
                {
                    for (int i = 0; i < this.mHUDHeap.Count; i++)
                    {
                        if ((this.mHUDHeap[i] is HUDDataPlantTrans) && ((this.mHUDHeap[i] as HUDDataPlantTrans).PlantTrans == plant))
                        {
                            return this.mHUDHeap[i];
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The flag stays set until the end of the next Refrash.
        /// </summary>
        public void TriggerRefrashHUDType()
        {
            Singleton<HUDBase>.Instance.IsTriggerCheckFT = true;
        }

        /// <summary>
        /// Fetches the panel directly each time rather than using the cached module.
        /// </summary>
        public void ShutDown(bool value)
        {
            IHUDUIModule module = HUDPanel.Instance();
            if (module != null)
            {
                module.ShutDown(value);
            }
        }

        /// <summary>
        /// Updates the current scheme's hidden types, then reapplies hide state to every entry.
        /// </summary>
        public void AddHideType(params eHUDDataType[] hudTypes)
        {
            foreach (eHUDDataType type in hudTypes)
            {
                Singleton<HUDSchemeManager>.Instance.CurrentScheme.HideHUDType(type);
            }
            this.RefrashAllHUDHideProterty();
        }

        public void CancelHideType(params eHUDDataType[] hudTypes)
        {
            foreach (eHUDDataType type in hudTypes)
            {
                Singleton<HUDSchemeManager>.Instance.CurrentScheme.CancelHideHUDType(type);
            }
            this.RefrashAllHUDHideProterty();
        }

        /// <summary>
        /// Clears the current scheme's hidden types, then reapplies hide state to every entry.
        /// </summary>
        public void ClearHideTypeList()
        {
            Singleton<HUDSchemeManager>.Instance.CurrentScheme.ClearAllHideHUDType();
            this.RefrashAllHUDHideProterty();
        }

        /// <summary>
        /// Delivers to the first entry with a matching HostCode; with no match, the message is
        /// dropped.
        /// </summary>
        public void SetCombatMsg(string val, Color color, ulong code, eHUDCombatMsgType combatMsgType)
        {
            if (this.mHUDHeap.Count > 0)
            {
                HUDData data = this.mHUDHeap.Find(delegate (HUDData item) {
                    return item.HostCode == code;
                });
                if (data != null)
                {
                    data.SetString(val, color, combatMsgType);
                }
            }
        }

        /// <summary>
        /// Shown only within 20 units of the local player on the 2D position. Example: a character
        /// 25 units away gets no dialogue.
        /// </summary>
        public void SetDialogueBox(Character character, string context, float time)
        {
            LocalPlayer localPlayer;
            HUDData data;
            if (character != null)
            {
                localPlayer = GameUtil.GetLocalPlayer();
                if ((localPlayer != null) && ((localPlayer.position2d - character.position2d).magnitude <= 20f))
                {
                    if ((character != null) && ((data = this.FindHUDData(character.code)) != null))
                    {
                        data.SetDialogue(context, time);
                    }
                }
            }
        }

        /// <summary>
        /// Distance uses the local player's 3D position against the plant's rootPosition, with the
        /// same 20-unit limit; the dialogue lasts 3 seconds by default.
        /// </summary>
        public void SetDialogueBox(PlantTrans plant, string context, float time = 3f)
        {
            LocalPlayer localPlayer;
            if (plant != null)
            {
                localPlayer = GameUtil.GetLocalPlayer();
                if ((localPlayer != null) && ((localPlayer.position - plant.rootPosition).magnitude <= 20f))
                {
                    HUDData data = this.FindHUDData(plant);
                    if (data != null)
                    {
                        data.SetDialogue(context, time);
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing when the character is null or has no entry.
        /// </summary>
        public void SetInt(Character character, eHUDElement element, int value)
        {
            HUDData data;
            if ((character != null) && ((data = this.FindHUDData(character.code)) != null))
            {
                data.SetInt(value, element);
            }
        }

        /// <summary>
        /// Same 20-unit 2D distance limit as SetDialogueBox.
        /// </summary>
        public void SetPliz(Character character, int plizID, float time)
        {
            LocalPlayer localPlayer;
            HUDData data;
            if (character != null)
            {
                localPlayer = GameUtil.GetLocalPlayer();
                if ((localPlayer != null) && ((localPlayer.position2d - character.position2d).magnitude <= 20f))
                {
                    if ((character != null) && ((data = this.FindHUDData(character.code)) != null))
                    {
                        data.SetPliz(plizID, time);
                    }
                }
            }
        }

        public void SetSprite(Character character, eHUDElement element, string value)
        {
            HUDData data;
            if ((character != null) && ((data = this.FindHUDData(character.code)) != null))
            {
                data.SetSprite(value, element);
            }
        }

        public void SetString(Character character, eHUDElement element, string value)
        {
            HUDData data;
            if ((character != null) && ((data = this.FindHUDData(character.code)) != null))
            {
                data.SetString(value, element);
            }
        }

        public void SetString(Character character, eHUDElement element, string value, Color color)
        {
            HUDData data;
            if ((character != null) && ((data = this.FindHUDData(character.code)) != null))
            {
                data.SetString(value, color, element);
            }
        }

        /// <summary>
        /// With an entry present, title text and sprite are set now. Otherwise an action is queued
        /// that returns false until the entry exists, then sets both.
        /// </summary>
        public void SetTitle(Character character, string title, Color styleColor, string styleSprite)
        {
            Func<bool> act = null;
            if (this.FindHUDData(character) == null)
            {
                act = () => {
                    if (this.FindHUDData(character) == null)
                    {
                        return false;
                    }
                    this.SetString(character, eHUDElement.Title, title, styleColor);
                    this.SetSprite(character, eHUDElement.Title, styleSprite);
                    return true;
                };
                this.mHUDChaceMachine.AddChaceAction(act);
            }
            else
            {
                this.SetString(character, eHUDElement.Title, title, styleColor);
                this.SetSprite(character, eHUDElement.Title, styleSprite);
            }
        }
    }
}
