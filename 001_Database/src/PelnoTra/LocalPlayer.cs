/*
 * Drives the locally controlled player. First initialization and re-initialization both set up the
 * camera, controller, pose, signals and direction mark. First initialization also fills props and
 * skills from the server's init info. Uninitialize stores buffs, the awaken flag, the model and
 * the double-mount flag in LPersistentData. ReInitializeCustom reads buffs, the skill cache, the
 * mount ID and the awaken flag back, so these survive a rebuild. Mounting is tracked in
 * mountState: a request moves it to Upping or Downing and sends a network message,
 * OnMountUp/OnMountDown settle it, and Update resolves it after a timeout. Freeze, auto-fight and
 * dead-zone escape act through the PlayerController's blackboard and the entity FSM.
 */
using System.Collections;
using Game;
using PelnoTra.PlayerBT;
using PelnoTra.VFX;
using UnityEngine;
using PelroTo;
using MapElement;
using Common;
using System.Collections.Generic;

namespace PelnoTra
{
    [EntityAttribute(Name = "LocalPlayer", DerivedEntity = typeof(LocalPlayer))]
    public class LocalPlayer : Player
    {
        /// <summary>
        /// The setter resets m_mountingTimer, so the Upping/Downing timeout in Update counts from
        /// the most recent change made through this property.
        /// </summary>
        public  TMountState mountState
        {
            get { return m_mountState; }
            set
            {
                m_mountState = value;
                m_mountingTimer = 0;
            }
        }
        /// <summary>
        /// Chooses which material OnSkinChange and SetXRayMaterial load onto skin parts. It starts
        /// true, so the X-ray material is applied until SetXRayMaterial(false) is called.
        /// </summary>
        private bool isXRayMaterial = true;
		/// <summary>
		/// Seconds an Upping or Downing state may last before Update forces it to settle.
		/// </summary>
		public const float KMountingStateKeepTime = 2f;
		#region static staff
		/// <summary>
		/// Static, so it is shared by every LocalPlayer instance and persists across
		/// re-initialization. QueryEscapeFromDeadZone uses it to send at most one leave-map request
		/// per 15 seconds.
		/// </summary>
		static float s_lastLeavePlanesQueryTime = 0f;
		#endregion

        TMountState m_mountState = TMountState.None;

		private DirectionMarkVFX m_mark;
        private SkillComponent m_skills;
		/// <summary>
		/// Multiplier read from the "trans_add" setting and applied to force while awakened. The
		/// default of 1 leaves force unchanged if InitializeComponent has not run.
		/// </summary>
		float m_awakenFactor = 1f;
		private float m_mountingTimer = 0f;
        #region Load

        /// <summary>
        /// 加载后初始化模型
        /// </summary>
        /// <param name="model"></param>
        private static void PostLoadModelInit(Transform model)
        {
            // Null models are ignored. Otherwise the transform goes through UnityUtils.Reset
            // before the common init with the local-player layer and its component flags.
            if (model != null)
            {
                Common.UnityUtils.Reset(model);

                // LocalPlayer 和 Player 的层初始化不同
                GameAssetsLoader.InitCommonWithLayer(model, LayerUtils.LocalPlayer, ModelComponent.Default | ModelComponent.Shadow | ModelComponent.ArtField | ModelComponent.OutLine);
            }
        }
        /// <summary>
        /// Set by ReInitializeCustom. The next Update reinitializes skill cooldowns once for the
        /// current map and then clears it.
        /// </summary>
        bool m_reInit = false;
        protected override EntitySkin LoadSkin(EntityInitInfo baseInfo)
        {
            PlayerSkin newSkin = null;
            // Only PlayerInitInfo produces a skin; any other init info makes this return null.
            // OnSkinChange is registered so material and idle handling follow every skin change.
            if (baseInfo is RoleLoader.PlayerInitInfo)
            {
                newSkin = EntitySkinManager.Instance.NewEntitySkin<PlayerSkin>(-9527, LayerUtils.LocalPlayer,true);
                newSkin.SetChangeCallback(OnSkinChange);
            }
            return newSkin;
        }
        protected override void OnSkinChange(int type, object parm)
        {
            base.OnSkinChange(type, parm);
            // Change types 1, 2 and 3 carry the changed SkinComponentsType in parm; other types
            // only reach the base handler. The changed part gets the current material. If the
            // FSM's current state id is 1 or 28, the looping idle clip is replayed on the new
            // skin.
            if (1 == type || 2 == type || 3 == type)
            {
                SkinComponentsType stype = (SkinComponentsType)parm;
                Transform t = skin.GetSkin(stype);
                if (t != null)
                {
                    if (isXRayMaterial)
                    {
                        RoleLoader.LoadXRayMaterial(t);
                    }
                    else
                    {
                        RoleLoader.LoadNormalMaterial(t);
                    }
                }
                if (null != fsm)
                {
                    EntityFState state = fsm.GetCurrentState();
                    if (null != state)
                    {
                        uint stateId = state.GetId();
                        if (1 == stateId || 28 == stateId)
                        {
                            Play("idle", WrapMode.Loop, true, 0.2f, 1.0f, 0);
                        }
                    }
                }
            }
        }
        public void SetXRayMaterial(bool _isXRayMaterial)
        {
            // Returns early when the flag is unchanged, so repeated calls do not reload materials.
            // The mount part is preferred; the body is used only when no mount skin exists.
            if (isXRayMaterial == _isXRayMaterial)
            {
                return;
            }
            isXRayMaterial = _isXRayMaterial;
            Transform t = skin.GetSkin(SkinComponentsType.Mount);
            if (t == null)
            {
                t = skin.GetSkin(SkinComponentsType.Body);
            }
            if (t != null)
            {
                if (isXRayMaterial)
                {
                    RoleLoader.LoadXRayMaterial(t);
                }
                else
                {
                    RoleLoader.LoadNormalMaterial(t);
                }
            }
        }
        /// <summary>
        /// Attaches or fetches the SkillComponent on the game object, makes this player its owner,
        /// and publishes it to LPersistentData.skillStatus. It also caches the awaken force
        /// multiplier.
        /// </summary>
        protected override bool InitializeComponent()
        {
            base.InitializeComponent();

            m_skills = UnityUtils.RequireComponent<SkillComponent>(m_gameObject);
            m_skills.SetOwner(this);
            LPersistentData.skillStatus = m_skills;

            m_awakenFactor = Database.Cfgglobalsetup.GetFloat("trans_add");
            return true;
        }

