/*
 * Extends Character with player behaviour: base-prop getters with fallbacks when props is absent,
 * weapon and career checks against config tables, the player's state machines, mount and passenger
 * handling, and translation of player action commands into control commands. Initialisation links
 * owned pets found in the scene and subscribes to the float attribute-change signal, and
 * Uninitialize removes that subscription again. A rider mounts and dismounts through MountUp and
 * MountDown, which also move the system pet. A passenger goes through HandleForMount,
 * SetMountState and TransToMount or TransOutMount, which move the FSM into or out of
 * MountAsPassenger. Each frame, Update reapplies buffs when the skin asks for it.
 */
using System;
using System.Collections.Generic;
using Common;
using UnityEngine;
using Network.Messages;
using PelroTo;
using UnityEngine.Serialization;

namespace PelnoTra
{
    public class Player : Character
    {
        /// <summary>
        /// PFSM state ids of the player's functions. They follow the RoleState ids (after the
        /// PlayerState ones); no role state is made for them (Character.CreateSateByID).
        /// </summary>
        public enum FunctionState
        {
            Waiting = (int)RoleState.Count + 20,
        }

        public bool doubleMounted;

        protected override bool InitializeCustom(EntityInitInfo baseInfo)
        {
            // baseInfo must be a PlayerInitInfo: the as-cast gives null otherwise, and InitPetList
            // reads the pet list from it directly.
            RoleLoader.PlayerInitInfo init_info = baseInfo as RoleLoader.PlayerInitInfo;

            m_logicBodyRadius = 0;

            base.InitializeCustom(baseInfo);

            InitPetList(init_info);

            InitSigs();

            return true;
        }

        /// <summary>
        /// Re-initialisation redoes only the base work and the signal subscription; the pet list is
        /// not rebuilt.
        /// </summary>
        protected override bool ReInitializeCustom()
        {
            base.ReInitializeCustom();
            InitSigs();
            return true;
        }

        protected void InitPetList(RoleLoader.PlayerInitInfo initInfo)
        {
            if (initInfo.m_pet_list != null)
            {
                // Each pet code is resolved through the current scene. When there is no scene, or
                // no Pet with that code, the entry is skipped, so pets not yet in the scene are
                // not linked.
                for (int i = 0; i < initInfo.m_pet_list.Count; i++)
                {
                    if (scene == null)
                        continue;
                    Pet pet = scene.Find<Pet>(initInfo.m_pet_list[i]);
                    if (pet != null)
                        InsertOwnPet(pet);
                }
            }
        }

        public override void Uninitialize()
        {
            base.Uninitialize();
            // Removes the handler InitSigs added, so a player that has been uninitialised no
            // longer receives attribute changes.
            UninitSigs();
        }

        /// <summary>
        /// 获取玩家等级
        /// </summary>
        public int GetProp_Level()
        {
            // Every GetProp_ getter falls back when props is null: 0 for level and HP, an empty
            // string for the name, "0" for the role ID, Undefine for career and race, Female for
            // sex and 1 for the base head.
            if (props != null)
            {
                return props.GetBaseProp<int>(RolebaseAttribute.Level);
            }
            return 0;
        }
        

        /// <summary>
        /// 血量百分比，3倍精度
        /// </summary>
        public int GetProp_HpPercent()
        {
            if (props != null)
            {
                return props.GetBaseProp<int>(RolebaseAttribute.PerformanceHpPer);
            }
            return 0;
        }

        /// <summary>
        /// 获得战斗力
        /// </summary>
        public virtual ulong GetForce(bool isAll = false)
        {
            // Unlike the GetProp_ getters, this reads props without a null check, so props must be
            // set. With isAll, pet force is added to player force as unsigned 64-bit values.
            ulong force = props.GetBaseProp<ulong>(RolebaseAttribute.PriProp_PlayerForce);
            if (isAll)
            {
                force += props.GetBaseProp<ulong>(RolebaseAttribute.PriProp_PetForce);
            }
            return force;
        }

        

        /// <summary>
        /// 获取玩家昵称
        /// </summary>
        public string GetProp_Name()
        {
            if (null != props)
            {
                return props.GetBaseProp<string>(RolebaseAttribute.Name);
            }
            return string.Empty;
        }

