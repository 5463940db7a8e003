/*
 * Builds and runs a pet entity that follows a host character, resolving the host by code, taking
 * stats and skills from the init info, pet config and the mount-and-pet manager, and steering a
 * local pet through a behavior tree each frame. InitializeCustom fixes the setup order: host,
 * controller, behavior tree, properties, skills, follow slot, signals, then mount, sleep and
 * reborn visuals. Sleep and death are read from the FSM state and from scene.deadCaches entries
 * matched by code and m_lifeIndex, with m_isSleep telling a sleep record from a death record. When
 * a local, living pet with a host is torn down, its skill cache, buff cache, skill component, skin
 * and transform are packed into a PetData in LPersistentData.petsData, and ReLoadCachedObject
 * takes them back by list position. Follow slots live in LPersistentData and GetMovePos turns the
 * slot number into a point beside the host.
 */
using System;
using System.Collections.Generic;
using Common;
using Database;
using PelroTo;
using PelroTo.VFX;
using PelnoTra.PetFSM;
using UnityEngine;
using Network.Messages;
using PelnoTra.PetBT;
using PelnoTra.VFX;
using MountAndPet;

namespace PelnoTra
{
    /// <summary>
    /// Character subclass for pets: its host link, sleep and mount states, follow slot and skills
    /// all sit on top of the base entity lifecycle.
    /// </summary>
    public class Pet : Character
    {
        /// <summary>
        /// Which model Cfgpet.showmodel picks for the show panel: Pet the pet model, else the mount model.
        /// </summary>
        public enum ShowModel
        {
            Pet = 1,
        }
        public const int PosYMark = 5;
        /// <summary>
        /// Base side spacing of follow slots; realInterval adds bodyRadius to it.
        /// </summary>
        public const float PosXInterval = 3f;
        public const float PosYInterval = 2f;
        /// <summary>
        /// VFX handles filled by PlayAppearVFX through a ref argument and stopped and cleared in
        /// HandleForMountUp.
        /// </summary>
        List<uint> m_appearVfxIds = new List<uint>();
        public int id;
        public PetType  petType = PetType.UnDefine;
        /// <summary>
        /// Follow-slot number, -1 while no slot is held; it is claimed through LPersistentData and
        /// read by GetMovePos.
        /// </summary>
        int m_posIndexId = -1;

        #region 重生
        //宠物重生获取波纹颜色
        public void DisplayRebornRing()
        {
            int rebornLevel = props.GetBaseProp<int>(RolebaseAttribute.PetReborn);
            if (petType == PetType.SystemPet && skin != null)
            {
                var pet = Cfgpet.Get(id);
                if (pet == null) return;
                // Level 0 keeps the config scale; otherwise reborn_scale is indexed from zero,
                // e.g. PetModelScale 1.2 with level 1 and reborn_scale[0] 1.5 gives 1.8.
                bodyScale = pet.PetModelScale * (rebornLevel == 0 ? 1 : pet.reborn_scale[rebornLevel - 1]);

                // The effect path is "VFX/" + reborn_effect + "_" + level, so each level needs its
                // own asset.
                skin.SetSkinPath(skin.GetSkinComponentsTypeBySlot((PelroTo.SlotTool.Slot)pet.reborn_effect_bone), "VFX/" + pet.reborn_effect + "_" + rebornLevel);
                if(mounted)
                {
                    // While mounted, and only when this pet is the local player's MountID, the
                    // same effect is also put on the local player's skin, in the slot type
                    // resolved from this pet's skin.
                    if(id == LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.MountID))
                    {
                        LPersistentData.localPlayer.skin.SetSkinPath(skin.GetSkinComponentsTypeBySlot((PelroTo.SlotTool.Slot)pet.reborn_effect_bone), "VFX/" + pet.reborn_effect + "_" + rebornLevel);
                    }
                }
            }
        }
        #endregion
        /// <summary>
        /// Setting this always restarts the wait timer; UpdateReadMount drops the flag once
        /// m_readForMountWait seconds have passed.
        /// </summary>
        public bool isReadyForMountOn
        {
            get
            {
                return m_isReadyForMountOn;
            }
            set
            {
                m_isReadyForMountOn = value;
                m_readyForMountTimeMark = 0f;
            }
        }
        bool m_isReadyForMountOn = false;
        float m_readyForMountTimeMark = 0;
        const float m_readForMountWait = 1f;
        /// <summary>
        /// Behavior-tree blackboard; it is erased whenever the pet changes to sleep, mount or death
        /// so stale move goals are dropped.
        /// </summary>
        PetBT.Blackboard m_blackboard = null;
        public PetBT.Blackboard blackboard
        {
            get { return m_blackboard; }
        }
        PetBT.PetBT m_behaviorTree = null;
        /// <summary>
        /// Host code kept apart from m_hostEntity so the host can be looked up again after the
        /// reference is cleared; 0 means no host.
        /// </summary>
        ulong m_hostCode = 0u;
        public ulong hostCode
        {
            get
            {
                return m_hostCode;
            }
        }
        Character m_hostEntity = null;
        public Character hostEntity
        {
            get
            {
                // Looks the host up again when the pet is in a scene, alive, holds a host code and
                // has no reference, or when the cached host's code no longer matches m_hostCode.
                // Each lookup also runs InitializeHostEntity, so reading this property can
                // register the pet with the host and change m_local.
                if (((scene != null) && !IsDead() && (m_hostEntity == null) && (m_hostCode != 0u)) 
                    || ((m_hostEntity != null) && (m_hostCode != 0u) && (m_hostEntity.code != m_hostCode)))
                {
                    m_hostEntity = scene.Find<Character>(m_hostCode);
                    InitializeHostEntity(m_hostEntity);
                }
                return m_hostEntity;
            }
        }
        uint m_vfxAsyncGUID = 0;
        public uint m_vfxId = 0;

        protected PetSkillComponent m_skills;
        public SkillComponent skills { get { return m_skills; } }

        /// <summary>
        /// Spacing unit used by GetMovePos, e.g. bodyRadius 0.5 gives 3 + 0.5 = 3.5.
        /// </summary>
        public float realInterval
        {
            get
            {
                return PosXInterval + bodyRadius;
            }
        }

        #region Property
        /// <summary>
        /// Copied from host.IsLocal() in InitializeHostEntity and cleared by CancelLocal; IsLocal
        /// returns it, which gates skills, the behavior tree, the appear VFX and caching on
        /// teardown.
        /// </summary>
        bool m_local = false;
        bool m_reInit = false;