        /// <summary>
        /// Rebuilds the player from persisted data instead of init info. The step order matches
        /// InitializeCustom, but props and skills are not reloaded from the server. Restoring
        /// cached objects comes last, and m_reInit defers the cooldown reset to the first Update.
        /// </summary>
        protected override bool ReInitializeCustom()
        {
            // 相机、操纵
            InitCommon();

            base.ReInitializeCustom();

            // 设置位置和朝向
            InitPose();

            InitSigs();

            InitGadgets();
            ReLoadCachedObject(); //缓存
            m_reInit = true;

            return true;
        }
        void ReLoadCachedObject()
        {
            //buff
            m_buffCache = LPersistentData.buffCache;
            if(m_buffCache !=null)
            {
                m_buffCache.Owner = this; //owner替换要提前
                m_buffCache.HandleDisplay(true);
            }
            //技能 CD
            m_skillCache = LPersistentData.skillCache;
            if (m_skillCache != null)
            { 
                m_skillCache.SetOwner(this);
            }
            //清空cd
            if(m_skills != null)
                m_skills.Initialize();

			// The mount ID comes from the persisted props. Any non-zero value remounts the player
			// right away.
			int mountID = LPersistentData.props.GetBaseProp<int> (RolebaseAttribute.MountID);
			if (mountID != 0) 
			{
				MountUp(mountID, null);
			}
			inAwaken = LPersistentData.inAwaken;
			if(props != null)
			{
				// Re-emits the HP and HP-percent messages with the same arguments InitProps uses.
				props.EmitHpMesg(int.MaxValue);
				props.EmitHpPerMesg(200);
			}
        }

        /// <summary>
        /// Props and the skill component are filled only when init info is given. Pose, signals,
        /// gadgets, the pet position list and the PlayerEntityInited signal follow in every case.
        /// </summary>
        protected override bool InitializeCustom(EntityInitInfo baseInfo)
        {
            // 相机、操纵
            InitCommon();

            base.InitializeCustom(baseInfo);

            // 初始化属性和皮肤
            if (baseInfo != null)
            {
                LPersistentData.playerCode = baseInfo.m_code;
                RoleLoader.LocalPlayerInitInfo initInfo = baseInfo as RoleLoader.LocalPlayerInitInfo;
                InitProps(initInfo);
                InitSkillComponent();
            }

            InitPose();

            InitSigs();

            InitGadgets();

            // 添加pos缓存，记录放召唤兽的位置
            LPersistentData.InitPetPosList();

            // 设置玩家实例
            Sig.player.emit_PlayerEntityInited(this);

            // Checks the mount-specific owner animation when the props' MountModelID has a mount
            // skin config, and "run" otherwise.
            Database.CfgMountSkin conf = Database.CfgMountSkin.Get (props.GetBaseProp<int>(RolebaseAttribute.MountModelID));
            if (conf != null) 
            {
                this.skin.CheckAnimation(conf.ownerMountAnim, SkinComponentsType.Count);
            }
            else 
            {
                this.skin.CheckAnimation("run", SkinComponentsType.Count);
            }
            return true;
        }

        private void InitSkillComponent()
        {
            m_skills.Initialize();
        }

        void InitCommon()
        {
            // Runs on every init and re-init. It locks LOD, resets the VFX LOD level and replaces
            // the controller with a new, initialized PlayerController.
            lodImmutable = true;
            m_vfxLODLevel = VFXLODLevel.Default;
            m_controller = new PlayerController(this);
            (m_controller as PlayerController).Initialize();
        }