        /// <summary>
        /// 获取玩家ID,目前用于离线消息发送对象
        /// </summary>
        public string GetProp_RoleID()
        {
            if (null != props)
            {
                // The 64-bit role id is returned as its decimal string.
                return props.GetBaseProp<System.UInt64>(RolebaseAttribute.RoleID).ToString();
            }
            return "0";
        }

        /// <summary>
        /// 获取玩家职业
        /// </summary>
        public Career GetProp_Career()
        {
            if (null != props)
            {
                return (Career)props.GetBaseProp<int>(RolebaseAttribute.Career);
            }
            return Career.Undefine;
        }

        /// <summary>
        /// 获取玩家种族
        /// </summary>
        public Race GetProp_Race()
        {
            if (null != props)
            {
                return (Race)props.GetBaseProp<int>(RolebaseAttribute.Race);
            }
            return Race.Undefine;
        }

        /// <summary>
        /// 获取玩家性别
        /// </summary>
        public Sex GetProp_Sex()
        {
            if (null != props)
            {
                return (Sex)props.GetBaseProp<int>(RolebaseAttribute.Sex);
            }
            return Sex.Female;
        }

        /// <summary>
        /// 获取玩家头部ID
        /// </summary>
        public int GetProp_BaseHead()
        {
            if (null != props)
            {
                return props.GetBaseProp<int>(RolebaseAttribute.BaseHeadID);
            }
            return 1;
        }

        /// <summary>
        /// 获得玩家时装列表
        /// </summary>
        public List<int> GetProp_FashionList()
        {

            // Only fashion ids above 0 are added, always in the order head, clothes, major hand,
            // wing, spirit, expression, so the list can hold fewer than six entries. The result
            // has the List<int> form that EquipDataForEntity.SetFashion accepts.
            List<int> list = new List<int>();
            if (null != props)
            {
                if (props.GetBaseProp<int>(RolebaseAttribute.FashionHead) > 0)
                {
                    list.Add(props.GetBaseProp<int>(RolebaseAttribute.FashionHead));
                }

                if (props.GetBaseProp<int>(RolebaseAttribute.FashionClothes) > 0)
                {
                    list.Add(props.GetBaseProp<int>(RolebaseAttribute.FashionClothes));
                }

                if (props.GetBaseProp<int>(RolebaseAttribute.FashionMajorHand) > 0)
                {
                    list.Add(props.GetBaseProp<int>(RolebaseAttribute.FashionMajorHand));
                }
                if (props.GetBaseProp<int>(RolebaseAttribute.FashionWing) > 0)
                {
                    list.Add(props.GetBaseProp<int>(RolebaseAttribute.FashionWing));
                }
                //精灵模型
                if (props.GetBaseProp<int>(RolebaseAttribute.FashionSpirit) > 0)
                {
                    list.Add(props.GetBaseProp<int>(RolebaseAttribute.FashionSpirit));
                }
                //表情
                if (props.GetBaseProp<int>(RolebaseAttribute.FashionExpression) > 0)
                {
                    list.Add(props.GetBaseProp<int>(RolebaseAttribute.FashionExpression));
                }
            }
            return list;
        }


        /// <summary>
        /// 装备武器类型
        /// </summary>
        /// <returns>未获得武器信息返回-1，错误武器返回0，正确返回1</returns>
        public int CheckWeaponType()
        {
            // The attribute at __EquipmentIDBegin is read as the main weapon's equipment id. The
            // result is -1 when the equipment table has no row for it, 0 when the row's SubType
            // differs from the career's weapon type, and 1 when they match.
            int mainWeaponID = props.GetBaseProp<int>(RolebaseAttribute.__EquipmentIDBegin);
            Database.Cfgequipment weaponData = Database.Cfgequipment.Get(mainWeaponID);
            if (weaponData == null)
            {
                return -1;
            }
            if (!CheckWeapon(weaponData.SubType))
            {
                return 0;
            }
            return 1;
        }

        void InitSigs()
        {        
            Game.Sig.property.slot_AttributeChange_float += OnBasePropertyChangedfloat;
        }