        /// <summary>
        /// True when the FSM is in Sleep or when scene.deadCaches holds a sleep record (m_isSleep
        /// set) for this code and the current m_lifeIndex. A record with another life index is
        /// ignored, which is how RemoveDontHandleSleepState cancels stale records.
        /// </summary>
        public bool isSleep
        {
            get
            {
                if (IsXState(PelroTo.EntityState.Sleep))
                {
                    return true;
                }
                if (null != scene)
                {
                    var dieCacheList = scene.deadCaches;
                    if (null != dieCacheList)
                    {
                        for (var node = dieCacheList.First; null != node; node = node.Next)
                        {
                            if (node.Value.m_msg != null && node.Value.m_msg.m_deadActorCode == code
                                && node.Value.m_isSleep
                                && node.Value.m_lifeIndex == m_lifeIndex
                                )
                            {
                                return true;
                            }
                        }
                    }
                }
                return false;
            }
        }
        public bool mounted
        {
            get
            {
                return IsXState(EntityState.Mount);
            }
        }

        /// <summary>
        /// Resets the loaded model's transform and applies the Role layer with batching, shadow and
        /// mesh-combine flags.
        /// </summary>
        public static void PostLoadModelInit(Transform model)
        {
            if (model != null)
            {
                UnityUtils.Reset(model);
                GameAssetsLoader.InitCommonWithLayer(model, LayerUtils.Role, ModelComponent.BatchValid 
                                                                            | ModelComponent.Shadow 
                                                                            | ModelComponent.CombineMesh);
            }
        }