        /// <summary>
        /// Reapplies props and the character's buffs from new init info. An HP percent of zero or
        /// below moves the FSM to Dead with a pooled command carrying a single true value.
        /// </summary>
        public void SyncInfo(RoleLoader.LocalPlayerInitInfo initInfo)
        {
            InitProps(initInfo);
            buffCache.InitCharacteBuffs(initInfo.m_buffs);
            if (0 >= initInfo.m_hpPer)
            {
                CtrCmd cmd = SimplePool<CtrCmd>.sharedInstance.Allocate();
                using (DataWriter writer = cmd.CreateWriter())
                {
                    writer.Write(true);
                }
                m_fsm.TryTransTo(EntityState.Dead, cmd);
            }
        }

        private void InitProps(RoleLoader.LocalPlayerInitInfo initInfo)
        {
            if (props != null)
            {
                // Points LPersistentData.props at this player's props, so later re-initialization
                // (for example, the mount ID lookup) reads these values.
                LPersistentData.props = props;
                LPersistentData.isAutoAttackGuideOver = true;
                // 根属性
                props.id = initInfo.m_roleID;
                props.SetBaseProp(RolebaseAttribute.Mp, (int)(initInfo.m_mp));
                props.SetBaseProp(RolebaseAttribute.Hp, (int)(initInfo.m_hp));
                props.SetBaseProp(RolebaseAttribute.Sp, (int)(initInfo.m_sp));
                props.SetBaseProp(RolebaseAttribute.MaxSp, (int)(initInfo.m_max_sp));
                props.SetBaseProp(RolebaseAttribute.Code, (initInfo.m_code));
                props.SetBaseProp(RolebaseAttribute.RoleID, (initInfo.m_roleID));
                props.SetBaseProp(RolebaseAttribute.Name, (initInfo.m_name));
                props.SetBaseProp(RolebaseAttribute.M_x, (float)(initInfo.m_x));
                // The 2D position props take world x and z, so M_y receives m_z.
                props.SetBaseProp(RolebaseAttribute.M_y, (float)(initInfo.m_z));
                props.SetBaseProp(RolebaseAttribute.Career, (int)(initInfo.m_career));
                props.SetBaseProp(RolebaseAttribute.Level, (int)(initInfo.m_level));
                props.SetBaseProp(RolebaseAttribute.Camp, (initInfo.m_camp));
                props.SetBaseProp(RolebaseAttribute.Race, (int)(initInfo.m_race));
                props.SetBaseProp(RolebaseAttribute.Sex, (int)(initInfo.m_sex));
                props.SetBaseProp(RolebaseAttribute.Vip, (int)(initInfo.m_vip));
                props.SetBaseProp(RolebaseAttribute.Exp, (int)(initInfo.m_exp));
                props.SetBaseProp(RolebaseAttribute.MaxExp, (int)(initInfo.m_maxExp));
				props.SetBaseProp(RolebaseAttribute.UnionContrib, (int)(initInfo.m_unionContrib));
                props.SetBaseProp(RolebaseAttribute.HpPerecnt, (int)(initInfo.m_hpPer));
                props.SetBaseProp(RolebaseAttribute.PKMode, (int)(initInfo.m_pkMode));
                props.SetBaseProp(RolebaseAttribute.MaxCourage, (int)(initInfo.m_max_courage));
                props.SetBaseProp(RolebaseAttribute.BaseHeadID, (initInfo.m_head));
                props.SetBaseProp(RolebaseAttribute.ServerName, (initInfo.m_serverName));
                props.SetBaseProp(RolebaseAttribute.MyServerName, (initInfo.m_myServerName));
                props.SetBaseProp(RolebaseAttribute.CrossFlaging, (initInfo.m_crossFlag));

                // 战斗属性
                props.SetBattleProp(AllBattleProp.PriProp_HP, (float)initInfo.m_hp);
                props.SetBattleProp(AllBattleProp.Mana, (float)initInfo.m_mp);
                props.SetBattleProp(AllBattleProp.PriProp_MoveSpeed, (float)initInfo.m_speed);
                Database.Cfgplayer_desc cpd = Database.Cfgplayer_desc.Get((int)initInfo.m_career);
                if (cpd != null) 
                {
                    props.SetBaseProp(RolebaseAttribute.BaseMoveSpeed, cpd.MoveSpeed);
                }
                
                props.EmitHpPerMesg(200);
                props.EmitHpMesg(int.MaxValue);

                if (initInfo.m_refine_levels != null)
                {
                    for (int i = 0; i < initInfo.m_refine_levels.Count; ++i)
                    {
                        // Each refining entry maps to the attribute at __EquipRefiningBegin plus
                        // its type. For example, type 3 lands three slots after the range start.
                        RolebaseAttribute attr = (RolebaseAttribute)(RolebaseAttribute.__EquipRefiningBegin + initInfo.m_refine_levels[i].m_type);
                        props.SetBaseProp(attr, (int)initInfo.m_refine_levels[i].m_level);
                    }
                }
                // 初始化货币信息
                if (initInfo.m_moneys != null)
                {
                    for (int i = 0; i < initInfo.m_moneys.Count; ++i)
                    {
                        Network.Messages.MoneyInit m = initInfo.m_moneys[i];
                        // 对服务器传回的消费货币特殊处理
                        if (m != null)
                        {
                            // Each money entry sets the attribute that matches its wealth type. A
                            // ptb_for_use entry also subtracts its value from the Diamond value
                            // set so far. For example, Diamond 500 and ptb_for_use 100 give 400. A
                            // Diamond entry later in the list overwrites that result.
                            props.SetBaseProp(RoleDefine.GetRoleBaseAtrByWealthy((WealthType)m.m_moneyType), (int)m.m_value);

                            // 用于支付优惠券
                            if (m.m_moneyType == (int)WealthType.ptb_for_use)
                            {
                                props.SetBaseProp(RolebaseAttribute.Diamond, props.GetBaseProp<int>(RolebaseAttribute.Diamond) - (int)m.m_value);
                            }
                        }
                    }
                }
				SyncVisualEquips (initInfo);
            }
        }