        void UninitSigs()
        {
            Game.Sig.property.slot_AttributeChange_float -= OnBasePropertyChangedfloat;
        }

        public bool CheckWeapon(int weaponType)
        {
            // Looks up the player description row for the current career; the row is used without
            // a null check, so every career this runs for needs one.
            Database.Cfgplayer_desc playerDesc = Database.Cfgplayer_desc.Get(props.GetBaseProp<int>(RolebaseAttribute.Career));

            return weaponType == playerDesc.weapon;
        }


        /// <summary>
        /// 初始化状态机。
        /// 子类重载该方法。
        /// </summary>
        protected override bool SetupFSM()
        {
            // The physics machine gets only the on-ground state. The entity FSM gets the player's
            // states and the default EntityState._Begin. Each machine is filled with states before
            // Init is called on it.
            m_controller = null;

            m_physicsState.AddState(new PhxState_OnGround(this));
            m_physicsState.SetDefaultStateId(PhysicsState.OnGround);
            m_physicsState.Init(null);

            ResetDirection(0.0f);

            m_fsm = new EntityFSM(this);
            m_fsm.AddState(new Idle());
            m_fsm.AddState(new Wait());
            m_fsm.AddState(new PlayerFSM.Move());
            m_fsm.AddState(new PlayerFSM.MoveStop());
            m_fsm.AddState(new BeAttacked());
            m_fsm.AddState(new Casting());
            m_fsm.AddState(new UseSkill());
            m_fsm.AddState(new Dead());
            m_fsm.AddState(new OutControl());
            m_fsm.AddState(new Collect());
            m_fsm.AddState(new UseableObj());
            m_fsm.AddState(new Prepare());
            m_fsm.AddState(new AnimPlay());
            m_fsm.AddState(new ComboCheck());
            m_fsm.AddState(new Dash());
            m_fsm.AddState(new DigTreasure());
            m_fsm.AddState(new Rest());
            // MountAsPassenger and Dance are the states TransToMount and DoDance transition into,
            // so both of those paths depend on them being added here.
            m_fsm.AddState(new MountAsPassenger());
            m_fsm.AddState(new Dance());
            m_fsm.AddState(new UseLifeSkill());
            m_fsm.AddState(new UseFurniture());
            m_fsm.AddState(new FlyTo());

            m_fsm.SetDefaultStateId(EntityState._Begin);
            m_fsm.Init(this);
            return true;
        }

        public void OnBasePropertyChangedfloat(Character character, RolebaseAttribute type, float value)
        {
            if (IsDead() || character == null)
            {
                return;
            }
        }

        public List<refineLevel> GetNetFormatRefineLevels()
        {
            List<refineLevel> netFormatLevels = new List<refineLevel>();
            // Walks the eight consecutive attributes that start at __EquipRefiningBegin. The
            // offset from that start becomes m_type, so entries come out in order with types 0 to
            // 7. Both values are cast to byte; in an unchecked context a level above 255 wraps, so
            // 300 becomes 44.
            for (RolebaseAttribute i = RolebaseAttribute.__EquipRefiningBegin; i < RolebaseAttribute.__EquipRefiningBegin + 8; i++)
            {
                int level = props.GetBaseProp<int>(i);
                int type = i - RolebaseAttribute.__EquipRefiningBegin;
                refineLevel r = new refineLevel();
                r.m_type = (byte)type;
                r.m_level = (byte)level;
                netFormatLevels.Add(r);
            }
            return netFormatLevels;
        }

        public List<visibleEquip> GetNetFormatVisualEquips()
        {
            return null;
        }