        /// <summary>
        /// For each main renderer of the body, swaps the material for a normal one built from the
        /// old material's main texture and a suffix read from that material; renderers with no
        /// material or no texture keep theirs.
        /// </summary>
        void ResetMaterials()
        {
            Transform body = skin.GetSkin(SkinComponentsType.Body);
            if(body == null)
            {
                return;
            }

            List<Renderer> mainRenderers = RoleLoader.GetMainRenderers(body);
            if (mainRenderers != null)
            {
                for (int i = 0; i < mainRenderers.Count; i++)
                {
                    Renderer renderer = mainRenderers[i];
                    if (renderer != null)
                    {
                        Material originMat = renderer.material;
                        if (originMat != null)
                        {
                            Texture mainTexture = originMat.mainTexture;
                            if (mainTexture != null)
                            {
                                string suffix = RoleLoader.GetSuffixByOriginMaterial(originMat);
                                renderer.material = RoleLoader.LoadMaterial_Normal(mainTexture, suffix);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Skin callback: does nothing until the body part is loaded. It then adds a HUD only if an
        /// FSM exists and the pet is not mounted, and sets bodyRadius to body radius times
        /// PetModelScale (1 with no config), e.g. 0.4 × 1.5 = 0.6.
        /// </summary>
        protected override void OnSkinChange(int type, object parm)
        {
            if (skin == null || skin.body == null)
            {
                return;
            }

            if (fsm != null && !mounted)
            {
                HUDSys.HUDManager.Add(this);
            }
            Cfgpet pet = Cfgpet.GetPet(id);
            bodyRadius = skin.body.radius * (pet == null ? 1 : pet.PetModelScale);

            if (type == (int)SkinComponentsType.Body || type == (int)SkinComponentsType.Head || type == (int)SkinComponentsType.VFXPetRebornHit)
            {
                // For Body, Head and VFXPetRebornHit changes, parm must hold a SkinComponentsType;
                // only the reborn-hit effect gets rescaled for the current reborn level.
                SkinComponentsType skinComponentsType = (SkinComponentsType)parm;
                //进阶时播放的反馈特效
                if (skinComponentsType == SkinComponentsType.VFXPetRebornHit)
                {
                    //缩放
                    Singleton<MAndPManager>.Instance.SetPetRebornEffectScale(id, props.GetBaseProp<int>(RolebaseAttribute.PetReborn), skin);
                }
            }
        }

        /// <summary>
        /// Only PetInitInfo gets a skin, which is created with OnSkinChange as its change callback;
        /// hideTransform starts true and InitializeCustom turns it off for non-system pets.
        /// </summary>
        protected override EntitySkin LoadSkin(EntityInitInfo baseInfo)
        {
            EntitySkin entitySkin = null;
            if (baseInfo is RoleLoader.PetInitInfo)
            {
                entitySkin = EntitySkinManager.Instance.NewEntitySkin<EntitySkin>(entityId, LayerUtils.Role, true);
                entitySkin.SetChangeCallback(OnSkinChange);
            }
            entitySkin.hideTransform = true;
            return entitySkin;
        }

        /// <summary>
        /// The host is set before base initialization, so host-dependent lookups already have a
        /// code. InitComon must run before InitializeBT because the blackboard takes m_controller.
        /// SyncInfo must run before InitSkillComponent because it sets this.id, which
        /// InitSystemPetSkills reads.
        /// </summary>
        protected override bool InitializeCustom(EntityInitInfo baseInfo)
        {
            RoleLoader.PetInitInfo initInfo = baseInfo as RoleLoader.PetInitInfo;
            InitHost(initInfo.m_host);
            base.InitializeCustom(baseInfo);
            InitPetType((int)baseInfo.m_id);

            // System pets keep the hidden transform chosen in LoadSkin; other pet types are shown.
            if (petType != PetType.SystemPet && skin != null)
            {
                skin.hideTransform = false;
            }
            InitComon();
            InitializeBT();
            // SyncInfo calls InitHost again, so the VFX LOD level that InitComon just reset is set
            // again from the host when the host is found.
            SyncInfo(initInfo);

            InitSkillComponent(initInfo);
            InitPosIndex();
            RegisteredRoleDeadEvent();
            RegisteredExitGameEvent();
            ResetMaterials();
            PlayAppearVFX();

            //MountUp in init world
            bool goalMountOn = initInfo.m_isMountInit && (m_hostEntity == null || m_hostEntity.fsm == null || (m_hostEntity.fsm.GetCurrentState().GetId() != (uint)EntityState.Dance));
            if (goalMountOn)
            {
                MountUpForInit();
            }
            //主动技开关同步
            SyncAttackAuto();
            // Applied after MountUpForInit so the pet's FSM matches the host's mount request.
            SetMountState(goalMountOn);
            SetSleepState(initInfo.m_isSleep);
            DisplayRebornRing();
            // Signals other systems that this pet finished initializing; RegisteredRoleDeadEvent
            // already emitted PetEntityInited earlier in the same sequence.
            BroadCastCreateSelf();

            if (scene != null)
            {
                scene.InsertPetCheckCaches(initInfo.m_code);
            }

            return true;
        }
        private void BroadCastCreateSelf()
        {
            Game.Sig.pet.emit_InitSystemPet.Invoke(this);
        }

        /// <summary>
        /// Leaves petType as it was (UnDefine on a new pet) when the config entry is missing.
        /// </summary>
        private void InitPetType(int petId)
        {          
            Cfgpet petData = Cfgpet.Get(petId);
            if (petData != null)
            {
                petType = (PetType)petData.PetType;
            }                   
        }
        /// <summary>
        /// Sets move-speed scale and reborn body scale from config, copies logicScale from the host
        /// when there is one, zeroes m_logicBodyRadius and refreshes the shadow size; with no
        /// config only the shadow is reset.
        /// </summary>
        private void InitScale(uint petId)
        {
            Cfgpet petData = Cfgpet.Get((int)petId);
            if (petData != null)
            {
                moveSpeedScale = petData.AnimSpeedScale;

                //目前最高重生等阶数只有1级重生所以可以简单些
                int rebornLevel = props.GetBaseProp<int>(RolebaseAttribute.PetReborn);
                bodyScale = petData.PetModelScale * (rebornLevel == 0 ? 1 : petData.reborn_scale[rebornLevel - 1]);

                //用Host的，因为Host会变
                if (m_hostEntity != null)
                {
                    logicScale = m_hostEntity.logicScale;
                }
                m_logicBodyRadius = 0f;
            }
            if (m_skin != null)
            {
                m_skin.ResetShadowSize();
            }
        }
        /// <summary>
        /// Creates a fresh action controller with this pet as translator, so commands go through
        /// ActionCmd_Translate.
        /// </summary>
        private void InitComon()
        {
            m_controller = new QActionCmdController(this);
            m_controller.SetActionCmdTranslator(this);
            m_controller.Initialize();

            // Overrides the LOD level chosen in InitializeHostEntity; a later InitHost call
            // restores the host-based value.
            m_vfxLODLevel = VFXLODLevel.Default;
        }
        /// <summary>
        /// Stores the code even when no entity is found, so the hostEntity getter can resolve it
        /// later.
        /// </summary>
        private void InitHost(ulong hostCode)
        {
            m_hostCode = hostCode;
            Character entity = scene.FindEntity(hostCode) as Character;
            if (null != entity)
            {
                m_hostEntity = entity;
                InitializeHostEntity(m_hostEntity);
            }
        }
        /// <summary>
        /// Registers the pet with its host and takes local ownership from it; pets of non-local
        /// hosts get the ShowIfYouCan LOD level.
        /// </summary>
        private void InitializeHostEntity(Character host)
        {
            if (null != host)
            {
                host.InsertOwnPet(this);
                m_local = host.IsLocal();
                m_vfxLODLevel = (m_local ? VFXLODLevel.Default : VFXLODLevel.ShowIfYouCan);
            }
        }

        /// <summary>
        /// Skills are built only for local pets: the type-specific step fills initInfo.m_skills,
        /// which is then handed to the component created in InitializeComponent.
        /// </summary>
        private void InitSkillComponent(RoleLoader.PetInitInfo initInfo)
        {
            if (IsLocal())
            {
                if (petType == PetType.SkillPet)
                {
                    InitSkillPetSkills(initInfo);
                }
                else if (petType == PetType.SystemPet)
                {
                    InitSystemPetSkills(initInfo);
                }
                m_skills.SetSkillInit(initInfo.m_skills);
                if (m_skills != null)
                {
                    m_skills.SetOwner(this);
                    m_skills.Initialize();
                }
            }
        }
        #endregion

        /// <summary>
        /// Treats a sleep message as a client-side death marked as sleep: it fills deadDetail with
        /// the pet as its own killer, appends a dead-message cache entry for the current life
        /// index, and runs OnDeadResponse when the scene reports a cached message for this code and
        /// life index. Ignored when the pet is already dead or asleep.
        /// </summary>
        public void OnHandleSleepMessage(GS2U_PetSleep msg)
        {
            if (!IsDeadOrSleep())
            {
                //变换状态时禁止移动
                if (m_blackboard != null)
                {
                    m_blackboard.EraseAll();
                }

                //模拟客户端死亡
                Character.DeadInfo deadInfo = new Character.DeadInfo();
                deadInfo.m_deadActorCode = code;
                deadInfo.m_killerCode = code;
                deadInfo.m_isSleep = true;
                deadInfo.m_lifeIndex = lifeIndex;
                this.deadDetail = deadInfo;

                GS2U_Dead deadMsg = new GS2U_Dead();
                deadMsg.m_deadActorCode = this.code;
                deadMsg.m_killerCode = this.code;

                Scene.CacheDeadMsg cache = new Scene.CacheDeadMsg();
                cache.m_msg = deadMsg;
                cache.m_timestamp = UnityEngine.Time.time;
                cache.m_lifeIndex = lifeIndex;
                // This cache entry is stored as a sleep record for the current life index.
                cache.m_isSleep = true;

                // From here isSleep matches this record and returns true until the life index
                // changes.
                scene.deadCaches.AddLast(cache);

                if (scene.IsCachedDeadlyMsg(this.code, this.lifeIndex))
                {
                    OnDeadResponse();
                }
            }
        }
        //客户端在第一次死亡协议返回时才调用
        private void HandleSleepState()
        {
            // Moves the FSM to Sleep and then tells the main panel's pet widget that the pet went
            // dormant.
            TransToSleep();
            MainPanel mainPanel = Common.UIManager.Instance.FindUISceneByType<MainPanel>(false);
            if (null != mainPanel)
            {
                mainPanel.m_rolePet.OnPetDormancy(this);
            }
        }

        void InitSkillPetSkills(RoleLoader.PetInitInfo initInfo)
        {
            InitSkillPetBaseSkill(initInfo);        
            InitSkillPetExtraSkill(initInfo);
        }
        /// <summary>
        /// Adds each positive BaseSkill id as a level-1 skill with no cooldown, skipping ones
        /// Contains already finds, and makes the first one the general skill if none is set; e.g.
        /// {0, 101, 102} skips 0, adds 101 and 102, and 101 becomes general.
        /// </summary>
        private void InitSkillPetBaseSkill(RoleLoader.PetInitInfo initInfo)
        {
            Cfgpet data = Cfgpet.Get((int)initInfo.m_id);
            int[] arr = data.BaseSkill;
            if (arr != null)
            {
                for (int i = 0; i < arr.Length; ++i)
                {
                    int id = arr[i];
                    if (id > 0)
                    {
                        SkillInfo skillInfo = new SkillInfo();
                        skillInfo.m_id = (uint)id;
                        skillInfo.m_level = 1;
                        skillInfo.m_remainCD = 0;
                        if (!initInfo.m_skills.Contains(skillInfo))
                        {
                            initInfo.m_skills.Add(skillInfo);
                        }
                        if (m_skills.generalSkill == null)
                        {
                            m_skills.generalSkill = skillInfo;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Same as the base pass for AddSkill ids, but never sets the general skill, so it must run
        /// after the base pass.
        /// </summary>
        private void InitSkillPetExtraSkill(RoleLoader.PetInitInfo initInfo)
        {
            Cfgpet data = Cfgpet.Get((int)initInfo.m_id);
            int[] arr = data.AddSkill;
            if (arr != null)
            {
                for (int i = 0; i < arr.Length; ++i)
                {
                    int id = arr[i];
                    if (id > 0)
                    {
                        SkillInfo skillInfo = new SkillInfo();
                        skillInfo.m_id = (uint)id;
                        skillInfo.m_level = 1;
                        skillInfo.m_remainCD = 0;
                        if (!initInfo.m_skills.Contains(skillInfo))
                        {
                            initInfo.m_skills.Add(skillInfo);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Takes only skills whose unlock flag is 1 from the manager's record for this pet. The
        /// remaining cooldown is the proto cooldown minus the time since the server's last cast,
        /// clamped at zero.
        /// </summary>
        void InitSystemPetSkills(RoleLoader.PetInitInfo initInfo)
        {
            MAPNode petData = Singleton<MAndPManager>.Instance.GetInfoByID((ushort)this.id);
            //获取当前客户端的时间
            double now = GameTime.GetNowTimeMillisecond();
              
            if (petData != null && petData.SkillList != null)
            {
                for (int i = 0; i < petData.SkillList.Count; i++)
                {
                    PetSkillBaseInfo baseSkill = petData.SkillList[i];
                    if (baseSkill.m_petSkillIsUnlock == 1)
                    {
                        SkillInfo skillInfo = new SkillInfo();
                        skillInfo.m_id = baseSkill.m_petSkillId;
                        skillInfo.m_level = 1;
                        double t = 0; //服务器上次cd的时间
                        SkillProtoClient proto = Singleton<SkillManager>.Instance.GetSkillProto(skillInfo.m_id);
                        if (petData.skillCD != null && petData.skillCD.TryGetValue((uint)baseSkill.m_petSkillId, out t) && proto != null)
                        {
                            //服务器的时间转换为客户端的时间，剩余时间
                            int remainTime = (int)(proto.m_cd - (now - t));
                            remainTime = remainTime >= 0 ? remainTime : 0;
                            skillInfo.m_remainCD = (uint)remainTime;
                        }
                        if (!initInfo.m_skills.Contains(skillInfo))
                        {
                            initInfo.m_skills.Add(skillInfo);
                        }
                        // The general skill is the first unlocked skill whose proto has Unnormal
                        // equal to 1.
                        if (proto != null && proto.m_baseData.Unnormal  == 1 && m_skills.generalSkill == null)
                        {
                            m_skills.generalSkill = skillInfo;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Signal handler shared by all pets, so it acts only when the pet id matches and the pet
        /// is local; isAdd adds the skill, otherwise the active skill is removed.
        /// </summary>
        void OnUpdateSkill(ushort petId, ushort skillId, bool isAdd)
        {
            if (petId == id && IsLocal() && skills != null)
            {
                if (isAdd)
                {
                    m_skills.SetSkillInfo(skillId, true);
                }
                else
                {
                    m_skills.PetRemoveActiveSkill(skillId);
                }
            }
        }
        /// <summary>
        /// Resets the HP battle property to the manager's max HP for this pet; when it was 0
        /// before, SyncHp is rerun because it skips work while max HP is 0.
        /// </summary>
        void OnUpdatePet(MAPNode petNode)
        {
            if (petNode != null && petNode.ID == id)
            {
                float realHp = Singleton<MAndPManager>.Instance.GetMaxHpByID((ushort)id);
                float oldHp = props.GetBattleProp(AllBattleProp.PriProp_HP);
                props.SetBattleProp(AllBattleProp.PriProp_HP, realHp);
                //处理宠物在没有数据的时候看不到血条显示的问题
                if (oldHp == 0)
                {
                    SyncHp();
                }
            }
        }

        /// <summary>
        /// Local pets only: plays the configured appear effect on the configured slot and keeps the
        /// handles in m_appearVfxIds. With no config the effect is null and the slot list is empty.
        /// </summary>
        public void PlayAppearVFX()
        {
            if (IsLocal())
            {
                string appearEffect = null;
                List<string> appearSlots = new List<string>();
                float scale = 1f;
                float boneScale = 1f;
                Cfgpet petdata = Cfgpet.Get(id);
                if (petdata != null)
                {
                    appearEffect = petdata.PetApperEffect;
                    appearSlots.Add(petdata.ApperSfxSlots);
                }
                VFXHelper.PlayEntitySlotsVFX(this, appearEffect, appearSlots, ref m_appearVfxIds, true,null,scale,boneScale);
            }
        }

        /// <summary>
        /// Claims a spare follow slot once for a local pet; when none is spare or SetPosIndex
        /// refuses, the slot stays -1 and OnRoleDead may try again.
        /// </summary>
        void InitPosIndex()
        {
            if (IsLocal() && m_posIndexId == -1)
            {
                int spareIndex = LPersistentData.SparePosIndex();
                //帮助：有空闲位置，那么设置持久化的映射列表
                if (spareIndex != -1 && LPersistentData.SetPosIndex(this.code, spareIndex))
                {
                    m_posIndexId = spareIndex;
                }
            }
        }

        /// <summary>
        /// Built only once per life; Uninitialize nulls both objects, so ReInitializeCustom builds
        /// them again.
        /// </summary>
        void InitializeBT()
        {
            if (null == m_behaviorTree)
            {
                m_blackboard = new PetBT.Blackboard();
                m_blackboard.Initialize(this, m_controller);

                m_behaviorTree = new PetBT.PetBT();
                m_behaviorTree.Initialize(this, m_blackboard);
            }
        }

        /// <summary>
        /// Copies init data into properties; PetReborn is written before InitScale so the reborn
        /// scale uses the new level, and HpPerecnt before SyncHp so HP uses the new percentage.
        /// </summary>
        public void SyncInfo(RoleLoader.PetInitInfo initInfo)
        {
            InitHost(initInfo.m_host);
            if (null != props)
            {
                props.SetBaseProp(RolebaseAttribute.Name, initInfo.m_name);
                props.SetBattleProp(AllBattleProp.PriProp_MoveSpeed, initInfo.m_speed);
                props.SetBaseProp(RolebaseAttribute.RoleID, (ulong)initInfo.m_id);
                props.SetBaseProp(RolebaseAttribute.Career, 6);
                props.SetBaseProp(RolebaseAttribute.Camp, initInfo.m_camp);
                props.SetBaseProp(RolebaseAttribute.PKMode, initInfo.m_pkMode);
                props.SetBaseProp(RolebaseAttribute.HpPerecnt, (int)initInfo.m_hpPer);
                props.SetBaseProp(RolebaseAttribute.PetReborn, initInfo.m_rebornLv);
                props.SetBaseProp(RolebaseAttribute.Level, initInfo.m_Level);
                props.EmitHpPerMesg(200);
                SyncHp();
                props.id = initInfo.m_id;
                this.id = (int)initInfo.m_id;
                buffCache.InitCharacteBuffs(initInfo.m_buffs);
                InitScale(initInfo.m_id);
            }
            NetCmd.InitStartPose(this, initInfo.m_x, initInfo.m_z,initInfo.m_targetx,initInfo.m_targetz);
            SetSleepState(initInfo.m_isSleep);
            // Setting the body path starts the model load, which later fires OnSkinChange.
            skin.SetSkinPath(SkinComponentsType.Body, initInfo.GetResourcePath());
            SetMountState(initInfo.m_isMountInit && m_hostEntity != null && m_hostEntity.fsm != null && m_hostEntity.fsm.GetCurrentState() != null && (m_hostEntity.fsm.GetCurrentState().GetId() != (uint)EntityState.Dance));

        }
        /// <summary>
        /// Hp = HpPerecnt × max HP / 100, e.g. 50 × 2000 / 100 = 1000; nothing happens while max HP
        /// is 0.
        /// </summary>
        void SyncHp()
        {
            float maxHp = props.GetBattleProp(AllBattleProp.PriProp_HP);
            if (0 != maxHp)
            {
                props.SetBaseProp(RolebaseAttribute.Hp, (int)((props.GetBaseProp<int>(RolebaseAttribute.HpPerecnt) * maxHp) / 100f));
                props.EmitHpMesg(int.MaxValue);
            }
        }
        public void ReName(string name)
        {
            if (null != props)
            {
                props.SetBaseProp(RolebaseAttribute.Name, name);
            }
        }
        /// <summary>
        /// Local pets take their attack mode from PlayerPrefs under "PetState" plus the host
        /// RoleID, defaulting to Action_1_1 (also used with no host), then emit ChangePet with
        /// null.
        /// </summary>
        void SyncAttackAuto()
        {
            if (IsLocal() && null != props)
            {
                PetState autoAtk = (m_hostEntity == null ? PetState.Action_1_1 : (PetState)UnityEngine.PlayerPrefs.GetInt("PetState" + m_hostEntity.props.GetBaseProp<long>(RolebaseAttribute.RoleID), (int)PetState.Action_1_1));
                props.petAttackState = autoAtk;
                Game.Sig.MountAndPet.emit_ChangePet.Invoke(null);
            }
        }

        /// <summary>
        /// Rebuilds what Uninitialize tore down (controller, behavior tree, signal handlers) and
        /// marks the pet as reinitialized.
        /// </summary>
        protected override bool ReInitializeCustom()
        {
            base.ReInitializeCustom();
            InitComon();
            InitializeBT();
            RegisteredRoleDeadEvent();
            this.m_reInit = true;
            return true;
        }
        /// <summary>
        /// With an FSM, true enters Mount and false leaves it; mounting also clears the
        /// ready-for-mount flag even without an FSM.
        /// </summary>
        void SetMountState(bool value)
        {
            if (null != fsm)
            {
                if (value) {
                    TransToMount();
                }
                if (!value) {
                    TransOutMount();
                }
            }

            if (value)
            {
                isReadyForMountOn = false;
            }
        }
        void SetSleepState(bool value)
        {
            if (null != fsm)
            {
                if (value)
                {
                    TransToSleep();
                }
                if (!value)
                {
                    TransOutSleep();
                }
            }
        }
        #region CacheMount
        /// <summary>
        /// Restores a pet cached by Uninitialize; data.data is read by position 0, 1 and 2 in the
        /// order Uninitialize appends, and a wrong type yields null through the as casts.
        /// </summary>
        public void ReLoadCachedObject(PetData data)
        {
            InitHost(data.host);
            m_skillCache = data.data[0] as SkillCache;
            m_buffCache = data.data[1] as BuffCache;
            m_skills = data.data[2] as PetSkillComponent;

            SetMountState(data.isMount);
            SetSleepState(data.isSleep);

            if (m_skillCache != null)
                m_skillCache.SetOwner(this);
            if (m_skills != null)
            {
                m_skills.SetOwner(this);
                m_skills.Initialize();
            }

            if (m_buffCache != null && IsLocal())
            {
                m_buffCache.Owner = this;
                m_buffCache.HandleDisplay(true);
            }

            // Keeps a slot already held; otherwise asks LPersistentData which slot is mapped to
            // this code.
            if (m_posIndexId == -1)
            {
                m_posIndexId = LPersistentData.TryGetPosIndex(code);
            }
            if (props != null)
            {
                id = (int)props.id;
                props.EmitHpMesg(int.MaxValue);
                props.EmitHpPerMesg(200);
                SyncAttackAuto();
            }

            // Scale and pet type are rebuilt from props.id, which the cache carried over.
            InitScale((uint)props.id);

            InitPetType((int)props.id);

            //重载宠物的时候法阵也要重载
            DisplayRebornRing();

            // A mounted pet gets no HUD; it is added later through OnSkinChange once unmounted.
            if (!data.isMount)
            {
                HUDSys.HUDManager.Add(this);
            }
        }

        /// <summary>
        /// Called from both InitializeCustom and ReInitializeCustom, with UnRegisteredRoleDeadEvent
        /// in Uninitialize; without that pairing, += would register the same handlers twice and
        /// they would run twice.
        /// </summary>
        void RegisteredRoleDeadEvent()
        {
            Game.Sig.scene.slot_RoleDead += new Game.SigDef.RoleDead(OnRoleDead);
            Game.Sig.MountAndPet.slot_OnUpdateSkill += OnUpdateSkill;
            Game.Sig.MountAndPet.slot_UpdateBattlePetProp += OnUpdatePet;
            Game.Sig.pet.emit_PetEntityInited.Invoke(this);
        }
        void UnRegisteredRoleDeadEvent()
        {
            Game.Sig.scene.slot_RoleDead -= OnRoleDead;
            Game.Sig.MountAndPet.slot_OnUpdateSkill -= OnUpdateSkill;
            Game.Sig.MountAndPet.slot_UpdateBattlePetProp -= OnUpdatePet;
        }

        /// <summary>
        /// Only ExitSceneFunc removes this handler, not Uninitialize.
        /// </summary>
        void RegisteredExitGameEvent()
        {
            Game.Sig.scene.slot_ExitGame += ExitSceneFunc; //SigDef.ExitGame必须遵循 无参数 无返回值
        }
        void UnRegisteredExitGameEvent()
        {
            Game.Sig.scene.slot_ExitGame -= ExitSceneFunc;
        }
        public override bool IsLocal()
        {
            return m_local;
        }

        public override SkillComponent GetSkillCompent()
        {
            return m_skills;
        }
        #endregion

        public void CancelLocal()
        {
            m_local = false;
        }

        /// <summary>
        /// When any local pet dies, a living local pet without a slot and with a LocalPlayer host
        /// tries again to claim a spare slot.
        /// </summary>
        void OnRoleDead(Character character, Character.DeadInfo deadInfo)
        {
            if (character.IsLocal()&& character is Pet && IsLocal() && m_posIndexId == -1 && !IsDead() && hostEntity != null)
            {
                LocalPlayer role = hostEntity as LocalPlayer;
                if (role != null)
                {
                    int spareIndex = LPersistentData.SparePosIndex();
                    if (spareIndex != -1 && LPersistentData.SetPosIndex(this.code, spareIndex))
                    {
                        m_posIndexId = spareIndex;
                    }
                }
            }
        }

        #region 反初始化
        /// <summary>
        /// A local, living pet with a host is cached instead of destroyed: the skill cache is
        /// cleared but kept, buff display is hidden and the buffs kept, and the skill component is
        /// uninitialized but not destroyed. Otherwise buffs are cleared and skills destroyed.
        /// </summary>
        public override void Uninitialize()
        {
            PetData data = null;
            bool bCachedMount = IsLocal() && !IsDead() && hostEntity != null;
            if (bCachedMount)
            {
                data = new PetData();
            }

            if (m_skillCache != null)
            {
                m_skillCache.Clear();
                if (bCachedMount)
                {
                    data.data.Add(m_skillCache);
                }
                m_skillCache = null;
            }
            if (m_buffCache != null)
            {
                if (bCachedMount)
                {
                    m_buffCache.HandleDisplay(false);
                    data.data.Add(m_buffCache);
                }
                else
                {
                    m_buffCache.Clear();
                }
                m_buffCache = null;
            }

            if (m_skills != null)
            {
                m_skills.Uninitialize();
                if (bCachedMount)
                {
                    data.data.Add(m_skills);
                }
                else
                {
                    m_skills.Destroy();
                }
                m_skills = null;
            }

            if (bCachedMount)
            {
                data.code = code;
                data.host = hostEntity.code;
                data.skin = m_skin;
                data.isMount = mounted;
                data.isSleep = isSleep;
                // The transform is detached and marked DontDestroyOnLoad so it survives a scene
                // load; m_skin is nulled so the skin now belongs to the PetData.
                gameObject.transform.parent = null;
                data.trans = gameObject.transform;
                UnityEngine.Object.DontDestroyOnLoad(data.trans);
                m_skin = null;
            }

            if (null != m_controller)
            {
                m_controller.Uninitialize();
                m_controller = null;
            }
            if (IsLocal() && !IsDead() && data != null)
            {
                LPersistentData.petsData.Add(data);
            }

            DestoryBlackboard();
            DestoryBehaviorTree();

            UnRegisteredRoleDeadEvent();

            // Zeroing the code as well as the reference stops the hostEntity getter from looking
            // the host up again.
            m_hostCode = 0;
            m_hostEntity = null;
            
            base.Uninitialize();
        }

        /// <summary>
        /// Exit-game handler: hides the object, unloads its first child through GameAssetsLoader
        /// after detaching it, destroys the object and then unsubscribes itself.
        /// </summary>
        void ExitSceneFunc()
        {
            if(null != this.gameObject)
            {
                gameObject.SetActive(false);
                if(this.gameObject.transform.childCount != 0)
                {
                    Transform t = this.gameObject.transform.GetChild(0);
                    t.parent = null;
                    GameAssetsLoader.Unload(ref t);
                }
                UnityEngine.Object.Destroy(this.gameObject);
                m_gameObject = null;
            }
            UnRegisteredExitGameEvent();
        }
        #endregion

        #region 调用回调处理

        /// <summary>
        /// Also reached from OnHandleSleepMessage; a sleep record leaves IsDead false, so a
        /// sleeping pet stays registered with its host while a dead one is removed. A mounted
        /// system pet makes its host dismount and is hidden.
        /// </summary>
        public override bool OnDeadResponse()
        {
            //系统骑宠死亡时下坐骑
            if (petType == PetType.SystemPet && hostEntity != null)
            {
                Player hostPlayer = hostEntity as Player;
                if (hostPlayer != null)
                {
                    if (mounted)
                    {
                        hostPlayer.MountDownSelf();
                        transform.gameObject.SetActive(false);
                    }
                }
            }
            if (hostEntity != null && IsDead())
            {
                hostEntity.RemoveOwnPet(this);
            }

            //变换状态时禁止移动
            if (m_blackboard != null)
            {
                m_blackboard.EraseAll();
            }
            return base.OnDeadResponse();
        }

        /// <summary>
        /// Non-system pets never dismount the host; system pets do so only while mounted on a
        /// Player host.
        /// </summary>
        void MountDownSelf()
        {
            //这里加判断，不是系统宠物就不下马
            if (petType != PetType.SystemPet)
            {
                return;
            }
            if (hostEntity != null)
            {
                Player hostPlayer = hostEntity as Player;
                if (hostPlayer != null)
                {
                    if (mounted)
                    {
                        hostPlayer.MountDownSelf();
                    }
                }
            }
        }

        void DestoryBlackboard()
        {
            if(null != m_blackboard)
            {
                m_blackboard.Destory();
                m_blackboard = null;
            }
        }
        void DestoryBehaviorTree()
        {
            if(null != m_behaviorTree)
            {
                m_behaviorTree.Uninitialize();
                m_behaviorTree = null;
            }
        }
        #endregion

        #region 逻辑处理
        /// <summary>
        /// LOD updates run only for pets that are not local.
        /// </summary>
        public override bool SelfLODUpdateEnabled()
        {
            return !IsLocal();
        }

        /// <summary>
        /// Local pets only: updates cooldown, combo and save state for the skill just used.
        /// </summary>
        public override void UpdateSkillStatus(uint skillId)
        {
            if (IsLocal() && m_skills != null)
            {
                m_skills.SetSkillCD((int)skillId);
                m_skills.SetComboSkill(skillId);
                m_skills.SetSkillSave(skillId);
            }
        }

        public void ChangeMoveSpeed(float speed)
        {
            if (props != null)
            {
                props.SetBattleProp(AllBattleProp.PriProp_MoveSpeed, speed);
            }
        }
        /// <summary>
        /// Stops any current move, snaps the pet to the ground at (x, z) and turns it to face the
        /// way the host faces.
        /// </summary>
        public void SetShiftPos(float x, float z)
        {
            ClearControl();
            RayCastToGroundXOZ(new Vector2(x, z));

            //defence bb
            if (null != hostEntity)
            {
                facing = hostEntity.facing;
            }
        }

        /// <summary>
        /// Acts only while in the pet Move state: clears queued commands and stops a running one.
        /// </summary>
        void ClearControl()
        {
            if ((null != fsm) && (fsm.GetCurrentState() is PelnoTra.PetFSM.Move))
            {
                if (m_blackboard != null)
                {
                    ActionCmdController controller = m_blackboard.controller;
                    if (controller != null)
                    {
                        controller.Clear();
                        if (controller.IsActionExecuting())
                        {
                            controller.StopAction();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Needs a non-null host. Without a slot or a Player host it returns the host position;
        /// otherwise the point is built in the XZ plane from the host's yaw and realInterval, with
        /// Y taken from the host.
        /// </summary>
        public Vector3 GetMovePos()
        {
            Vector3 ret = hostEntity.position;

            Player hostPlayer = hostEntity as Player;

            if (posIndexId != -1 && hostPlayer != null && (hostPlayer.transform != null))
            {
                Vector3 agentPos = hostEntity.transform.position;

                if (posIndexId > 3)
                {
                    float backDis = -1.3f;
                    // For slots above 3 the anchor moves by −1.3 times the unit vector at yaw +
                    // 180°, i.e. 1.3 units along (sin yaw, cos yaw).
                    float calTmp_1 = (float)((hostEntity.transform.localEulerAngles.y + 180) * Math.PI / 180.0);
                    agentPos = new Vector3(agentPos.x + backDis * Mathf.Sin(calTmp_1), agentPos.y, agentPos.z + backDis * Mathf.Cos(calTmp_1));
                }

                Vector3 expectPos = agentPos;
                float calTmp_2 = (float)((hostEntity.transform.localEulerAngles.y - 90) * Math.PI / 180.0);
                float testDis = 0.5f;
                // The axis at yaw − 90° is perpendicular to that direction; normalizing makes it a
                // unit vector whatever testDis is.
                expectPos = new Vector3(agentPos.x + testDis * Mathf.Sin(calTmp_2), agentPos.y, agentPos.z + testDis * Mathf.Cos(calTmp_2));
                Vector2 way = new Vector2(expectPos.x - agentPos.x, expectPos.z - agentPos.z);
                way.Normalize();

                Vector2 pos = MathLib.ToVector2_XOZ(ref agentPos);

                int posKeyId = posIndexId;

                // Slots 4 to 7 reuse keys 0 to 3 on the moved anchor; slot 8 gives key 4, which is
                // turned into −2.
                if (posKeyId > 3)
                {
                    posKeyId -= 4;
                    if (posKeyId == 4)
                    {
                        posKeyId = -2;
                    }
                }
                // Distance is (key / 2 + 1) × realInterval with integer division, and even slots
                // go to the negative side. With realInterval 3.5: slot 0 → −3.5, 1 → +3.5, 2 → −7,
                // 3 → +7, and slot 8 → key −2 → 0, so it sits on the moved anchor.
                Vector2 len = way * ((posKeyId / 2 + 1) * realInterval);
                Vector2 realPos = pos + ((posIndexId % 2 == 0) ? (-len) : len);

                ret = new Vector3(realPos.x, hostEntity.position.y, realPos.y);
            }
            return ret;
        }

        /// <summary>
        /// Asks a Player host to mount this pet's id; other host kinds are ignored.
        /// </summary>
        void MountUpForInit()
        {
            if (hostEntity != null)
            {
                Player hostPlayer = hostEntity as Player;
                if (null != hostPlayer)
                {
                    hostPlayer.MountUp(this.id);
                }
            }
        }
        /// <summary>
        /// Enters Mount and stops the appear effects so they do not stay on the mounted model.
        /// </summary>
        public void HandleForMountUp()
        {
            SetMountState(true);

            for (int i = 0; i < m_appearVfxIds.Count; ++i)
            {
                if (null != vfxPlayer)
                {
                    vfxPlayer.Stop(m_appearVfxIds[i]);
                }
            }
            m_appearVfxIds.Clear();
        }
        /// <summary>
        /// Transition and Update(0) apply at once, then the HUD is removed, the blackboard erased
        /// and a mounted system pet dismounts the host; when already in Sleep, only the state is
        /// refreshed.
        /// </summary>
        void TransToSleep()
        {
            if (null != fsm && !IsDead())
            {
                EntityFState state = fsm.GetCurrentState();
                if ((state == null) || ((uint)EntityState.Sleep != state.GetId()))
                {
                    fsm.TransTo((uint)EntityState.Sleep);
                    fsm.Update(0f);
                    HUDSys.HUDManager.GetInstance.RemoveHUD(this.code);

                    if (null != m_blackboard)
                    {
                        m_blackboard.EraseAll();
                    }
                    MountDownSelf();
                }
                else
                {
                    state.OnRefresh(null);
                }
            }
        }
        /// <summary>
        /// Only drops the reference; m_hostCode is kept, so the next hostEntity read looks the host
        /// up again while the pet is alive in a scene.
        /// </summary>
        public void ClearHost()
        {
            m_hostEntity = null;
        }
        /// <summary>
        /// Acts only when the current state is the pet Sleep state: sets its exit condition and
        /// updates once.
        /// </summary>
        void TransOutSleep()
        {
            if (null != fsm)
            {
                PelnoTra.PetFSM.Sleep state = fsm.GetCurrentState() as PelnoTra.PetFSM.Sleep;
                if (null != state)
                {
                    state.SetOutCondition();
                    fsm.Update(0f);
                }
            }
        }
        /// <summary>
        /// Dead when the FSM is in Dead or when deadCaches holds a non-sleep record for this code
        /// and the current life index.
        /// </summary>
        public override bool IsDead()
        {
            if (IsXState(PelroTo.EntityState.Dead))
            {
                return true;
            }
            var dieCacheList = scene.deadCaches;
            if (null != dieCacheList)
            {
                for (var node = dieCacheList.First; null != node; node = node.Next)
                {
                    if (node.Value.m_msg != null && node.Value.m_msg.m_deadActorCode == code
                        && !node.Value.m_isSleep
                        && node.Value.m_lifeIndex == m_lifeIndex
                        )
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        public override bool IsDeadOrSleep()
        {
            if (isSleep)
            {
                return true;
            }
            return IsDead();
        }
        /// <summary>
        /// Stale sleep records are cleared first so isSleep and IsDead do not contradict the new
        /// Mount state.
        /// </summary>
        public void TransToMount()
        {
            if (null != fsm && !IsDead())
            {
                RemoveDontHandleSleepState();

                EntityFState state = fsm.GetCurrentState();
                if ((state == null) || ((uint)EntityState.Mount != state.GetId()))
                {
                    fsm.TransTo((uint)EntityState.Mount);
                    fsm.Update(0f);
                    if (null != m_blackboard)
                    {
                        m_blackboard.EraseAll();
                    }
                }
                else
                {
                    state.OnRefresh(null);
                }
            }
        }

        /// <summary>
        /// When a cached sleep record makes isSleep true while the FSM is not in Sleep, raising the
        /// life index makes that record stop matching.
        /// </summary>
        void RemoveDontHandleSleepState()
        {
            //什么叫DontHandle（本身是非系统宠物，一般来说不会获取出死亡状态，除非有预先缓存的状态，这种状态就需要去除）
            if (!IsXState(EntityState.Sleep) && isSleep)
            {
                IncreaseLifeIndex();
            }
        }

        /// <summary>
        /// After the exit condition is set, the FSM keeps updating until it has no goal state, so
        /// the pet has fully left Mount when this returns.
        /// </summary>
        void TransOutMount()
        {
            if (null != fsm)
            {
                PelnoTra.PetFSM.Mount state = fsm.GetCurrentState() as PelnoTra.PetFSM.Mount;
                if (null != state)
                {
                    state.SetOutCondition();
                    while(true)
                    {
                        fsm.Update(0f);
                        if(null == fsm.GetGoalState())
                        {
                            break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Leaves Mount, grounds the pet at the given XZ point, then reapplies reborn scale and
        /// effect.
        /// </summary>
        public void HandleForMountDown(Vector2 pos)
        {
            SetMountState(false);
            if (transform != null)
            {
                RayCastToGroundXOZ(pos);           
            }

            //下坐骑的时候重设体型
            DisplayRebornRing();
        }
        #endregion

        #region Template methods
        /// <summary>
        /// Skills come from a PetSkillComponent on the game object, which gets this pet as its
        /// owner and is initialized.
        /// </summary>
        protected override bool InitializeComponent()
        {
            base.InitializeComponent();

            m_skills = UnityUtils.RequireComponent<PetSkillComponent>(m_gameObject);
            m_skills.SetOwner(this);
            m_skills.Initialize();
            return true;
        }

        /// <summary>
        /// Clears the controller (InitComon makes a new one), sets the on-ground physics state and
        /// registers the pet's FSM states, starting at _Begin.
        /// </summary>
        protected override bool SetupFSM()
        {
            m_controller = null;

            m_physicsState.AddState(new PhxState_OnGround(this));
            m_physicsState.SetDefaultStateId(PhysicsState.OnGround);
            m_physicsState.Init(null);
            ResetDirection();

            m_fsm = new EntityFSM(this);
            m_fsm.AddState(new Idle());
            m_fsm.AddState(new Wait());
            m_fsm.AddState(new PelnoTra.PetFSM.Move());
            m_fsm.AddState(new PelnoTra.BeAttacked());
            m_fsm.AddState(new Casting());
            m_fsm.AddState(new PelnoTra.UseSkill());
            m_fsm.AddState(new PelnoTra.PetFSM.Dead());
            m_fsm.AddState(new PelnoTra.OutControl());
            m_fsm.AddState(new Prepare());
            m_fsm.AddState(new ComboCheck());
            m_fsm.AddState(new Rest());
            m_fsm.AddState(new PelnoTra.PetFSM.Sleep());
            m_fsm.AddState(new PelnoTra.PetFSM.Mount());
            m_fsm.SetDefaultStateId((uint)EntityState._Begin);
            m_fsm.Init(this);

            return true;
        }

        /// <summary>
        /// Pets of the local player get the allied ring scaled by logicBodyRadius; other pets get a
        /// ring sized body radius (1 with no body) × root lossy X scale. The target head and
        /// target-changed signal are then updated.
        /// </summary>
        protected override void OnSelect()
        {
            if (hostCode == scene.GetLocalPlayer().code)
            {
                PlayerController.selectedVfxId = vfxPlayer.Play("other/vfx_26_2", true, null, null, LayerUtils.SceneObject, 1f, PelnoTra.VFX.DirectionMarkVFX.GetAlliedRingScale(m_skin.root, logicBodyRadius));
            }
            else
            {
                float baseSize = m_skin.body == null ? 1f : m_skin.body.radius;
                float scale = m_skin.root.lossyScale.x;

                PlayerController.selectedVfxId = vfxPlayer.Play("other/vfx_26_3", true, null, null, LayerUtils.SceneObject, 1f, baseSize * scale);
            }
            MainPanel.SetTargetHead(this);

            Game.Sig.player.emit_PlayerTargetChanged(this.code);
        }

        /// <summary>
        /// Always stops the selection effect, but clears the target head only while the controller
        /// still has this pet selected.
        /// </summary>
        protected override void OnDeselect()
        {
            vfxPlayer.Stop(PlayerController.selectedVfxId);
            PlayerController controller = scene.GetLocalPlayerController() as PlayerController;
            if (controller != null && controller.blackboard.selectCode == code)
            {
                MainPanel.SetTargetHead(null);
                Game.Sig.player.emit_PlayerTargetChanged(0);
            }
        }

        /// <summary>
        /// Each frame: base update, skill tick, the behavior tree for local pets only, then the
        /// mount-ready timer.
        /// </summary>
        public override void Update(float elapsedTime)
        {
            base.Update(elapsedTime);

            if (skills != null)
            {
                skills.Tick(elapsedTime);
            }

            if (IsLocal() && m_behaviorTree != null)
            {
                m_behaviorTree.Run();
            }

            UpdateReadMount(elapsedTime);
        }

        /// <summary>
        /// E.g. 0.4 s per frame reaches 1.2 ≥ 1 on the third frame; the setter also zeroes the
        /// timer.
        /// </summary>
        void UpdateReadMount(float elapsedTime)
        {
            if (m_isReadyForMountOn)
            {
                m_readyForMountTimeMark += elapsedTime;
                if (m_readyForMountTimeMark >= m_readForMountWait)
                {
                    isReadyForMountOn = false;
                }
            }
        }

        /// <summary>
        /// Active and Passive write the auto-attack flag to the blackboard; every other state
        /// erases it.
        /// </summary>
        protected override void OnPetStateChanged(PetState type)
        {
            bool autoAttack = false;
            if (type == PetState.Active || type == PetState.Passive)
            {
                autoAttack = true;
            }
            if (blackboard != null)
            {
                if (autoAttack)
                {
                    this.blackboard.Write_AutoAttack();
                }
                else
                {
                    this.blackboard.Erase_AutoAttack();
                }
            }
        }
        /// <summary>
        /// Tries the Rest state with a pooled command and updates at once so the change applies
        /// this frame.
        /// </summary>
        public override void DoRest()
        {
            CtrCmd cmd = SimplePool<CtrCmd>.sharedInstance.Allocate();
            fsm.TryTransTo((uint)EntityState.Rest, cmd);
            fsm.Update(0);
        }
        /// <summary>
        /// Collect copies the single ulong target from the action payload into the command, and
        /// reader and writer are disposed even if the read throws. Other commands go to the base
        /// translator only while a transform exists, otherwise false is returned.
        /// </summary>
        public override bool ActionCmd_Translate(ActionCmd action, CtrCmd cmd)
        {
            bool accepted = false;

            ActionCmdId ctrlCmd = (ActionCmdId)action.m_id;

            if (ctrlCmd == ActionCmdId.Collect)
            {
                cmd.id = action.m_id;

                DataReader reader = action.CreateReader();
                DataWriter writer = cmd.CreateWriter();
                try
                {
                    ulong target = reader.Read<ulong>();
                    writer.Write<ulong>(target);
                }
                finally
                {
                    reader.Dispose();
                    writer.Dispose();
                }
            }
            else if (transform != null)
            {
                accepted = base.ActionCmd_Translate(action, cmd);
            }
            return accepted;
        }
        #endregion

        public int posIndexId
        {
            set
            {
                // Only a LocalPlayer host may change slots: the old slot is released first, then
                // the new one is kept only if it is not -1 and SetPosIndex accepts it.
                if ((hostEntity != null) && hostEntity.IsLocal()&& (hostEntity is LocalPlayer))
                {
                    //帮助：原映射位置去除
                    if (m_posIndexId != -1)
                    {
                        LPersistentData.RemovePosIndex(m_posIndexId);
                    }
                    //帮助：有空闲位置，那么设置持久化的映射列表
                    if ((value != -1) && LPersistentData.SetPosIndex(this.code, value))
                    {
                        m_posIndexId = value;
                    }
                }
            }
            get
            {
                return m_posIndexId;
            }
        }
    }
}