        /// <summary>
        /// Points the camera at the player, then faces it along the nearest waypoint's forward.
        /// With no waypoint it faces the map centre, which is half the navigator's 2D size. For
        /// example, a 200×100 map gives (100, 50) on the XZ plane. Without a navigator the facing
        /// is left unchanged.
        /// </summary>
        private void InitPose()
        {
            RebindCamera();
            Navigator nav = m_scene.navigator;
            if (null != nav)
            {
                Vector2 center = nav.Get2DSize() * 0.5f;

                Vector3 pos = position;
                WayPointNode wpn = scene.GetNearestWayPoint(ref pos);
                if (null != wpn)
                {
                    Vector3 target = position + wpn.forward;
                    LookAtPosition(target, false);
                }
                else
                {
                    LookAtPosition(MathLib.ToVector3_XOZ(ref center), false);
                }
            }
        }

        /// <summary>
        /// Both init paths subscribe here. UninitSigs, called first in Uninitialize, removes the
        /// same two handlers, so each subscription is paired with one teardown.
        /// </summary>
        private void InitSigs()
        {
            Sig.property.slot_AttributeChange_int += OnBasePropertyChanged;
            Sig.scene.slot_RoleDead += OnRoleDead;
        }

        void UninitSigs()
        {
            Sig.property.slot_AttributeChange_int -= OnBasePropertyChanged;
            Sig.scene.slot_RoleDead -= OnRoleDead;
        }

        private void InitGadgets()
        {
            // 指引标记
            m_mark = new DirectionMarkVFX(transform);
        }

        public override SkillComponent GetSkillCompent()
        {
            return m_skills;
        }


        #endregion

        #region Action
        //主动下坐骑
        //downType -- 坐骑下来时播发提示类型（0-拖拽宠物下坐骑  1-坐骑副驾驶下马）
        public bool RequestMountDown( int downType = 0)
        {
            // Returns true only when a dismount request was actually sent. In MountAttack the
            // request is deferred to the dialog's confirm button and the method returns false.
            // Otherwise it needs mountState Mounted and an unfrozen controller. Sending a request
            // sets mountState to Downing.
            if (mounted)
            {
				EntityFState entityFState = fsm.GetCurrentState ();

				//坐骑攻击状态下坐骑下线 需要弹框
				if(entityFState.GetId () == (uint)PelroTo.EntityState.MountAttack)
				{
					var okButtonInfo = new ButtonInformation();
					okButtonInfo.buttonName = Singleton<Locale.TextManager>.Instance.GetTextConfirm();
					okButtonInfo.buttonFunc = delegate()
					{
						//确定下坐骑
						PlayerController controller = actionCmdController as PlayerController;
						if( controller != null && !controller.isFreezed)
						{
							mountState = TMountState.Downing;
							Network.Messages.U2GS_OffMountPet downReq = new Network.Messages.U2GS_OffMountPet();
							Network.Networker.Instance.SendMessage(downReq);
						}
					};
					var cancelButtonInfo = new ButtonInformation();
					cancelButtonInfo.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();
					string text = "";
					// Only downType 0 or 1 selects a message; any other value shows the dialog
					// with empty text.
					if(downType == 0)
					{
						text = Locale.TextManager.GetText_S(Locale.TextDef.mount_tuoligongcheng);
					}
					else if(downType == 1)
					{
						text = Locale.TextManager.GetText_S(Locale.TextDef.mount_futali_text1);
					}

					Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, text, okButtonInfo,
				                                                cancelButtonInfo, 0, MsgPriority.Low, true, true);

					return false;
				}
				//正常攻击坐骑下坐骑
				else if(mountState == TMountState.Mounted)
                {
                    PlayerController controller = actionCmdController as PlayerController;
                    if( controller != null && !controller.isFreezed)
                    {
                        mountState = TMountState.Downing;
                        Network.Messages.U2GS_OffMountPet downReq = new Network.Messages.U2GS_OffMountPet();
                        Network.Networker.Instance.SendMessage(downReq);
                        return true;
                    }
                }
            }
            return false;
        }