        /// <summary>
        /// Applies race, sex and career to the skin, checks the idle and run animations, then
        /// equips the visible items. The same equipment goes to BattleRoyaleManager for players
        /// other than the local one when that manager has a player list. CheckComponents runs
        /// before any rider pairing.
        /// </summary>
        protected void SyncVisualEquips(RoleLoader.PlayerInitInfo initInfo)
        {
            (skin as PlayerSkin).SetBaseInfo((Race)initInfo.m_race, (Sex)initInfo.m_sex, (Career)initInfo.m_career);
            skin.CheckAnimation("idle", SkinComponentsType.Count);
            skin.CheckAnimation("run", SkinComponentsType.Count);
            Equip(initInfo.m_visible_equips);
            if (null != Singleton<BattleRoyaleManager>.Instance.allPlayers && !IsLocalPlayer())
                Singleton<BattleRoyaleManager>.Instance.UpdateEquip(this, initInfo.m_visible_equips);

           
            CheckComponents();
            // With m_otherCode 0 no pairing happens. With a mount id, this player drives and the
            // other becomes its passenger. Without one, this player rides as the other's
            // passenger. Either way nothing is paired if the other player is not in the active
            // scene.
            if (initInfo.m_otherCode != 0)
            {
                if (initInfo.m_mountID != 0)
                {
                    Player player = WorldState.activeScene == null ? null : WorldState.activeScene.Find<Player>(initInfo.m_otherCode);
                    if (player != null)
                    {
                        player.HandleForMount(this);
                        AddPassenger(player);
                    }
                }
                else
                {
                    Player player = WorldState.activeScene == null ? null : WorldState.activeScene.Find<Player>(initInfo.m_otherCode);
                    if (player != null)
                    {
                        HandleForMount(player);
                        player.AddPassenger(this);
                    }
                }
            }
        }

        public override bool OnDeadResponse()
        {
            // Emits the dead-response signal and writes the log before two pfsm states are deleted
            // by id and the base response runs. The log line reads the name from props without a
            // null check.
            Game.Sig.Player.emit_DeadResponse.Invoke(this);
            Common.ULogFile.sharedInstance.LogEx("Awaken", GetType() + ":" + props.GetBaseProp<string>(RolebaseAttribute.Name) + "OnDeadResponse ");
            pfsm.DeleteState(9u);
            pfsm.DeleteState(10u);
            return base.OnDeadResponse();
        }

        public override bool ActionCmd_Translate(ActionCmd action, CtrCmd cmd)
        {
            // result is only set in the default branch, so the three player cases return false
            // even after the command has been copied.
            bool result = false;
            ActionCmdId id = (ActionCmdId)action.m_id;
            switch (id)
            {
                case ActionCmdId.Collect:
                    {
                        DataReader reader = action.CreateReader();
                        DataWriter writer = cmd.CreateWriter();
                        // The fields are written in the order they are read, a ulong target code
                        // and then an int parameter, so the command keeps the action's layout.
                        try
                        {
                            ActionCmdEx.SetId(cmd, ActionCmdId.Collect);
                            ulong targetCode = reader.Read<ulong>();
                            int param = reader.Read<int>();
                            writer.Write<ulong>(targetCode);
                            writer.Write<int>(param);
                        }
                        finally
                        {
                            reader.Dispose();
                            writer.Dispose();
                        }
                        break;
                    }
                case ActionCmdId.UseableObj:
                    {
                        DataReader reader = action.CreateReader();
                        DataWriter writer = cmd.CreateWriter();
                        try
                        {
                            ActionCmdEx.SetId(cmd, ActionCmdId.UseableObj);
                            ulong targetCode = reader.Read<ulong>();
                            int param = reader.Read<int>();
                            writer.Write<ulong>(targetCode);
                            writer.Write<int>(param);
                        }
                        finally
                        {
                            reader.Dispose();
                            writer.Dispose();
                        }
                        break;
                    }
                case ActionCmdId.Dash:
                    {
                        DataReader reader = action.CreateReader();
                        DataWriter writer = cmd.CreateWriter();
                        try
                        {
                            // Dash carries only its 2D target point.
                            ActionCmdEx.SetId(cmd, ActionCmdId.Dash);
                            Vector2 target = reader.Read<Vector2>();
                            writer.Write<Vector2>(target);
                        }
                        finally
                        {
                            reader.Dispose();
                            writer.Dispose();
                        }
                        break;
                    }
                default:
                    result = base.ActionCmd_Translate(action, cmd);
                    break;
            }
            return result;
        }

        public override void Update(float elapsedTime)
        {
            base.Update(elapsedTime);
            if (skin != null)
            {
                // The skin is assumed to be a PlayerSkin. When it sets needReloadBuff, buffs are
                // reapplied from buffCache and the flag is cleared, so the reload happens once and
                // not on every frame.
                PlayerSkin playerSkin = skin as PlayerSkin;
                if (playerSkin.needReloadBuff)
                {
                    buffCache.ReflushBuffs(this);
                    playerSkin.needReloadBuff = false;
                }
                skin.UpdatePlusModelAnimation();
            }
        }