        public void RequestMountDownImediately()
        {
            // MountDownSelf runs only when a request was sent right away. In the MountAttack
            // dialog path RequestMountDown returns false, so nothing happens until the player
            // confirms.
            if (mounted && RequestMountDown(1))
            {
                MountDownSelf();    // 不播放特效直接下坐骑
            }
        }

        public void CheckAutoAttack()
        {
            // Auto-attack is turned on only in copy maps whose auto_battle setting is 2; in every
            // other map it is erased. This throws if the map has no mapsetting config or the
            // controller is not a PlayerController.
            Blackboard blackboard = (actionCmdController as PlayerController).blackboard;
            Database.Cfgmapsetting config = Database.Cfgmapsetting.Get(m_scene.mapId);
            if(config.GetMapType() == Database.TMapType.Copy && config.auto_battle == 2)
            {
                blackboard.Write_AutoAttack();
                return;
            }
            blackboard.Erase_AutoAttack();
        }
        #endregion

        #region Sig
        /// <summary>
        /// 摄像头对准自己
        /// </summary>
        protected void RebindCamera()
        {
            if (m_scene != null)
            {
                m_scene.SetCameraTarget(this);
            }
        }

        /// <summary>
        /// The base mount handlers run after mountState settles, so any logic they trigger sees
        /// None or Mounted instead of Upping or Downing.
        /// </summary>
        protected override void OnMountDown()
        {
            mountState = TMountState.None;
            base.OnMountDown();
        }

        protected override void OnMountUp()
        {
            mountState = TMountState.Mounted;
            base.OnMountUp();
        }

        /// <summary>
        /// 主角死亡时检测是否为宠物
        /// 如果是，从全局POS列表中去除该POS地址，并且让所有记录在该记录之后的宠物充填前一个POS地址
        /// </summary>
        /// <param name="character">场景中的玩家或者怪物</param>
        /// <param name="deadInfo">包含伤害信息和死亡动画名称</param>
        private void OnRoleDead(Character character, Character.DeadInfo deadInfo)
        {
            // Only pets owned locally matter. After their position index is removed, the list is
            // scanned from its end. The first pet found with a non-zero entry at an index above
            // the freed slot moves into that slot, and the scan stops. At most one pet moves per
            // death.
            if (character.IsLocal())
            {
                Pet deadPet = character as Pet;
                if (deadPet != null)
                {
                    int iDelIndex = deadPet.posIndexId;
                    LPersistentData.RemovePosIndex(iDelIndex);
                    for (int i = LPersistentData.petPosIndexList.Count - 1; i >= 0; i--)
                    {
                        if (iDelIndex < i && LPersistentData.petPosIndexList[i] != 0)
                        {
                            Pet otherPet = scene.Find<Pet>(LPersistentData.petPosIndexList[i]);
                            if (otherPet != null)
                            {
                                otherPet.posIndexId = iDelIndex;
                                break;
                            }
                        }
                    }
                }
            }
        }

		/// <summary>
		/// Waits each frame until the mount-up process ends. On success, the system pet's
		/// controller, blackboard and FSM are cleared before the mount request is sent. If there is
		/// no pet or it is asleep, nothing is sent and mountState stays Upping until Update's
		/// timeout sets it to None. On timeout, mountState is reset and a prompt is shown.
		/// </summary>
		private IEnumerator MountUp()
		{
			// 播放坐骑特效
            MountUpProcess.Open(1.5f);
			bool isTimeout;
			while( ! MountUpProcess.IsEnd(out isTimeout))
			{
				yield return new WaitForEndOfFrame();
			}
			if( ! isTimeout)
			{
                Pet pet = FindSystemPet();
                if (null != pet && !pet.isSleep)
                {
                    QActionCmdController ctrlPet = pet.actionCmdController as QActionCmdController;
                    if (ctrlPet != null)
                    {
                        ctrlPet.StopAction();
                        ctrlPet.Clear();
                    }

                    // 清除输入缓存
                    if (pet.blackboard != null)
                    {
                        pet.blackboard.EraseAll();
                    }

                    // 清除用过的状态机状态缓存
                    if (pet.fsm != null)
                    {
                        // Jumping to _Begin and ticking once with zero time makes the pet's FSM
                        // leave its previous state before mounting.
                        pet.fsm.TryTransTo(EntityState._Begin, null);
                        pet.fsm.Update(0);
                    }

                    pet.isReadyForMountOn = true;
                    Network.Messages.U2GS_OnMountPet upReq = new Network.Messages.U2GS_OnMountPet();
                    Network.Networker.Instance.SendMessage(upReq);
                }
			}
			else
			{
				mountState = TMountState.None;
				Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.mountUpTerminal), null, null, 0, MsgPriority.Low, true, true);
			}
		}
		
        /// <summary>
        /// 主动请求上坐骑
        /// </summary>
		public void RequsetMountUpEquiped()
		{
			// Starts the mount coroutine only when a live, awake system pet exists and the player
			// is unmounted, out of combat, alive, not awakened, not transformed and in state None.
			// A transformed player instead gets a prompt saying it cannot mount.
			Pet pet = FindSystemPet();

			if (null != pet && 
                ! pet.IsDeadOrSleep() &&
				! mounted && 
				! props.IsInCombatState() && 
				! IsDead() && 
				!inAwaken && 
				!skin.isTransform && 
				mountState == TMountState.None)
			{
				mountState = TMountState.Upping;
				Common.Root.coro.StartCoroutine(MountUp());
			}

			if (skin.isTransform) {
				Singleton<SinglePanelMgr>.Instance.MessagePanel (MsgType.SystemPrompt, Locale.TextManager.GetText_S (Locale.TextDef.transfiguration_nomount), null, null, 0, MsgPriority.Low, true, true);   
			}

		}
		#endregion

        public bool IsHaveTransBuff()
        {
            if (pfsm.IsExistState((uint)PFSM.State.Transform))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Signals are removed first, so no handler runs while teardown is in progress. Controller,
        /// mark, skills and pfsm are unloaded and nulled. The skin branch exits any life-skill
        /// state, stores the model and double-mount flag, and dismounts a passenger. Pets, buffs
        /// and the awaken flag are then saved to LPersistentData before the skin reference is
        /// cleared and the base teardown runs.
        /// </summary>
        public override void Uninitialize()
        {
            UninitSigs();

            if (m_skillCache != null)
            {
                m_skillCache.Clear();
            }

            if (m_controller != null)
            {
                m_controller.Uninitialize();
                m_controller = null;
            }

            if (m_mark != null)
            {
                m_mark.Unload();
                m_mark = null;
            }

            if (m_skills != null)
            {
                m_skills.Uninitialize();
                m_skills = null;
            }
            if (m_pfsm != null)
            {
                m_pfsm.Destroy();
                m_pfsm = null;
            }

            if (skin != null)
            {
                if (fsm != null)
                {
                    UseLifeSkill ulsCmd = fsm.GetCurrentState() as UseLifeSkill;
                    if (ulsCmd != null)
                    {
                        ulsCmd.Exit();
                    }
                }
                LPersistentData.playerModel = skin as PlayerSkin;
                LPersistentData.doubleMount = doubleMounted;
                if (mountedAsPassenger)
                {
                    MountDownSelf();
                }

                // 接还在跳跃时如果卸载碰撞体，控制位会被强制修改，接着就没机会复原了，在此卸载
                if (MapElement.TransferTrigger.isInJump)
                {
                    MapElement.TransferTrigger.isInJump = false;
                    MapElement.TransferTrigger.currentTrigger = null;
                    UninstallLaunchCarrier();
                }
            }

            LPersistentData.ClearPetPosList();
            LPersistentData.buffCache = m_buffCache;
            LPersistentData.inAwaken = inAwaken;
            if (m_buffCache != null)
            {
                m_buffCache.HandleDisplay(false);
            }
            
            ResetPFSM();
            m_skin = null;
            base.Uninitialize();
        }

        /// <summary>
        /// Only transform-to and transform-back flows are exited; other active PFSM states are left
        /// untouched.
        /// </summary>
        void ResetPFSM()
        {
            if (pfsm != null)
            {
                List<PFSM.StateBase> flows = pfsm.CurrentStates;
                for (int i = 0; i < flows.Count; i++)
                {
                    PFSM.StateBase state = flows[i];
                    if (state is PFSM.StateTransformTo)
                    {
                        state.Exit();
                    }
                    if (state is PFSM.StateTransformBack)
                    {
                        state.Exit();
                    }
                }
            }
            
        }

        #region 统计玩家力
        /// <summary>
        /// 获取战力
        /// </summary>
        /// <param name="isAll"> 是否算上宠物力</param>
        /// <returns></returns>
        public override ulong GetForce(bool isAll = false)
        {
            // The awakened factor multiplies in double and truncates back to ulong. For example,
            // 1000 force × 1.25 gives 1250. Pet force is added afterwards when isAll is set and is
            // not scaled.
            ulong force = props.GetBaseProp<ulong>(RolebaseAttribute.PriProp_PlayerForce);
            if (inAwaken)
            {
                force = (ulong)((double)force * m_awakenFactor);
            }
            if (isAll)
            {
                force += props.GetBaseProp<ulong>(RolebaseAttribute.PriProp_PetForce);
            }

            return force;
        }
        #endregion

        #region Queryer

        public override bool IsLocal()
        {
            return true;
        }
        public override bool IsLocalPlayer()
        {
            return true;
        }

        /// <summary>
        /// Reacts only to this player's own HP changes while alive. The blood effect turns on at
        /// 20% or less of max HP; for example, max 5000 gives a 1000 threshold. This handler never
        /// turns the effect off.
        /// </summary>
        public void OnBasePropertyChanged(Character character, RolebaseAttribute type, int value, bool isrelative)
        {
            if (IsDead())
                return;
            if (character != null && code == character.code && type == RolebaseAttribute.Hp)
            {
                if (props.GetBaseProp<int>(RolebaseAttribute.Hp) <= 0.2 * (int)props.GetBattleProp(AllBattleProp.PriProp_HP))
                {
                    if (scene != null && scene.gfxController != null)
                    {
                        scene.gfxController.EnableBloodEffect(true, Color.red);
                    }
                }
            }
        }
        #endregion

        public SkillComponent skills
        {
            get
            {
                return m_skills;
            }
        }

        #region Update

        /// <summary>
        /// The deferred cooldown reset runs before the skill tick, so the first tick after re-init
        /// uses the reset cooldowns. Passing the arena flag lets cooldowns differ by map.
        /// </summary>
        public override void Update(float elapsedTime)
        {
            base.Update(elapsedTime);
			if (m_reInit && skills != null) {
				int mapid = 0;
				if (WorldState.activeScene != null) {
					mapid = WorldState.activeScene.mapId;
				}
				skills.ReInitSkillCD (Database.MapUtil.MapIsArena (mapid));
				m_reInit = false;
			}

            if (skills != null)
            {
                m_skills.Tick(elapsedTime);
            }
            if (props != null)
            {
                props.Tick(elapsedTime);
            }

            // A Downing state that outlives KMountingStateKeepTime falls back to Mounted, and an
            // Upping one to None. The fallback assumes no server reply arrived. It writes the
            // field directly, so the timer is not reset.
            if (m_mountState == TMountState.Downing || m_mountState == TMountState.Upping)
            {
                m_mountingTimer += elapsedTime;
                if (m_mountingTimer > KMountingStateKeepTime)
                {
                    m_mountState = (m_mountState == TMountState.Downing) ? TMountState.Mounted : TMountState.None;
                }
            }
        }
        #endregion

        #region Event

        protected override void OnSelect()
        {
        }

        protected override void OnDeselect()
        {
        }

        protected override void OnSelectTarget(PelroTo.Entity target)
        {
            // Nothing
        }

        protected override void OnDeselectTarget(PelroTo.Entity target)
        {
            // Nothing
        }

        /// <summary>
        /// Does nothing before the skill component exists or after Uninitialize. Otherwise it
        /// applies cooldown, combo and save handling for the used skill.
        /// </summary>
        public override void UpdateSkillStatus(uint skillId)
        {
            if (m_skills != null)
            {
                m_skills.SetSkillCD((int)skillId);
                m_skills.SetComboSkill(skillId);
                m_skills.SetSkillSave(skillId);
            }
        }

        /// <summary>
        /// Always allows the PK mode change.
        /// </summary>
        public virtual bool RequestPKModeChange(PKFlag newAggroFlag)
        {
            return true;
        }
        #endregion

        #region fsm
        /// <summary>
        /// 控制 玩家 输入
        /// </summary>
        /// <param name="enable"></param>
        public void EnableUserInput(bool enable = true)
        {
            (actionCmdController as PlayerController).FreezeInput(enable ? 0 : float.MaxValue);
        }

        /// <summary>
        /// 自动战斗判断
        /// </summary>
        /// <returns></returns>
        public bool IsAutoFightOn()
        {
            // Reads the auto-attack flag from the PlayerController's blackboard, the same flag
            // SetAutoFight and CheckAutoAttack write.
            return (actionCmdController as PlayerController).blackboard.autoAttack;
        }

        public void SetAutoFight (bool autoFight)
        {
            Blackboard blackboard = (actionCmdController as PlayerController).blackboard;
            if (autoFight)
            {
                blackboard.Write_AutoAttack();
            }
            else
            {
                blackboard.Erase_AutoAttack();
            }
        }

        /// <summary>
        /// 冰冻玩家 
        /// </summary>
        /// <param name="period"> 冰冻时间 /s</param>
        public void Freeze(float period = 3f)
        {
            // Drops pending move and joystick input and cached network messages. It then forces
            // Idle, clears and resets the controller's commands, and blocks input for the given
            // period in seconds.
            PlayerController controller = actionCmdController as PlayerController;
            controller.blackboard.Erase_MoveTo();
            controller.blackboard.Erase_JoystickCmd();
            controller.blackboard.Erase_JoystickCmdEnd();
            (controller.host as Player).netMsgCache.ClearAll();
            (controller.host as Player).fsm.TransTo((uint)EntityState.Idle, null);
            controller.Clear();
            controller.GetCmd().Reset();
            controller.FreezeInput(period);

			controller.host.Update (0);//had to update entity here for the scene manager will begin rendering scene after entity updated
        }

        /// <summary>
        /// 解冻玩家 
        /// </summary>
        public void UnFreeze()
        {
            // Proceeds only when the current state is Dead; in any other state it returns without
            // changing input. It clears input like Freeze, unblocks input with a zero period and
            // moves the FSM to Idle.
            if(fsm.GetCurrentState().GetId() != (uint)EntityState.Dead)
            {
                return;
            }
            PlayerController controller = actionCmdController as PlayerController;
            controller.blackboard.Erase_MoveTo();
            controller.blackboard.Erase_JoystickCmd();
            controller.blackboard.Erase_JoystickCmdEnd();
            controller.Clear();
            controller.GetCmd().Reset();
            controller.FreezeInput(0);

            fsm.TransTo((uint)EntityState.Idle, null);
            controller.host.Update(0);//had to update entity here for the scene manager will begin rendering scene after entity updated
        }
        #endregion
        #region deadzone
        public bool IsInDeadZone() 
        {
            // Asks the navigator about the current 2D position, passing 16 as its second argument.
            return scene.navigator.IsInDeadZone(position2d, 16);
        }

        /// <summary>
        /// When started in a Planes map, it first polls up to ten times, once per second, until the
        /// scene's map is no longer Planes. It then waits one more frame. After that it clears the
        /// selection, freezes the player for 2 s and asks the server to move the player to a revive
        /// point.
        /// </summary>
        private IEnumerator _EscapeFromDeadZone(Database.Cfgmapsetting mapInfo)
        {
            if (mapInfo.GetMapType() == Database.TMapType.Planes)
            {
                int waitTimes = 0;
                while(waitTimes++ < 10)
                {
                    Database.Cfgmapsetting info = scene != null ? Database.Cfgmapsetting.Get(scene.mapId) : null;
                    if(info != null && info.GetMapType() != Database.TMapType.Planes)
                    {
                        break;
                    }
                    yield return new WaitForSeconds(1.0f);
                }
                yield return new WaitForEndOfFrame();
            }
            ClearCurrentSelection();
            Freeze(2f);
            Network.Networker.Instance.SendMessage(new Network.Messages.U2GS_ResetPosToRevivePt());
            yield return new WaitForSeconds(1.0f);
        }

        /// <summary>
        /// 死亡区域
        /// </summary>
        /// <returns></returns>
        public bool QueryEscapeFromDeadZone()
        {
            // Returns false outside a dead zone or without map config. In Planes maps, a leave-map
            // request is sent only if more than 15 s passed since the last one. For example, a
            // last query at 100 s refuses at 110 s and sends at 116 s. When it refuses, no escape
            // coroutine starts.
            if (!IsInDeadZone())
            {
                return false;
            }

            Vector2 pos = position2d;
            Common.ULogFile.sharedInstance.Log("QueryEscapeFromDeadZone, at x = {0}, z = {1}, mapId = {2}", pos.x, pos.y, scene.mapId);

            Database.Cfgmapsetting info = Database.Cfgmapsetting.Get(scene.mapId);
            if(info != null)
            {
                if (info.GetMapType() == Database.TMapType.Planes)
                {
                    if(Time.realtimeSinceStartup - s_lastLeavePlanesQueryTime > 15)
                    {
                        s_lastLeavePlanesQueryTime = Time.realtimeSinceStartup;
                        Network.Messages.U2GS_LeaveCopyMap quest = new Network.Messages.U2GS_LeaveCopyMap();
                        Network.Networker.Instance.SendMessage(quest);
                    }
                    else
                    {
                        Common.ULogFile.sharedInstance.LogError("QueryEscapeFromDeadZone is cold down, try later.");
                        return false;
                    }
                }

                Common.Root.coro.StartCoroutine(_EscapeFromDeadZone(info));
                return true;
            }
            return false;
        }
        #endregion

        #region network
        public override void OnHandleDeadMessage(Network.Messages.GS2U_Dead msg)
        {
            // Logs the dead actor code and time before the base handler processes the death.
            Common.ULogFile.sharedInstance.LogEx("RunningLog", "Local player dead: {0}, time:{1}", msg.m_deadActorCode, Time.time);
            base.OnHandleDeadMessage(msg);
        }
        #endregion

        #region skill
        /// <summary>
        /// 获取能量类型
        /// </summary>
        /// <returns></returns>
        public AllBattleProp GetEnergyType()
        {
            // Careers 1 to 5 each map to their max-energy property. Any other career value yields
            // UNDEFINE.
            switch (props.GetBaseProp<int>(RolebaseAttribute.Career))
            {
                case 1:
                    return AllBattleProp.Maxholypower;
                case 2:
                    return AllBattleProp.Maxmagicpower;
                case 3:
                    return AllBattleProp.Maxshadowpower;
                case 4:
                    return AllBattleProp.Maxragepower;
                case 5:
                    return AllBattleProp.MaxMechanicPower;
            }

            return AllBattleProp.UNDEFINE;
        }
        #endregion

		#region camera
		/// <summary>
		/// Leaves boss view only when the camera is still in boss view type but CheckBossMode
		/// reports that boss mode no longer applies.
		/// </summary>
		public void CheckBossView()
		{
			CameraControl control = Scene.GetCameraControl ();
			if (null != control) {
				ViewType viewType = control.curViewType;
				if (!control.CheckBossMode () && viewType == ViewType.VIEW_BOSS_MODE)
                {
					control.ClearBossView ();
				}
			}
		}
		#endregion
    }
}