        public override float cameraOffY
        { 
            get
            {
                // The camera lift comes from the mount skin row for the current mount model id. A
                // model id of 0 or below, or a missing row, gives 0.
                int mountModelID = props.GetBaseProp<int>(RolebaseAttribute.MountModelID);
                Database.CfgMountSkin mountSkinInfo = (mountModelID > 0) ? Database.CfgMountSkin.Get(mountModelID) : null;
                return (mountSkinInfo == null) ? 0f : mountSkinInfo.camera_up;
            }
        }

        protected override void OnSkinChange(int type, object parm)
        {
            base.OnSkinChange(type, parm);

            // For change types 1 to 3, parm is a SkinComponentsType. For Body or Mount, the normal
            // material is reloaded on that component's transform when it exists.
            if (type == 1 ||
                type == 2 ||
                type == 3)
            {
                SkinComponentsType skinType = (SkinComponentsType)parm;

                if (skinType == SkinComponentsType.Body ||
                    skinType == SkinComponentsType.Mount)
                {
                    UnityEngine.Transform component = skin.GetSkin(skinType);
                    if (component != null)
                    {
                        RoleLoader.LoadNormalMaterial(component);
                    }
                }
            }

        }

        protected virtual void OnMountDown()
        {

        }

        protected virtual void OnMountUp()
        {

        }

        private int FindeModelId()
        {
            // Returns 0 when there is no system pet or no config row for it. The value passes
            // through a ushort cast, so ids above 65535 wrap.
            int modelId = 0;
            Pet pet = FindSystemPet();
            if (pet != null)
            {
                Database.Cfgpet cfg = Database.Cfgpet.Get(pet.id);
                if (cfg != null)
                {
                    modelId = (ushort)cfg.MountModelID;
                }
            }

            return modelId;
        }

        public void MountUp(int petID, Character passenger = null)
        {
            // Mounts when not yet mounted, or when a nonzero petID differs from the current
            // MountID. Example: mounted on 3, petID 0 or 3 does nothing here, while 5 remounts.
            // The system pet is handled before MountOn runs.
            if(!mounted || (petID != 0 && petID != props.GetBaseProp<int>(RolebaseAttribute.MountID)))
            {
                PetChangeForMount(true, Vector2.zero);
                MountOn(petID);
            }

            // OnMountUp runs only if the player is mounted after the step above. The passenger is
            // added in every case, even when it is null.
            if (mounted)
            {
                OnMountUp();
            }
            AddPassenger(passenger);
        }


        public void MountDownSelf()
        {
            // position2d is read only when a transform exists; without one the player is not
            // dismounted.
            if(transform != null)
            {
                float x = position2d.x;
                float y = position2d.y;                
                MountDown(x, y);
            }

        }

        public void MountDown(float x, float y)
        {
            // Ignored while isLaunching. Otherwise the OnMountDown hook runs, then the base
            // MountDown, then the player leaves any passenger state and is placed on the ground at
            // (x, y), and finally the system pet is placed at the same point.
            if (isLaunching)
            {
                return;
            }
            OnMountDown();
            MountDown();
            Vector3 posNow = new Vector2(x, y);
            HandleForMount(null, posNow);
            PetChangeForMount(false, posNow);
        }

        private void PetChangeForMount(bool isUp, Vector2 pos)
        {         

            Pet pet = FindSystemPet();
            if (pet != null)
            {
                if (isUp)
                {
                    pet.HandleForMountUp();
                }
                else
                {
                   pet.HandleForMountDown(pos);
                }
            }

        }

        public PelroTo.AnimationPlayer mountAnim
        {
            get
            {
                // Null when not mounted, so callers get no animation player for a mount that is
                // not shown.
                return !mounted ? null : skin.GetAnimationPlayer(SkinComponentsType.Mount);
            }
        }

        protected override void OnBattlePropertyChanged(AllBattleProp type, float value)
        {
            switch (type)
            {
                case AllBattleProp.PriProp_MoveSpeed:
                    // A speed of 0 or below is treated as 5. Rotation speed is speed × turn_speed
                    // / 5 × BaseRotationSpeed: speed 10 with turn_speed 1 gives twice
                    // BaseRotationSpeed, and speed 5 gives exactly BaseRotationSpeed. The
                    // move-speed case does not reach the base handler.
                    if (value <= 0)
                    {
                        value = 5;
                    }
                    float deltaTime = Database.Cfgglobalsetup.GetFloat("turn_speed");
                    value *= deltaTime;
                    SetRotationSpeed(value / 5f * BaseRotationSpeed);
                    break;
                default:
                    base.OnBattlePropertyChanged(type, value);
                    break;
            }
        }


        private bool _inAwaken;

        /// <summary>
        /// 是否开启了觉醒状态
        /// </summary>
        public bool inAwaken
        {
            get { return _inAwaken; }
            set
            {
                // Setting the same value returns early, so Awaken runs only on a real change.
                if (_inAwaken == value)
                {
                    return;
                }

                _inAwaken = value;
                Awaken(value);
            }
        }
        
        #region 广场舞
        public virtual void DoDance(string name, float time, bool isLoop = false)
        {
            // Name, time and loop flag are written in this order into a pooled command that is
            // passed with the Dance transition.
            CtrCmd cmd = Common.SimplePool<CtrCmd>.sharedInstance.Allocate();
            DataWriter wrt = cmd.CreateWriter();
            wrt.Write<string>(name);
            wrt.Write<float>(time);
            wrt.Write<bool>(isLoop);
            // If the FSM refuses the transition, a low-priority system prompt is shown instead. On
            // success, Enter runs the Dance state.
            if (!fsm.TryTransTo((uint)EntityState.Dance, cmd))
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt,
                    Locale.TextManager.GetText_S(Locale.TextDef.square_dancing_string_10), null, null, 0,
                    MsgPriority.Low, true, true);
            }
            else fsm.Enter();
        }
        #endregion
        
        public void HandleForMount(Character driver = null, Vector2? pos = null)
        {
            // With a driver, the player enters the passenger state. Without one, it leaves that
            // state. If a position is given and the FSM is no longer in MountAsPassenger, the
            // player is then ray-cast to the ground at that point.
            if(driver != null)
            {
                SetMountState(true, driver);
            }
            else
            {
                SetMountState(false, null);
                if (transform != null && pos.HasValue && fsm.GetCurrentState().GetId() != (uint)EntityState.MountAsPassenger)
                {
                    RayCastToGroundXOZ(pos.Value);
                }

            }
        }

        public void SetMountState(bool value, Character driver)
        {
            // Does nothing without an FSM, for example before SetupFSM has run.
            if(fsm != null)
            {
                if (value)
                {
                    TransToMount(driver);
                }
                else
                {
                    TransOutMount();
                }
            }
        }

        public void TransToMount(Character driver)
        {
            // Dead players are not moved into the passenger state.
            if (fsm == null || IsDead()) return;
            EntityFState fsmState = fsm.GetCurrentState();
            // From any other state, the FSM transitions and is updated once with zero time so the
            // new state is current when it is cast to MountAsPassenger and given the driver. If
            // already in MountAsPassenger, the state is only refreshed.
            if (fsmState == null || (uint)EntityState.MountAsPassenger != fsmState.GetId())
            {
                fsm.TransTo((uint)EntityState.MountAsPassenger, null);
                fsm.Update(0);
                OnMountUp();
                (fsm.GetCurrentState() as MountAsPassenger).SetDriver(driver);
            }
            else
                fsmState.OnRefresh(null);
        }

        private void TransOutMount()
        {
            if (fsm != null)
            {
                // Does nothing unless the current state is MountAsPassenger. It sets the out
                // condition, updates once with zero time so the state can exit, and then runs the
                // OnMountDown hook.
                MountAsPassenger fsmState = fsm.GetCurrentState() as MountAsPassenger;
                if (fsmState != null)
                {
                    fsmState.SetOutCondition();
                    fsm.Update(0);
                    OnMountDown();
                }
            }
        }
    }
}
