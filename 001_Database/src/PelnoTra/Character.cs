/*
 * Runs a networked game character on the client. It keeps the character's skill, buff and
 * network-message caches, the selected target, its pets, carriers and mount passengers, and it
 * turns equipment, fashion and mount values from the role property component into skin paths and
 * animations. Server combat results come in through OnHandleAttackResult and OnHandleBuffResult,
 * which sync HP, show combat text and pair an HP-zero result with a dead message through the
 * scene's two death caches; OnDeadResponse then moves the FSM to Dead or Sleep. Move requests go
 * through SearchPath, become ActionCmds on the controller queue, and ActionCmd_Translate reads
 * them each step, keeping segment progress and stall counts in controller registers. Two static
 * tables decide which entity-state transitions and which PK-state pairs are allowed.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text;
using Network;
using Network.Messages;
using PelroTo;
using Common;
using HUDSys;

namespace PelnoTra
{
    /// <summary>
    /// Adds to PelroTo.Entity a life index that guards every death and attack message, a cached
    /// typed view of the scene and the property component, and a mount model shared by driver and
    /// passengers. props, logicScale and the caches are only usable after InitializeComponent has
    /// run. Uninitialize releases them again and sets the references to null.
    /// </summary>
    public class Character : PelroTo.Entity
    {
        /// <summary>
        /// Negative threshold. GetMinAttackIntervalTime treats any attack speed below this value as
        /// zero before dividing, so the divisor stays at least 1 for those speeds.
        /// </summary>
        public const float Unable_AttackInterval = -1.0f;
        public const float Default_AttackInterval = 1.0f;
        /// <summary>
        /// Serves two purposes. GetCurSelectedTargetDirectionXOZ uses it as a squared-distance
        /// floor, about 0.032 units of distance. ActionCmd_Translate uses it as the dot-product
        /// threshold that decides a move segment's end has been reached.
        /// </summary>
        public const float Epsilon_Move = 0.001f;

        /// <summary>
        /// Copied from skin.body.radius each time BodySkinChange gets that far, so it keeps its
        /// previous value when the skin has no body.
        /// </summary>
        public float bodyRadius;

        /// <summary>
        /// Counts the lives of this character. Attack results, both scene death caches and DeadInfo
        /// carry a life index and are matched against this value, so a message from an earlier life
        /// is ignored or left unmatched instead of killing the current one.
        /// </summary>
        protected int m_lifeIndex = 0;
        /// <summary>
        /// Unscaled logical radius. logicBodyRadius multiplies it by logicScale, e.g. 1.0 × 0.8 =
        /// 0.8, and RunASMCmd uses that product as the stop radius when following a character.
        /// </summary>
        protected float m_logicBodyRadius = 1.0f;

        /// <summary>
        /// Scene entity code of the selected target; 0 means nothing is selected. hasTarget and
        /// GetCurSelectedTargetId reset it to 0 as soon as the entity can no longer be found, so
        /// reading them can change this field.
        /// </summary>
        private ulong m_curSelectedTargetId;

        protected SkillCache m_skillCache = new SkillCache();
        public SkillCache skillCache { get { return m_skillCache; } }

        protected BuffCache m_buffCache = new BuffCache();
        public BuffCache buffCache { get { return m_buffCache; } }

        protected NetMsgCache m_netMsgCache = new NetMsgCache();
        public NetMsgCache netMsgCache { get { return m_netMsgCache; } }

        /// <summary>
        /// Cached downcast of the base m_scene. The getter fills it on first read and keeps it from
        /// then on, even if m_scene is set to something else later.
        /// </summary>
        protected Scene m_sceneEx;
        public new Scene scene 
        { 
            get 
            { 
                if (m_sceneEx == null)
                    m_sceneEx = m_scene as Scene;
                return m_sceneEx; 
            } 
        }

        protected PlayerSkin m_roleSkin;
        protected PlayerSkin m_spareRoleSkin;

        /// <summary>
        /// Cached downcast of m_props. The props getter fills it the first time it sees m_props set
        /// and returns the cached value after that.
        /// </summary>
        protected RolePropertyComponent m_propsEx;
        public bool hasTarget
        {
            get
            {
				// A stale id whose entity has left the scene is cleared here, so a property read
				// can drop the selection.
				if ( m_curSelectedTargetId != 0 && GetCurSelectedTarget() != null )
					return true;
				m_curSelectedTargetId = 0;
				return false;
			}
		}
		public new RolePropertyComponent props
		{
			get
			{
				if (m_props != null && m_propsEx == null)
				{
					m_propsEx = m_props as RolePropertyComponent;
				}
				return m_propsEx;
			}
		}
		/// <summary>
		/// Snapshot of how this character died, stored in deadDetail. The dead, force-dead and
		/// sleep handlers build it from the message and stamp it with the current life index.
		/// </summary>
		public class DeadInfo
		{
			public ulong m_deadActorCode;
			public ulong m_killerCode;
			public string m_killerName = string.Empty;
			public uint m_killerSkillID;
			public int m_lifeIndex;
			public bool m_isSleep;
		}
		
		protected DeadInfo m_deadDetail = null;
		public DeadInfo deadDetail
		{
			get	{	return m_deadDetail;	}
			set
			{
				m_deadDetail = value;
			}
		}
		
		public int lifeIndex{ get { return m_lifeIndex; } }
        
        public float logicScale
        {
            // Stored in the role property component, so it depends on InitializeComponent having
            // created props and seeded it with 1.0.
            get { return props.GetBaseProp<float>(RolebaseAttribute.LogicScale); }
            // Setting a new scale reapplies the transform scale and the shadow size at once
            // through OnBodyScaleChanged.
            set { props.SetBaseProp(RolebaseAttribute.LogicScale, value); OnBodyScaleChanged(); }
        }
        public float logicBodyRadius
        {
            get { return m_logicBodyRadius * logicScale; }
        }

        #region 宠物和坐骑

        /// <summary>
        /// Adds a pet unless the same instance, or another pet with the same code, is already in
        /// the list, so insertions through this method keep codes unique in m_petList.
        /// </summary>
        public void InsertOwnPet(Pet pet)
        {
            bool insertAble = true;
            for (int i = 0; i < m_petList.Count; i++)
            {
                if (m_petList[i] == pet || m_petList[i].code == pet.code)
                {
                    insertAble = false;
                    break;
                }
            }
            if (insertAble)
                m_petList.Add(pet);
        }
        /// <summary>
        /// Matches by code only. It detaches the pet from this host, then removes only the first
        /// match and stops.
        /// </summary>
        public void RemoveOwnPet(Pet pet)
        {
            for (int i = 0; i < m_petList.Count; i++)
            {
                Pet p = m_petList[i];
                if (p.code == pet.code)
                {
                    p.ClearHost();
                    m_petList[i] = null;
                    m_petList.RemoveAt(i);
                    break;
                }

            }
        }
        /// <summary>
        /// i never moves past 0. Each pass detaches and removes the first pet, so the loop runs
        /// until the list is empty and every pet has had ClearHost called.
        /// </summary>
        public void ClearPets()
        {
            int i = 0;
            while (i < m_petList.Count)
            {
                m_petList[i].ClearHost();
                m_petList[i] = null;
                m_petList.RemoveAt(i);
            }
        }
        /// <summary>
        /// Scans from the end, so the system pet with the highest index is returned. Pets with code
        /// 0 found after it in the list (visited first) are detached, uninitialized and removed on
        /// the way. Removing during a backward scan does not shift the indices still to be visited.
        /// Returns null when no system pet remains.
        /// </summary>
        public Pet FindSystemPet()
        {
            Pet sys_pet = null;
            if (m_petList != null)
            {
                for (int i = m_petList.Count - 1; i >= 0; i--)
                {
                    Pet p = m_petList[i];
                    if (p.code == 0)
                    {
                        p.ClearHost();
                        p.Uninitialize();
                        m_petList.Remove(p);
                    }
                    else if (p.petType == PetType.SystemPet)
                    {
                        sys_pet = p;
                        break;
                    }
                }
            }
            return sys_pet;
        }

        /// <summary>
        /// Only marks each pet's skill cache for clearing; when the clearing happens is left to the
        /// cache. Null pets and pets without a cache are skipped.
        /// </summary>
        public void ClearPetSkillCache()
        {
            if (m_petList != null)
            {
                foreach (var pet in petList)
                {
                    if (pet != null && pet.skillCache != null)
                    {
                        pet.skillCache.MarkToClear();
                    }
                }

            }
        }
        public bool CheckPetExsitByID(int petId)
        {
            if (m_petList != null)
            {
                for (int i = 0; i < m_petList.Count; i++)
                {
                    if (m_petList[i].id == petId)
                        return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Only the pet that FindSystemPet returns counts, and that lookup can prune code-0 pets.
        /// pet is set to the system pet even when its id differs, and false is then returned.
        /// </summary>
        public bool IsSystemPet(int petId, out Pet pet)
        {
            bool isSystem = false;
            pet = FindSystemPet();
            if (pet != null && pet.id == petId)
            {
                isSystem = true;
            }
            return isSystem;
        }
        public bool IsMyPet(ulong code)
        {
            if (m_petList != null)
            {
                for (int i = 0; i < m_petList.Count; i++)
                {
                    if (petList[i].code == code)
                        return true;
                }
            }
            return false;
        }

        protected List<Pet> m_petList = new List<Pet>();
        public List<Pet> petList { get { return m_petList; } }


        //运送物
        public void InsertOwnCarrier(Carrier car)
        {
            // Same uniqueness rule as for pets: nothing is added when the instance or its code is
            // already listed.
            bool insertAble = true;
            for (int i = 0; i < m_carrierList.Count; i++)
            {
                var oldCar = m_carrierList[i];
                if (oldCar == car || oldCar.code == car.code)
                {
                    insertAble = false;
                    break;
                }

            }
            if (insertAble)
                m_carrierList.Add(car);
        }
        /// <summary>
        /// Unlike RemoveOwnPet, no host link is cleared. The first carrier matching by instance or
        /// by code is dropped from the list and the loop ends.
        /// </summary>
        public void RemoveOwnCarrier(Carrier car)
        {
            for (int i = 0; i < m_carrierList.Count; i++)
            {
                Carrier ca = m_carrierList[i];
                if (ca == car || ca.code == car.code)
                {
                    ca = null;
                    m_carrierList.RemoveAt(i);
                    break;
                }

            }
        }
        /// <summary>
        /// Empties the list without calling anything on the carriers themselves.
        /// </summary>
        public void ClearCarriers()
        {
            m_carrierList.Clear();
        }
        protected List<Carrier> m_carrierList = new List<Carrier>();
        public List<Carrier> CarrierList { get { return m_carrierList; } }

        #endregion
        /// <summary>
        /// Empty hooks for subclasses. SetCurSelectedTargetId calls OnDeselectTarget for the
        /// previous target when the selection moves away from it and that entity can still be
        /// found.
        /// </summary>
        protected virtual void OnSelectTarget(Entity target)
        {

        }
        //when current target is not target anymore
        protected virtual void OnDeselectTarget(Entity target)
        {

        }
        /// <summary>
        /// Resolves the stored code through the scene's entity lookup on every call. Returns null
        /// when nothing is selected, the scene is gone or the entity has left.
        /// </summary>
        public Entity GetCurSelectedTarget()
        {
            if (m_curSelectedTargetId == 0 || m_scene == null) return null;
            return m_scene.entities.Find(m_curSelectedTargetId);
        }

        public ulong GetCurSelectedTargetId()
        {
            if (m_curSelectedTargetId != 0 && GetCurSelectedTarget() != null)
				return m_curSelectedTargetId;
			m_curSelectedTargetId = 0;
			return m_curSelectedTargetId;
        }

        /// <summary>
        /// Returns true only when the selection really changes. Examples: id found and different
        /// from the current one, so the previous target is deselected and the result is true; id
        /// not found, so the selection is cleared to 0 and the result is false; id equal to the
        /// current one, unchanged and false; id 0 while a target is set, cleared and true.
        /// </summary>
        public bool SetCurSelectedTargetId(ulong id)
        {
            bool bRet = true;
            // The scene lookup runs only for non-zero ids; id 0 always means clear the selection.
            Entity targetEntity = id != 0 ? m_scene.FindEntity(id) : null;
            if (id != 0 && targetEntity == null)
            {
                id = 0;
                bRet = false;
            }
            if (id != m_curSelectedTargetId)
            {
                if (m_curSelectedTargetId != 0)
                {
                    Entity oldTargetEntity = m_scene.FindEntity(m_curSelectedTargetId);
                    if (oldTargetEntity != null)
                        OnDeselectTarget(oldTargetEntity);
                }
                m_curSelectedTargetId = id;
            }
            else
                bRet = false;
            return bRet;
        }

        public void ClearCurrentSelection()
        {
            m_curSelectedTargetId = 0;
        }

        /// <summary>
        /// Returns a unit horizontal vector toward the selected target. (Slot)(-1) is the default
        /// and means no slot, which aims at the entity's root transform; any other slot aims at
        /// that bone on the target body. Falls back to the facing direction when there is no
        /// target, body, own transform or slot transform, and when the target is within about 0.032
        /// units horizontally.
        /// </summary>
        public Vector3 GetCurSelectedTargetDirectionXOZ(SlotTool.Slot slot = (SlotTool.Slot)(-1))
        {
            var entity = GetCurSelectedTarget();
            if (entity != null && entity.body != null && transform != null)
            {
                Transform tarTrans = null;
                if (slot != (SlotTool.Slot)(-1))
                {
                    tarTrans = SlotTool.GetSlotTransform(entity.body.transform, slot);
                }
                else
                {
                    tarTrans = entity.transform;
                }
                if (tarTrans != null)
                {
                    Vector3 cDir = tarTrans.position - transform.position;
                    // Height is dropped so that only the XZ direction counts for facing.
                    cDir.y = 0.0f;
                    if (cDir.sqrMagnitude > Character.Epsilon_Move)
                    {
                        cDir.Normalize();
                        return cDir;
                    }
                }
            }
            return GetFacingDirection();
        }

        /////////////////////////////////////////////////////////////////////////////////////
        public void UpdateLatestServerStandPosition(Vector2 pos)
        {
            m_latestServerStandPosition = pos;
        }

        public void UpdateLatestServerStandPosition(Vector3 pos)
        {
            // Keeps only X and Z of the 3D position, as XOZ coordinates.
            m_latestServerStandPosition = MathLib.ToVector2_XOZ(ref pos);
        }

        public Vector2 GetLatestServerStandPosition()
        {
            return m_latestServerStandPosition;
        }

        /// <summary>
        /// Last stand position the server reported, in the XZ plane. It starts at (-1,-1) until the
        /// first update.
        /// </summary>
        protected Vector2 m_latestServerStandPosition = -Vector2.one;

        /// <summary>
        /// Rotation speed follows move speed linearly, with 5 as the reference: move speed 10 gives
        /// twice BaseRotationSpeed and 2.5 gives half. Speeds of zero or below are replaced by 5,
        /// so the rotation speed stays positive. Other battle properties change nothing here.
        /// </summary>
        protected virtual void OnBattlePropertyChanged(AllBattleProp type, float value)
        {
            if (type == AllBattleProp.PriProp_MoveSpeed)
            {
                if (value <= 0.0f)
                {
                    value = 5.0f;
                }
                SetRotationSpeed(value / 5.0f * BaseRotationSpeed);
            }
        }

        protected virtual void OnPetStateChanged(PetState type)
        {

        }

        /// <summary>
        /// Public callbacks that forward property notifications to the virtual handlers, so
        /// subclasses override the handlers and not these entry points.
        /// </summary>
        public void Callback_PropertyChanged_Battle(AllBattleProp type, float value)
        {
            OnBattlePropertyChanged(type, value);
        }

        public void Callback_PropertyChanged_PetState(PetState type)
        {
            OnPetStateChanged(type);
        }

        public virtual SkillComponent GetSkillCompent()
        {
            return null;
        }

        /// <summary>
        /// Builds the physics state machine first, with only the on-ground state, then the entity
        /// FSM. ResetDirection runs before the Move state is created, so the entity already has a
        /// facing when movement states exist. Each character gets the same ten entity states and
        /// starts in EntityState._Begin; the method always returns true.
        /// </summary>
        protected override bool SetupFSM()
        {
            m_controller = null;
            //physics ctr///////////////////////////////////////////////////////
            m_physicsState.AddState(new PhxState_OnGround(this));
            m_physicsState.SetDefaultStateId(PelroTo.PhysicsState.OnGround);
			m_physicsState.Init(null);
			ResetDirection();  	// 在Move state之前初始化entity的方向。
			
			//all state for entity/////////////////////////////////////////////////////
			m_fsm = new EntityFSM(this);
            m_fsm.AddState(new Idle());
            m_fsm.AddState(new Wait());
			m_fsm.AddState(new Move());
			m_fsm.AddState(new BeAttacked());
			m_fsm.AddState(new Casting());
			m_fsm.AddState(new UseSkill());
			m_fsm.AddState(new Dead());
			m_fsm.AddState(new OutControl());
			m_fsm.AddState(new Collect());
			m_fsm.AddState(new AnimPlay());
            
            m_fsm.SetDefaultStateId(EntityState._Begin);
            m_fsm.Init(this);
			return true;
		}
		
		/// <summary>
		/// Makes sure the GameObject has a RolePropertyComponent, binds it and both caches to this
		/// character, and seeds LogicScale with 1.0 before the base initialization runs.
		/// logicScale, logicBodyRadius and props depend on this having happened.
		/// </summary>
		protected override bool InitializeComponent()
		{
			m_props = UnityUtils.RequireComponent<RolePropertyComponent>(gameObject);
			m_props.SetOwner(this);
			props.SetBaseProp(RolebaseAttribute.LogicScale, 1.0f);
            m_skillCache.SetOwner(this);
            m_buffCache.Owner = this;
			
			return base.InitializeComponent();
		}
        /// <summary>
        /// Tears down in a fixed order: the HUD entry, then the skill, buff and net-message caches,
        /// the controller and the scene link, then pets, carriers and mount flags, and the base
        /// class last. Cache fields are set to null, so later Update calls skip them.
        /// </summary>
        public override void Uninitialize()
        {
            HUDSys.HUDManager.Delete(this);
            if (m_skillCache != null)
            {
                m_skillCache.Clear();
                // For the local player, the skill cache object (already cleared above) is handed
                // to LPersistentData instead of only being dropped.
                if (IsLocalPlayer())
                {
                    LPersistentData.skillCache = m_skillCache;
                }
                m_skillCache = null;
            }
            if (m_buffCache != null)
            {
                // Buff caches of local entities are not cleared; only remote ones are cleared
                // before the reference is set to null.
                if (!IsLocal())
                {
                    m_buffCache.Clear();
                }
                m_buffCache = null;
            }
            if (m_controller != null)
            {
                m_controller.Clear();
                m_controller = null;
            }
            if (m_netMsgCache != null)
            {
                m_netMsgCache.ClearAll();
                m_netMsgCache = null;
            }
            m_scene = null;

            ClearPets();
            ClearCarriers();

            mountedAsDriver = false;
            m_mountAsPassenger = false;
            base.Uninitialize();
        }

        /// <summary>
        /// The base update runs first. Skill and buff timers then advance by the frame time, and
        /// the per-frame part of the network message cache is emptied last.
        /// </summary>
        public override void Update(float elapsedTime)
        {
            base.Update(elapsedTime);
            if (m_skillCache != null)
                m_skillCache.Tick(elapsedTime);
            if (buffCache != null)
            {
                m_buffCache.Tick(elapsedTime);
            }
            if (m_netMsgCache != null)
            {
                m_netMsgCache.ClearPerFrameCache();
            }
        }
        /// <summary>
        /// Dead either when the FSM is in the Dead state or when the scene's dead cache already
        /// holds a message for this code and this life index. The second case covers a death that
        /// has been reported but not yet applied by OnDeadResponse, which deletes that entry.
        /// </summary>
        public virtual bool IsDead()
        {
            if (IsXState(PelroTo.EntityState.Dead))
            {
                return true;
            }
            var deadCaches = scene.deadCaches;
            if (deadCaches != null)
            {
                var it = deadCaches.First;
                while (it != null)
                {							
					if (it.Value.m_msg != null && it.Value.m_msg.m_deadActorCode == code && it.Value.m_lifeIndex == m_lifeIndex)
						return true;
					it = it.Next;
				}
            }
            return false;
        }
        public virtual bool IsDeadOrSleep()
        {
            return IsDead();
        }
        /// <summary>
        /// Compares the id of the current FSM state with the given state; returns false when there
        /// is no FSM.
        /// </summary>
        public virtual bool IsXState(PelroTo.EntityState state)
        {
            bool judge = false;
            if (fsm != null)
            {
                judge = fsm.GetCurrentState().GetId() == (uint)state;
            }
            return judge;
        }

        /// <summary>
        /// The final transform scale is the body scale times the logical scale on all three axes,
        /// e.g. 1.2 × 0.5 = 0.6. The shadow size is then reset to match.
        /// </summary>
        protected override void OnBodyScaleChanged()
        {
            float __bodyScale = m_bodyScale * logicScale;
            if (transform != null)
                transform.localScale = new Vector3( __bodyScale, __bodyScale, __bodyScale ) ;
            if( m_skin != null )
                m_skin.ResetShadowSize() ;
        }

        /// <summary>
        /// Callback for skin changes. type 4 is handled as a body change of type 1 and does not
        /// read parm. For any other type, parm carries the changed SkinComponentsType, and each
        /// component replays the animation that fits the current state.
        /// </summary>
        protected override void OnSkinChange(int type, object parm)
        {
            // When this object compares equal to null or has no FSM yet, the callback is removed
            // from the skin, so later skin changes no longer arrive here.
            if (this == null || fsm == null)
            {
                if (skin != null)
                {
                    skin.SetChangeCallback(null);
                }
                return;
            }
            if (type == 4)
            {
                BodySkinChange(1);
                return;
            }
            // Unboxing cast: parm must be a boxed SkinComponentsType, otherwise the cast throws.
            SkinComponentsType t = (SkinComponentsType)parm;
            switch (t)
            {
                case SkinComponentsType.Mount:
                    PetSkinChange(type);
                    break;
                case SkinComponentsType.Body:
                    BodySkinChange(type);
                    break;
                case SkinComponentsType.Head:
                    if (skin != null && skin.HasAnimationPlayer(t))
                        skin.GetAnimationPlayer(t).Play("head_idle", WrapMode.Loop, true);
                    break;
                case SkinComponentsType.Wing:
                case SkinComponentsType.GoddessShape:
                    if (skin != null && skin.HasAnimationPlayer(t))
                        skin.GetAnimationPlayer(t).Play("idle", WrapMode.Loop, true);
                    break;
                case SkinComponentsType.LeftHand:
                case SkinComponentsType.RightHand:
                    if (skin != null)
                    {
                        if (skin.HasAnimationPlayer(t))
                        {
                            skin.GetAnimationPlayer(t).Play("idle", WrapMode.Loop, true);
                        }
                        //动作成对出现的有关情形 手 跑、走
                        if (fsm.GetCurrentState().GetId() == (uint)EntityState.Idle)
                        {
                            skin.Play("idle", WrapMode.Loop, true);
                        }
                        else if (fsm.GetCurrentState().GetId() == (uint)EntityState.Move)
                        {
                            skin.Play("run", WrapMode.Loop, true);
                        }


                    }
                    break;
                // The reborn effect scale needs a reborn id. A local player without a system pet
                // takes it from the mount entry in MAndPManager; otherwise it comes from the
                // system pet's PetReborn property. It stays 0 when neither case applies.
                case SkinComponentsType.VFXPetRebornHit:
                    int mountID = props.GetBaseProp<int>(RolebaseAttribute.MountID);
                    Pet p = FindSystemPet();
                    int rebornID = 0;
                    if (p == null && this is LocalPlayer)
                    {
                        MountAndPet.MAPNode mountNode = MountAndPet.MAndPManager.Instance.GetInfoByID((ushort)mountID);
                        if (mountNode != null)
                            rebornID = mountNode.reBorn;
                    }
                    else if (p != null)
                    {
                        rebornID = p.props.GetBaseProp<int>(RolebaseAttribute.PetReborn);
                    }
                    MountAndPet.MAndPManager.Instance.SetPetRebornEffectScale(mountID, rebornID, skin);
                    break;
                case SkinComponentsType.TransferTriggerCarrier:
                    break;
            }
        }
        /// <summary>
        /// 宠物、坐骑换皮肤
        /// </summary>
        /// <param name="type">1.FOLLOW_PATH;2.REPEE_PATH;3.BETWEEN_TWO_PATH</param>
        private void PetSkinChange(int type)
        {
            // Follow-path changes only force idle while the FSM is in Casting. The other two path
            // types replay the owner's mount animation taken from the mount skin config. Every
            // type then restarts idle or run when the state is Idle or Move.
            if (type == EntitySkin.SKIN_FOLLOW_PATH_CHANGE)
            {
                if (fsm.GetCurrentState().GetId() == (uint)EntityState.Casting)
                {
                    skin.Play("idle", WrapMode.Loop, true);
                }
            }
            else if (type == EntitySkin.SKIN_REPEE_PATH_CHANGE || type == EntitySkin.SKIN_BETWEEN_TWO_PATH_CHANGE)
            {
                Database.CfgMountSkin csm = Database.CfgMountSkin.Get(props.GetBaseProp<int>(RolebaseAttribute.MountModelID));
                ((PlayerSkin)skin).Play(SkinComponentsType.Body, csm.ownerMountAnim, WrapMode.Loop, true);
            }
            if (fsm.GetCurrentState().GetId() == (uint)EntityState.Idle)
            {
                skin.Play("idle", WrapMode.Loop, true);
            }
            else if (fsm.GetCurrentState().GetId() == (uint)EntityState.Move)
            {
                skin.Play("run", WrapMode.Loop, true);
            }
        }
        /// <summary>
        /// 身体换皮肤
        /// </summary>
        /// <param name="type">1.FOLLOW_PATH;2.REPEE_PATH;3.BETWEEN_TWO_PATH</param>
        private void BodySkinChange(int type)
        {
            // Every change except a follow-path one registers the HUD entry again first, even if
            // props then turn out to be missing.
            if (type != EntitySkin.SKIN_FOLLOW_PATH_CHANGE)
            {
                HUDSys.HUDManager.Add(this);
            }
            RolePropertyComponent pcomp = props;
            if (pcomp == null)
            {
                return;
            }
            // A mounted player plays the mount's owner animation instead of idle or run. A missing
            // mount skin config returns early, so bodyRadius is not refreshed in that case.
            if (this is Player && (this as Player).mounted)
            {
                Database.CfgMountSkin csm = Database.CfgMountSkin.Get(pcomp.GetBaseProp<int>(RolebaseAttribute.MountModelID));
                if (csm == null)
                    return;
                ((PlayerSkin)skin).Play(SkinComponentsType.Body, csm.ownerMountAnim, WrapMode.Loop, true);
            }
            else if (fsm.GetCurrentState().GetId() == (uint)EntityState.Idle)
            {
                skin.Play("idle", WrapMode.Loop, true);
            }
            else if (fsm.GetCurrentState().GetId() == (uint)EntityState.Move)
            {
                skin.Play("run", WrapMode.Loop, true);
            }
            if (skin.body != null)
            {
                bodyRadius = skin.body.radius;
            }
        }

		/// <summary>  
		/// 检查会使用到component中的类型  
		/// </summary>  
		public static bool CheckNeedEquipType(byte type)
		{
			// True for equipment type bytes 0 and 3 only.
			if ( type == 0	||	type == 3 )
				return true;
			return false;
		}
		/// <summary>
		/// Removing a weapon restores the default attack interval. With a skin present, any type is
		/// then equipped with id 0 and true is returned; without a skin, false.
		/// </summary>
		public bool UnEquip(EquipmentDefine.EquipmentType type)
		{
            if(props != null && type == EquipmentDefine.EquipmentType.Weapon )
                props.SetDefaultAtkInterval();

			if ( skin != null )
			{
				Equip( type, 0 ) ;
				return true ;
			}
			return false ;
		}

        /// <summary>
        /// Equips each visible entry by id. Entries whose id has no equipment config are skipped,
        /// because Equip(int) returns false for them.
        /// </summary>
        public void Equip(List<visibleEquip> equips)
        {
            if (equips == null)
                return;
            for (int i = 0; i < equips.Count; i++)
            {
                Equip((int)equips[i].m_equipID);
            }
        }
        /// <summary>
        /// 检查缺省组件skin补全。
        /// </summary>
        public void CheckComponents()
        {
            // Fills in components the skin lacks: the default body (breastplate 0), the base head
            // with the stored fashion expression, and the default weapon when neither hand has a
            // path. Components that already have a path are left alone.
            if (this.skin != null)
            {
                if (skin.HasSkinPath(SkinComponentsType.Body) == false)
                {
                    Equip(EquipmentDefine.EquipmentType.Breastplate, 0);
                }
                if (skin.HasSkinPath(SkinComponentsType.Head) == false )
                {
                    SetHead(props.GetBaseProp<int>(RolebaseAttribute.BaseHeadID), props.GetBaseProp<int>(RolebaseAttribute.FashionExpression));
                }
                if (skin.HasSkinPath(SkinComponentsType.RightHand) == false && skin.HasSkinPath(SkinComponentsType.LeftHand) == false)
                {
                    Equip(EquipmentDefine.EquipmentType.Weapon, 0);
                }
            }
        }
        //fashionExpression默认为0
        /// <summary>
        /// 换头
        /// </summary>
        /// <param name="id">人物头 或 时装头 </param>
        /// <param name="expression">时装表情</param>
        public void SetHead(int id, int expression = 0)
        {
            // The expression is always stored. The head id goes into the fashion head slot when a
            // head fashion is active and into the base head slot otherwise, and both head and face
            // paths are rebuilt from the same equip data.
            if (skin != null)
            {
                ((PlayerSkin)skin).equipDataForEntity._fashionExpression = expression;
                string headSkinId = "";
                string faceSkinId = "";
                if (!CheckOnFashion(EquipmentDefine.FashionEquipType.Head))
                {
                    ((PlayerSkin)skin).equipDataForEntity._head = id;
                    headSkinId = EntitySkinUtils.GetSkinPath(SkinComponentsType.Head, ((PlayerSkin)skin).equipDataForEntity);
                    faceSkinId = EntitySkinUtils.GetSkinPath(SkinComponentsType.Face, ((PlayerSkin)skin).equipDataForEntity);
                }
                else
                {
                    ((PlayerSkin)skin).equipDataForEntity._fashionHead = id;
                    headSkinId = EntitySkinUtils.GetFashionPath(SkinComponentsType.Head, ((PlayerSkin)skin).equipDataForEntity);
                    faceSkinId = EntitySkinUtils.GetFashionPath(SkinComponentsType.Face, ((PlayerSkin)skin).equipDataForEntity);
                }
                skin.SetSkinPath(SkinComponentsType.Head, headSkinId);
                skin.SetSkinPath(SkinComponentsType.Face, faceSkinId);
            }
        }
        //换武器，防具游戏中才会用到
        public bool Equip(int equipId)
        {
            // Looks up the equipment type in the config. Unknown ids return false and change
            // nothing, not even the attack interval.
            Database.Cfgequipment ce = Database.Cfgequipment.GetFromDict(equipId);
            if (ce == null)
                return false;
            return Equip((EquipmentDefine.EquipmentType)ce.Type, equipId);
        }

        //安装神器
        public bool InstallGoddessShape(int goddessId, int goddessLevel,int goddessShapeId)
        {
            // Only goddessId is written into the equip data; the fashion path for the GoddessShape
            // component is derived from it. Returns false without a skin.
            if (skin != null)
            {
                ((PlayerSkin)skin).equipDataForEntity._fashionSprite = goddessId;
                skin.SetSkinPath(SkinComponentsType.GoddessShape, EntitySkinUtils.GetFashionPath(SkinComponentsType.GoddessShape, ((PlayerSkin)skin).equipDataForEntity));
                return true;
            }
            return false;
        }

        //卸载神器
        public bool UninstallGoddessShape()
        {
            if (skin != null)
            {
                // An empty path removes the GoddessShape component from the skin.
                skin.SetSkinPath(SkinComponentsType.GoddessShape, "");
                return true;
            }
            return false;
        }

        //重新安装当前装备的神器
        public bool ReinstallGoddessShpae()
        {
            // Reinstalls only when id, level and shape id in props are all non-zero. For example,
            // a level of 0 returns false and leaves the current shape as it is.
            if (skin != null)
            {
                int goddessId = props.GetBaseProp<int>(RolebaseAttribute.GoddessId);
                int goddessLevel = props.GetBaseProp<int>(RolebaseAttribute.GoddessLevel);
                int goddessShapeId = props.GetBaseProp<int>(RolebaseAttribute.GoddessShapeId);
                if (goddessId != 0 && goddessLevel != 0 && goddessShapeId != 0)
                {
                    InstallGoddessShape(goddessId, goddessLevel, goddessShapeId);
                    return true;
                }
                return false;
            }
            return false;
        }
        /// <summary>
        /// Convenience overload: role states are not ignored, and the role states checked are 5 and
        /// 25.
        /// </summary>
        public bool Equip(EquipmentDefine.EquipmentType type, int equipId)
        {
            return Equip(type, equipId, false, 5u, 25u);
        }
		
        /// <summary>
        /// 换武器，防具游戏中才会用到
        /// </summary>
        /// <param name="type"></param>
        /// <param name="equipId"></param>
        /// <returns></returns>
        public bool Equip(EquipmentDefine.EquipmentType type, int equipId, bool igoreRoleState, params uint[] roleState)
        {
			bool bExsitInState = pfsm == null ? !igoreRoleState : pfsm.IsExistState(roleState) && !igoreRoleState;
			// 20160428 修复 PKMode==1 穿装备还是不显示的！
			bExsitInState = false;
			// The attack interval follows the new weapon id before any skin work, so it changes
			// even when there is no skin and the method returns false.
			if( props != null )
			{
				// 调整播放频率。
				props.ChangeAtkIntervalByWeapon( equipId ) ;
			}
			
            if (skin != null)
            {
                if (type == EquipmentDefine.EquipmentType.Weapon)
                {
                    //1.自己换装之前保存的时装武器id，如果时装为空，保存的id为0.自动刷新出现隐藏武器
                    Database.Cfgequipment ce = Database.Cfgequipment.GetFromDict(equipId);
                    int majorHandNum = props.GetBaseProp<int>(RolebaseAttribute.FashionMajorHand);
                    if (majorHandNum != 0)
                    {
                        // && binds tighter than ||, so this reads as (config found and weapon
                        // subtype differs) or equipId is 0. A config miss with a non-zero id
                        // therefore sends nothing.
                        if (ce != null && ce.SubType != ((PlayerSkin)skin).GetWeaponSubType || equipId == 0)
                        {
                            // Asks the server to switch the main-hand fashion off, with m_flag
                            // false and the current fashion id.
                            U2GS_OperateFashion fm = new U2GS_OperateFashion();
                            fm.m_flag = false;	// 返回原始状态
                            fm.m_fashionID = (uint)majorHandNum;
                            Networker.Instance.SendMessage(fm);
                        }
                    }

                    ((PlayerSkin)skin).SetWeaponType(equipId);
                    // The base weapon id is kept in __EquipmentIDBegin; EquipFashion and Awaken
                    // read it back to restore the base weapon.
                    props.SetBaseProp(RolebaseAttribute.__EquipmentIDBegin, equipId);
                    if (!bExsitInState)
                    {
                        if (!CheckOnFashion(EquipmentDefine.FashionEquipType.Weapon))
                        {
                            ((PlayerSkin)skin).equipDataForEntity._weapon = equipId;
                            skin.SetSkinPath(SkinComponentsType.LeftHand, EntitySkinUtils.GetSkinPath(SkinComponentsType.LeftHand, ((PlayerSkin)skin).equipDataForEntity));
                            skin.SetSkinPath(SkinComponentsType.RightHand, EntitySkinUtils.GetSkinPath(SkinComponentsType.RightHand, ((PlayerSkin)skin).equipDataForEntity));
                        }
                        else
                        {
                            //在有时装的情况下，记录换装武器，幸亏时装武器是专为 隐藏武器 起的变量
                            ((PlayerSkin)skin).equipDataForEntity._weapon = props.GetBaseProp<int>(RolebaseAttribute.__EquipmentIDBegin);
                            ((PlayerSkin)skin).equipDataForEntity._fashionWeapon = props.GetBaseProp<int>(RolebaseAttribute.FashionMajorHand);
                            // With a weapon fashion active, both the base and the fashion weapon
                            // ids are written, and both hands take the fashion path.
                            skin.SetSkinPath(SkinComponentsType.RightHand, EntitySkinUtils.GetFashionPath(SkinComponentsType.RightHand, ((PlayerSkin)skin).equipDataForEntity));
                            skin.SetSkinPath(SkinComponentsType.LeftHand, EntitySkinUtils.GetFashionPath(SkinComponentsType.LeftHand, ((PlayerSkin)skin).equipDataForEntity));
                        }
                    }
                    // Only local characters tell the skill panel about the weapon change, and only
                    // when a handler is set.
                    if (IsLocal() && Singleton<SkillPanelLogic>.Instance.OnWeaponChange != null)
                    {
                        Singleton<SkillPanelLogic>.Instance.OnWeaponChange(equipId);
                    }
                }
                else if (type == EquipmentDefine.EquipmentType.Breastplate)
                {
                    // The breastplate id is stored so that EquipFashion(Body, 0) can restore it
                    // later.
                    props.SetBaseProp(RolebaseAttribute.Breastplate, equipId);
                    // bExsitInState is false at this point, so the choice of body path depends
                    // only on whether a body fashion is active.
                    if (!bExsitInState && !CheckOnFashion(EquipmentDefine.FashionEquipType.Body))
                    {
                        ((PlayerSkin)skin).equipDataForEntity._body = equipId;
                        skin.SetSkinPath(SkinComponentsType.Body, EntitySkinUtils.GetSkinPath(SkinComponentsType.Body, ((PlayerSkin)skin).equipDataForEntity));
                    }
                    else
                    {
                        ((PlayerSkin)skin).equipDataForEntity._fashionBody = props.GetBaseProp<int>(RolebaseAttribute.FashionClothes);
                        skin.SetSkinPath(SkinComponentsType.Body, EntitySkinUtils.GetFashionPath(SkinComponentsType.Body, ((PlayerSkin)skin).equipDataForEntity));
                    }
                }
                else if (type == EquipmentDefine.EquipmentType.Wing)
                {
                    // Wing ids are not stored in props here, so EquipFashion(Wing, 0) clears the
                    // wing path and does not re-equip a wing.
                    if (!bExsitInState && !CheckOnFashion(EquipmentDefine.FashionEquipType.Wing))
                    {
                        ((PlayerSkin)skin).equipDataForEntity._wing = equipId;
                        skin.SetSkinPath(SkinComponentsType.Wing, EntitySkinUtils.GetSkinPath(SkinComponentsType.Wing, ((PlayerSkin)skin).equipDataForEntity));
                    }
                    else
                    {
                        ((PlayerSkin)skin).equipDataForEntity._fashionWing = props.GetBaseProp<int>(RolebaseAttribute.FashionWing);
                        skin.SetSkinPath(SkinComponentsType.Wing, EntitySkinUtils.GetFashionPath(SkinComponentsType.Wing, ((PlayerSkin)skin).equipDataForEntity));
                    }
                }

                // True whenever a skin exists, also for equipment types that no branch handles.
                return true;
            }
            return false;
        }


        /// <summary>
        /// MountID is written before the configs are checked. A missing pet or mount skin config
        /// therefore leaves the id set while the skin stays unmounted and mountedAsDriver stays
        /// false.
        /// </summary>
        public void MountOn(int id)
		{
            props.SetBaseProp(RolebaseAttribute.MountID, id);
            Database.Cfgpet cpet = Database.Cfgpet.Get(id);
            if (cpet == null)
                return;
            Database.CfgMountSkin csm = Database.CfgMountSkin.Get(cpet.MountModelID);
            if (csm == null)
                return;
            // MountModelID is the value that passengers, BodySkinChange and PetSkinChange read to
            // find the mount animation.
            props.SetBaseProp(RolebaseAttribute.MountModelID, cpet.MountModelID);
            ((PlayerSkin)skin).equipDataForEntity._mountScale = csm.model_scale;
            ((PlayerSkin)skin).equipDataForEntity._mount =  id;
            skin.SetSkinPath(SkinComponentsType.Mount, EntitySkinUtils.GetSkinPath(SkinComponentsType.Mount, ((PlayerSkin)skin).equipDataForEntity));

            // A player who mounts while in Move has its move effects and step sounds stopped.
            if (this is Player && fsm != null)
            {
                Move state = fsm.GetCurrentState() as Move;
                if (state != null)
                {
                    state.ClearMoveVfx();
                    state.StopStepSFX();
                }
            }
            
            int id2 = 0;
            Pet p = FindSystemPet();
            if (p == null && this is LocalPlayer)
            {
                MountAndPet.MAPNode mountNode = MountAndPet.MAndPManager.Instance.GetInfoByID((ushort)id);
                if (mountNode != null)
                    id2 = mountNode.reBorn;
            }
            else if (p != null)
            {
                id2 = p.props.GetBaseProp<int>(RolebaseAttribute.PetReborn);
            }
            // The effect path joins the configured effect name and the reborn id. For example,
            // effect "x" and reborn id 3 give "VFX/x_3", placed on the component bound to the
            // configured bone slot.
            if (cpet != null && id2 != 0)
            {
                skin.SetSkinPath(skin.GetSkinComponentsTypeBySlot((SlotTool.Slot)cpet.reborn_effect_bone), "VFX/" + cpet.reborn_effect + "_" + id2);
            }
            (this as Player).doubleMounted = (cpet.DoubleType == 1);
            // Both hands are hidden when the mount config sets weapon_hiden to 1 and shown
            // otherwise.
            skin.HideSkinPart(SkinComponentsType.LeftHand, csm.weapon_hiden == 1);
            skin.HideSkinPart(SkinComponentsType.RightHand, csm.weapon_hiden == 1);
			
			mountedAsDriver = true;
			// 刷新坐骑特效
			if (IsLocalPlayer())
			{
				var mainPanel = Common.UIManager.Instance.FindUISceneByType<MainPanel>();
				if( mainPanel != null )
					mainPanel.m_rolePet.OnMountedChange();
			}
        }

		public void MountDown()
		{
			// The pet config is read before MountID is zeroed below, because it is needed to clear
			// the reborn effect slot.
			Database.Cfgpet cp = Database.Cfgpet.Get(props.GetBaseProp<int>(RolebaseAttribute.MountID));
			mountedAsDriver = false;
			props.SetBaseProp(RolebaseAttribute.MountID, 0);
			props.SetBaseProp(RolebaseAttribute.MountModelID, 0);
			// Passengers are detached before the mount path is cleared.
			RemoveAllPassenger();
			skin.SetSkinPath(SkinComponentsType.Mount, "");
			if (cp != null)
			{
				skin.SetSkinPath(skin.GetSkinComponentsTypeBySlot((SlotTool.Slot)cp.reborn_effect_bone), "");
			}
			skin.HideSkinPart(SkinComponentsType.LeftHand, false);
			skin.HideSkinPart(SkinComponentsType.RightHand, false);
			
			// 刷新坐骑特效
			if (IsLocalPlayer())
			{
				var mainPanel = Common.UIManager.Instance.FindUISceneByType<MainPanel>();
				if( mainPanel != null )
					mainPanel.m_rolePet.OnMountedChange();
			}
            m_mountAsPassenger = false;
		}

        //安装传送物
        public void InstallLaunchCarrier()
        {
            // A driver who starts launching asks the local player to dismount immediately and sets
            // isLaunching. The carrier below is applied whether or not that request was made.
            var lp = scene.GetLocalPlayer();
            if (mountedAsDriver && lp != null)
            {
                lp.RequestMountDownImediately();
                isLaunching = true;
            }
            // The carrier's pet id comes from a global setup entry. A missing pet or mount skin
            // config stops the method before any skin change.
            int carrierPetSkinId = Database.Cfgglobalsetup.GetInt("chuansongpet1id");
            Database.Cfgpet cpet = Database.Cfgpet.Get(carrierPetSkinId);
            if (cpet == null)
                return;
            Database.CfgMountSkin csm = Database.CfgMountSkin.Get(cpet.MountModelID);
            if (csm == null)
                return;
            // Only the mount model and the skin change; MountID and mountedAsDriver are left as
            // they are. UninstallLaunchCarrier undoes exactly these parts.
            props.SetBaseProp(RolebaseAttribute.MountModelID, cpet.MountModelID);
            ((PlayerSkin)skin).equipDataForEntity._mountScale = csm.model_scale;
            ((PlayerSkin)skin).equipDataForEntity._mount = carrierPetSkinId;
            skin.SetSkinPath(SkinComponentsType.Mount, EntitySkinUtils.GetSkinPath(SkinComponentsType.Mount, ((PlayerSkin)skin).equipDataForEntity));
            skin.HideSkinPart(SkinComponentsType.LeftHand, true);
            skin.HideSkinPart(SkinComponentsType.RightHand, true);
        }
        //卸载传送物
        public void UninstallLaunchCarrier()
        {
			props.SetBaseProp( RolebaseAttribute.MountModelID, 0 );
			skin.SetSkinPath(SkinComponentsType.Mount, "");

			skin.HideSkinPart(SkinComponentsType.LeftHand, false);
			skin.HideSkinPart(SkinComponentsType.RightHand, false);
        }
        public bool isLaunching = false;
		/// <summary>
		/// Seats a passenger using the driver's current mount model. The slot, weapon hiding and
		/// passenger animation come from that config, and the passenger's MountModelID is copied
		/// from the driver. Without a passenger or a config nothing happens.
		/// </summary>
		public void AddPassenger(Character passenger)
		{
			if (passenger == null)
				return;
			Database.CfgMountSkin csm = Database.CfgMountSkin.Get(props.GetBaseProp<int>(RolebaseAttribute.MountModelID));
			if (csm == null)
				return;
			AddPassenger(passenger, SkinComponentsType.Mount, SlotTool.GetSlot(csm.passengerSlot), csm.weapon_hiden == 1, csm.m_passengerMountAnim);
			passenger.props.SetBaseProp(RolebaseAttribute.MountModelID, props.GetBaseProp<int>(RolebaseAttribute.MountModelID));
		}

        /// <summary>
        /// 将乘客关联到一个地方
        /// </summary>
        /// <param name="passenger"></param>
        public void AddPassenger(Character passenger, SkinComponentsType type, SlotTool.Slot slot, bool isHideWeapon, string mountAnim)
        {
            // Attaches the passenger's skin as a sub-skin of this skin at the slot, then hides its
            // shadow.
            skin.SetSubSkin(passenger.skin, type, slot);
            passenger.skin.ShowShadow(false, true);
            passenger.skin.HideSkinPart(SkinComponentsType.LeftHand, isHideWeapon);
            passenger.skin.HideSkinPart(SkinComponentsType.RightHand, isHideWeapon);
            passenger.skin.Play(mountAnim, WrapMode.Loop, true);
            // When a local player boards as a mount passenger, the camera follows the driver's
            // skin root.
            if (type == SkinComponentsType.Mount && passenger.IsLocalPlayer())
            {
                CameraControl.Instance.targetTransform = skin.root;
            }
			passenger.m_mountAsPassenger = true;
            // The passenger's logical position is set to the driver's position.
            passenger.SetPosition(position);
        }
        /// <summary>
        /// 删掉全部的乘客
        /// </summary>
        public void RemoveAllPassenger()
        {
            if (skin != null && skin.subSkin != null && skin.subSkinSlot != null)
            {
                // i stays 0. Each pass removes the first slot and its sub-skin, so the loop ends
                // when no slots remain. subSkinSlot and subSkin are parallel lists and must lose
                // the same index together.
                for (int i = 0; i < skin.subSkinSlot.Count; )
                {
                    skin.subSkinSlot.RemoveAt(i);
                    EntitySkin es = skin.subSkin[i];
                    es.ShowShadow(true, true);
                    // Unparenting frees the passenger from the driver's skin; it then gets back
                    // its shadow, the idle loop and visible weapons.
                    es.root.parent = null;
                    es.Play("idle", WrapMode.Loop, true);
                    es.HideSkinPart(SkinComponentsType.LeftHand, false);
                    es.HideSkinPart(SkinComponentsType.RightHand, false);
                    skin.subSkin.RemoveAt(i);

                    ResetDirection();
                }
            }
        }
        /// <summary>
        /// 删掉某位置上的乘客
        /// </summary>
        /// <param name="slotName"></param>
        public void RemovePassenger(string slotName)
        {
            if (skin != null && skin.subSkin != null && skin.subSkinSlot != null)
            {
                for (int i = 0; i < skin.subSkinSlot.Count; i++)
                {
                    // Only the first slot with the given name is released.
                    if (slotName == SlotTool.GetSlotName(skin.subSkinSlot[i]))
                    {
                        skin.subSkinSlot.RemoveAt(i);
                        EntitySkin es = skin.subSkin[i];
                        es.ShowShadow(true, true);
                        es.root.parent = null;
                        es.Play("idle", WrapMode.Loop, true);
                        es.HideSkinPart(SkinComponentsType.LeftHand, false);
                        es.HideSkinPart(SkinComponentsType.RightHand, false);
                        skin.subSkin.RemoveAt(i);
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// 判断是否有对应的时装
        /// </summary>
        /// <returns></returns>
        public bool CheckOnFashion(EquipmentDefine.FashionEquipType fType)
        {
            // Bit 0 of FashionFlag turns off every fashion check. For example, flag 1 or 3 returns
            // false for all types, while flag 2 with FashionHead 7 returns true for Head.
            if ((props.GetBaseProp<int>(RolebaseAttribute.FashionFlag) & 0x1) != 0)
            {
                return false;
            }

            // Each type counts as active when its fashion id is positive; types not listed return
            // false.
            if (fType == EquipmentDefine.FashionEquipType.Body)
            {
                int fashionID = props.GetBaseProp<int>(RolebaseAttribute.FashionClothes);
                return fashionID > 0;
            }
            else if (fType == EquipmentDefine.FashionEquipType.Head)
            {
                int fashionID = props.GetBaseProp<int>(RolebaseAttribute.FashionHead);
                return fashionID > 0;
            }
            else if (fType == EquipmentDefine.FashionEquipType.Weapon)
            {
                int fashionID = props.GetBaseProp<int>(RolebaseAttribute.FashionMajorHand);
                 return fashionID > 0;
            }
            else if (fType == EquipmentDefine.FashionEquipType.Wing)
            {
                int fashionID = props.GetBaseProp<int>(RolebaseAttribute.FashionWing);
                return fashionID > 0;
            }
            else if (fType == EquipmentDefine.FashionEquipType.Spirit)
            {
                int fashionID = props.GetBaseProp<int>(RolebaseAttribute.FashionSpirit);
                return fashionID > 0;
            }
            else if (fType == EquipmentDefine.FashionEquipType.Expression)
            {
                int fashionID = props.GetBaseProp<int>(RolebaseAttribute.FashionExpression);
                return fashionID > 0;
            }
            return false;
        }

        /// <summary>
        /// 穿时装
        /// </summary>
        /// <param name="fType"></param>
        /// <param name="fashionID"></param>
        public void EquipFashion(EquipmentDefine.FashionEquipType fType, int fashionID)
        {
            // Fashion changes are ignored while the skin is transformed. fashionID 0 removes the
            // fashion and restores the base look from stored props; any other id applies that
            // fashion.
            if (skin != null && skin.isTransform == false)
            {
                int race = props.GetBaseProp<int>(RolebaseAttribute.Race);
                int sex = props.GetBaseProp<int>(RolebaseAttribute.Sex);
                int career = props.GetBaseProp<int>(RolebaseAttribute.Career);
                if (fashionID == 0)
                {
                    if (fType == EquipmentDefine.FashionEquipType.Body)
                    {
                        // Removing the body fashion equips the stored breastplate again, which
                        // goes through Equip and its own fashion check.
                        Equip(EquipmentDefine.EquipmentType.Breastplate, props.GetBaseProp<int>(RolebaseAttribute.Breastplate));
                    }
                    else if (fType == EquipmentDefine.FashionEquipType.Head)
                    {
                        SetHead(props.GetBaseProp<int>(RolebaseAttribute.BaseHeadID), props.GetBaseProp<int>(RolebaseAttribute.FashionExpression));
                    }
                    else if (fType == EquipmentDefine.FashionEquipType.Expression)
                    {
                        // Removing the expression keeps the current head, the fashion head when a
                        // head fashion is active and the base head otherwise, and sets expression
                        // 0.
                        SetHead(CheckOnFashion(EquipmentDefine.FashionEquipType.Head) ? props.GetBaseProp<int>(RolebaseAttribute.FashionHead) : props.GetBaseProp<int>(RolebaseAttribute.BaseHeadID), 0);
                    }
                    else if (fType == EquipmentDefine.FashionEquipType.Weapon)
                    {
                        Equip(EquipmentDefine.EquipmentType.Weapon, props.GetBaseProp<int>(RolebaseAttribute.__EquipmentIDBegin));

                    }
                    else if (fType == EquipmentDefine.FashionEquipType.Wing)
                    {
                        // Wing and spirit removal clear the component path instead of restoring a
                        // base item.
                        skin.SetSkinPath(SkinComponentsType.Wing, "");
                    }
                    else if (fType == EquipmentDefine.FashionEquipType.Spirit)
                    {
                        skin.SetSkinPath(SkinComponentsType.GoddessShape, "");
                    }
                }
                else
                {
                    if (fType == EquipmentDefine.FashionEquipType.Body)
                    {
                        ((PlayerSkin)skin).equipDataForEntity._fashionBody = fashionID;

                        skin.SetSkinPath(SkinComponentsType.Body, EntitySkinUtils.GetFashionPath(SkinComponentsType.Body, ((PlayerSkin)skin).equipDataForEntity));

                    }
                    else if (fType == EquipmentDefine.FashionEquipType.Head)
                    {
                        SetHead(fashionID, props.GetBaseProp<int>(RolebaseAttribute.FashionExpression));
                    }
                    else if (fType == EquipmentDefine.FashionEquipType.Expression)
                    {
                        SetHead(CheckOnFashion(EquipmentDefine.FashionEquipType.Head) ? props.GetBaseProp<int>(RolebaseAttribute.FashionHead) : props.GetBaseProp<int>(RolebaseAttribute.BaseHeadID), fashionID);
                    }
                    else if (fType == EquipmentDefine.FashionEquipType.Weapon)
                    {
                        ((PlayerSkin)skin).equipDataForEntity._weapon = props.GetBaseProp<int>(RolebaseAttribute.__EquipmentIDBegin);
                        ((PlayerSkin)skin).equipDataForEntity._fashionWeapon = fashionID;
                        // The base weapon id is refreshed together with the fashion id before both
                        // hand paths are rebuilt.
                        skin.SetSkinPath(SkinComponentsType.RightHand, EntitySkinUtils.GetFashionPath(SkinComponentsType.RightHand, ((PlayerSkin)skin).equipDataForEntity));
                        skin.SetSkinPath(SkinComponentsType.LeftHand, EntitySkinUtils.GetFashionPath(SkinComponentsType.LeftHand, ((PlayerSkin)skin).equipDataForEntity));

                    }
                    else if (fType == EquipmentDefine.FashionEquipType.Wing)
                    {
                        ((PlayerSkin)skin).equipDataForEntity._fashionWing = fashionID;
                        skin.SetSkinPath(SkinComponentsType.Wing, EntitySkinUtils.GetFashionPath(SkinComponentsType.Wing, ((PlayerSkin)skin).equipDataForEntity));

                    }
                    else if (fType == EquipmentDefine.FashionEquipType.Spirit)
                    {
                        ((PlayerSkin)skin).equipDataForEntity._fashionSprite = fashionID;
                        skin.SetSkinPath(SkinComponentsType.GoddessShape, EntitySkinUtils.GetFashionPath(SkinComponentsType.GoddessShape, ((PlayerSkin)skin).equipDataForEntity));
                    }
                }
            }
        }
        /// <summary>
        /// 觉醒技能
        /// </summary>
        /// <param name="value">觉醒 or 还原</param>
        public void Awaken(bool value)
        {
            // Awakening swaps both hand paths to the transform-spell weapons for the career at the
            // unique skill's level, with the level held at 1 or more; a missing table row changes
            // nothing. Ending it restores the fashion weapon when one is active, and the stored
            // base weapon otherwise.
            if (value)
            {
                int career = props.GetBaseProp<int>(RolebaseAttribute.Career);
                int level = Mathf.Max(1, (int)Singleton<SkillPanelLogic>.Instance.GetUniqueSkillByCareer(career).m_level);
                Database.Cfgtransformspell.DataInfo info = Database.Cfgtransformspell.GetDataByCareerAndLevel(career, level);
                if (info != null)
                {
                    skin.SetSkinPath(SkinComponentsType.LeftHand, info.leftWeapon);
                    skin.SetSkinPath(SkinComponentsType.RightHand, info.rightWeapon);
                }
            }
            else
            {
                if (CheckOnFashion(EquipmentDefine.FashionEquipType.Weapon))
                {
                    EquipFashion(EquipmentDefine.FashionEquipType.Weapon, props.GetBaseProp<int>(RolebaseAttribute.FashionMajorHand));
                }
                else
                {
                    Equip(EquipmentDefine.EquipmentType.Weapon, props.GetBaseProp<int>(RolebaseAttribute.__EquipmentIDBegin));
                }
            }
        }

        public int IncreaseLifeIndex()
        {
            // After incrementing, results and dead messages that carry the old index no longer
            // match this character.
            m_lifeIndex++;
            return m_lifeIndex;
        }

        public virtual void UpdateSkillStatus(uint skillId)
        {

        }
        /// <summary>
        /// Emits HP percent and HP change from a buff result, and shows the value as combat text,
        /// with result type 16 when it is positive and no type otherwise. Then it runs the buff
        /// version of the death check.
        /// </summary>
        public virtual void OnHandleBuffResult(BuffHurtData aInfo)
        {
            if ( props != null )
            {
                props.EmitHpPerMesg(aInfo.m_disHpPer);
                props.EmitHpMesg(aInfo.m_hpPerformance);
            }
            List<int> list = new List<int>();
            list.Add((int)(aInfo.m_value));
            List<uint> type = new List<uint>();
            if (aInfo.m_value > 0)
            {
                type.Add(16);
            }
            HUDSys.HUDManager.GetInstance.CombatMsg(null, this, type, list);
            OnBeAttackedDead(aInfo);
        }

        /// <summary>
        /// Plays one hit of an attack result in which this character is the attacker. A negative
        /// index means 0. The result is refused when it belongs to another user or life or has no
        /// result list. Each index plays at most once: m_resultPlay[index] is set to true, and a
        /// second call with the same index returns false.
        /// </summary>
        public bool OnHandleAttackResult(GS2U_AttackResultEx result, int index = -1)
        {
            index = index >= 0 ? index : 0;
            if(result == null)
                return false;
            GS2U_AttackResultHandled handler = result.result;  
            if (handler == null || handler.m_userCode != code || handler.m_result == null || lifeIndex != handler.m_userLifeIndex)
                return false;
            if (handler.m_resultPlay.Count > index && index > -1 && handler.m_resultPlay[index] == false)
            {
                handler.m_resultPlay[index] = true;
            }
            else
            {
                return false;
            }
            // Order: HP sync, combat text, then the target's reaction and the death checks for
            // both sides.
            SyncHpAttribute(result, index);
            DisplayTextureText(handler, index);

            Character other = scene.Find<Character>(handler.m_targetCode);
            // The target reacts only when it still has the life index the server put in the
            // result.
            if (other != null && handler.m_targetLifeIndex == other.lifeIndex)
            {
                //伤害随机值的情况
                SkillProtoClient skillProto = Singleton<SkillManager>.Instance.GetSkillProto(handler.m_skillId);
                // The hit reaction is skipped for skills with zero aggressivity and when there is
                // no result flag for this index.
                if (handler.m_result.Count > index && skillProto != null && skillProto.m_baseData.Aggressivity != 0)																																					  // 还有治疗效果！		
                {
                    other.OnBeAttackedResponse(handler.m_result[index]);
                }
        
                if (other != null && handler.m_bhp_per == 0)
                    other.OnBeAttackedDead(handler);	// 该过程会死亡扣血

                if (handler.m_ahp_per == 0)
                    OnBeAttackedDead(handler);
            }
            return true;
        }

        /// <summary>
        /// Wraps flags in a pooled control command, requests the BeAttacked state and updates the
        /// FSM at once with zero time, so the reaction starts in this frame.
        /// </summary>
        public virtual void OnBeAttackedResponse(uint flags)
        {
            CtrCmd cmd = SimplePool<CtrCmd>.sharedInstance.Allocate();
            using (DataWriter writer = cmd.CreateWriter())
            {
                writer.Write(flags);
            }
            fsm.TryTransTo((uint)EntityState.BeAttacked, cmd);
            fsm.Update(0);
        }

        /// <summary>
        /// 自己被杀导致死亡。
        /// </summary>
        /// <param name="msg"></param>
        public void OnBeAttackedDead(GS2U_AttackResultHandled msg)
        {
            // A death needs two messages: the HP-zero result and the server's dead message.
            // Whichever arrives first is cached in the scene for this code and life; when the
            // other arrives, it finds the cached one and calls OnDeadResponse.
            if (msg != null && scene != null)
            {
                bool isDead = false;
                Character objChar = scene.Find<Character>(msg.m_targetCode);
                if (objChar != null)
                {
                    // This character dies either as the attacker with attacker HP percent 0 or as
                    // the target with target HP percent 0. Nothing happens unless the target is
                    // present in the scene.
                    if (msg.m_ahp_per == 0 && this.code == msg.m_userCode)	// 自己的血量为0.
                    {
                        isDead = true;
                    }
                    else if (objChar != null && msg.m_bhp_per == 0 && this.code == msg.m_targetCode)// 目标受击方的血量为0；
                    {
                        isDead = true;
                    }
                    if (isDead)
                    {
                        // The lookup uses this character's own life index.
                        if (scene.IsCachedDeadMsg(code, lifeIndex))
                        {
                            OnDeadResponse();
                        }
                        else
                        {
                            Scene.CacheDeadlyMsg cm = new Scene.CacheDeadlyMsg();
                            cm.m_timestamp = Time.time;
                            cm.m_msg = msg;
                            // m_type 0 marks a death from an attack result; the buff version
                            // stores 1.
                            cm.m_type = 0;
                            cm.m_deadCode = code;
                            scene.InsertCachedDeadlyMsg(cm, lifeIndex);
                        }
                    }
                }
            }
        }

        public void OnBeAttackedDead(BuffHurtData msg)
        {
            if (msg != null && scene != null && msg.m_hpPerent == 0 && scene != null)// 死亡超前响应结果
            {
                if (scene.IsCachedDeadMsg(code, lifeIndex))
                {
                    OnDeadResponse();
                }
                else
                {
                    Scene.CacheDeadlyMsg cm = new Scene.CacheDeadlyMsg();
                    if (cm != null)
                    {
                        cm.m_timestamp = Time.time;
                        cm.m_msg = msg;
                        cm.m_type = (byte)1;
                        cm.m_deadCode = code;
                        scene.InsertCachedDeadlyMsg(cm, lifeIndex);
                    }
                }
            }
        }

        /// <summary>
        /// Sleep and force-dead skip the pairing. They record DeadInfo, push a dead message they
        /// build themselves into the scene's dead cache for the current life, and respond at once.
        /// OnDeadResponse pops that entry and uses its sleep flag to choose Sleep or Dead.
        /// </summary>
        public void OnHandleSleep(GS2U_ForceDeadNow msg, bool isSleep)
        {
            if (IsDead())
                return;

            DeadInfo info = new DeadInfo();
            info.m_deadActorCode = msg.m_deadActorCode;
            info.m_killerCode = msg.m_killerCode;
            info.m_killerName = msg.m_killerName;
            info.m_killerSkillID = msg.m_skillID;
            info.m_lifeIndex = lifeIndex;
            deadDetail = info;

            Scene.CacheDeadMsg deadMsg = new Scene.CacheDeadMsg();
            GS2U_Dead deadEvent = new GS2U_Dead();
            deadEvent.m_deadActorCode = msg.m_deadActorCode;
            deadEvent.m_killerCode = msg.m_killerCode;
            deadEvent.m_killerName = msg.m_killerName;
            deadEvent.m_skillID = msg.m_skillID;
            deadMsg.m_msg = deadEvent;
            // With isSleep true, OnDeadResponse moves to Sleep instead of Dead.
            deadMsg.m_isSleep = isSleep;
            deadMsg.m_timestamp = Time.time;
            deadMsg.m_lifeIndex = lifeIndex;

            scene.deadCaches.AddLast(deadMsg);
            OnDeadResponse();
        }

        /// <summary>
        /// Same as OnHandleSleep without the sleep flag, so the response always aims for Dead.
        /// </summary>
        public void OnHandleForceDead(GS2U_ForceDeadNow msg)
        {
            if (IsDead())
                return;

            DeadInfo info = new DeadInfo();
            info.m_deadActorCode = msg.m_deadActorCode;
            info.m_killerCode = msg.m_killerCode;
            info.m_killerName = msg.m_killerName;
            info.m_killerSkillID = msg.m_skillID;
            info.m_lifeIndex = lifeIndex;
            deadDetail = info;

            Scene.CacheDeadMsg deadMsg = new Scene.CacheDeadMsg();
            GS2U_Dead deadEvent = new GS2U_Dead();
            deadEvent.m_deadActorCode = msg.m_deadActorCode;
            deadEvent.m_killerCode = msg.m_killerCode;
            deadEvent.m_killerName = msg.m_killerName;
            deadEvent.m_skillID = msg.m_skillID;
            deadMsg.m_msg = deadEvent;
            deadMsg.m_timestamp = Time.time;
            deadMsg.m_lifeIndex = lifeIndex;

            scene.deadCaches.AddLast(deadMsg);
            OnDeadResponse();
        }


        /// <summary>
        /// IsDead also counts a dead message that is already cached, so a duplicate arriving before
        /// the death is applied is dropped here too.
        /// </summary>
        public virtual void OnHandleDeadMessage(GS2U_Dead msg)
        {
            if (IsDead())
                return;

            DeadInfo info = new DeadInfo();
            info.m_deadActorCode = msg.m_deadActorCode;
            info.m_killerCode = msg.m_killerCode;
            info.m_killerName = msg.m_killerName;
            info.m_killerSkillID = msg.m_skillID;
            info.m_lifeIndex = lifeIndex;
            deadDetail = info;

            // Pairs with the attack and buff handlers. If the HP-zero result is already cached,
            // the death is applied now; otherwise this message waits in deadCaches.
            if (scene.IsCachedDeadlyMsg(msg.m_deadActorCode, lifeIndex))
            {
                OnDeadResponse();
            }
            else
            {
                Scene.CacheDeadMsg deadMsg = new Scene.CacheDeadMsg();
                deadMsg.m_msg = msg;
                deadMsg.m_timestamp = Time.time;
                deadMsg.m_lifeIndex = lifeIndex;
                scene.deadCaches.AddLast(deadMsg);
            }
            LocalPlayer player = scene.GetLocalPlayer();
            // The local player's own death is sent as a custom analytics event with level, map and
            // a reason of the form killer_<code>_<name>, e.g. killer_42_Wolf.
            if (player != null && player.props != null && player.code == msg.m_deadActorCode)
            {
                string sceneName = scene.name;
                int level = player.props.GetBaseProp<int>(RolebaseAttribute.Level);

                Dictionary<string, object> param = new Dictionary<string, object>();
                param.Add("level", level.ToString());
                param.Add("map", sceneName);
                param.Add("reason", "killer_" + msg.m_killerCode + "_" + msg.m_killerName);
                string jsonStr = JsonFx.Json.JsonWriter.Serialize(param);
                Game.Sig.CustomEvent.emit_PlayerDead_TalkingData("dead", jsonStr);
            }
        }
        /// <summary>
        /// Applies a death. Both scene caches for this code and life are cleared first, even when
        /// the FSM is already Dead; in that case it returns true without repeating the rest.
        /// </summary>
        public virtual bool OnDeadResponse()
        {
            if (scene == null)
                return false;
            scene.RemoveCachedDeadlyMsg(code, lifeIndex);


            Scene.CacheDeadMsg deadMsgPack = scene.DeleteDeadCache(code, lifeIndex);

            if (IsXState(PelroTo.EntityState.Dead))
            {
                return true;
            }

            // The local player is frozen for 3 seconds, and other local characters are frozen as
            // pets. Remote ones stop their controller, drop queued network messages and go to Idle
            // first, unless the cached message marks a sleep.
            if (IsLocalPlayer())
            {
                scene.FreezeLocalPlayer(3.0f);
            }
            else if (IsLocal())
            {
                scene.FreezeLocalPet(this as Pet);
            }
            else
            {
                var player = actionCmdController as PlayerController;
                if (player != null)
                {
                    player.StopAction();
                    player.Clear();
                }
                netMsgCache.ClearAll();
                // With no cached message (null), the Idle step is skipped as well, and the FSM
                // goes straight to Dead below.
                if (deadMsgPack != null
                    && deadMsgPack.m_isSleep == false)
                {
                    fsm.TransTo((uint)EntityState.Idle, null);
                }
            }

            // Dead buff effects and skill state are cleared. HP and HP percent are then set to
            // zero, and fixed values are emitted as HP and percent change messages.
            buffCache.ClearDeadEffect();
            skillCache.Clear();

            if (props != null)
            {
                props.SetBaseProp(RolebaseAttribute.Hp, 0);
                props.EmitHpMesg(Int32.MaxValue);
                props.SetBaseProp(RolebaseAttribute.HpPerecnt, 0);
                props.EmitHpPerMesg(200);
            }
            // Sleep needs a cached dead message flagged as sleep. Each target state is first tried
            // with TryTransTo and then forced with TransTo; if both fail, the method returns
            // false. Sleep updates the FSM at once, Dead finishes the transition.
            if (deadMsgPack != null && deadMsgPack.m_isSleep)
            {
                if (!fsm.TryTransTo(EntityState.Sleep, null) && !fsm.TransTo((uint)EntityState.Sleep, null))
                {
                    return false;
                }
                fsm.Update(0);
            }
            else
            {
                if (!fsm.TryTransTo(EntityState.Dead, null) && !fsm.TransTo((uint)EntityState.Dead, null))
                {
                    return false;
                }
                fsm.FinishTransition();
            }

            return true;
        }

        /// <summary>
        /// Reads the static transition table directly; the one-argument overload asks the base
        /// class instead.
        /// </summary>
        public bool IsTransAble(EntityState src, EntityState dest)
        {
            bool transAble = true;
            QueryTransAble((uint)src, (uint)dest, ref transAble);
            return transAble;
        }

        public bool IsTransAble(EntityState id)
        {
            return base.IsTransAble((uint)id);
        }

        public virtual bool IsLocalPlayer()
        {
            return false;
        }
        /// <summary>
        /// 根据目标位置获得自己的朝向
        /// </summary>
        /// <returns></returns>
        public bool GetFaceFromTargetPosition(Vector3 start, Vector3 target, out Vector3 rotation)
        {
            // Both points are flattened to height 0. Unity normalizes a zero vector to zero, so
            // equal XZ positions return false with rotation left at zero.
            rotation = Vector3.zero;
            target.y = start.y = 0;
            Vector3 dir = target - start;
            dir.y = 0;
            dir.Normalize();
            if (Mathf.Abs(dir.sqrMagnitude - 0) < float.Epsilon)
            {
                return false;
            }
            rotation = dir;
            return true;
        }
        public bool GetFaceFromTargetPosition(Vector3 target, out Vector3 rotation)
        {
            // Uses the current transform position as the start and ignores height, like the
            // overload above.
            rotation = Vector3.zero;
            Vector3 dir = target - transform.position;
            dir.y = 0;
            dir.Normalize();
            if (Mathf.Abs(dir.sqrMagnitude) < Epsilon_MoveToDisSq)
            {
                return false;
            }
            rotation = dir;
            return true;
        }
        /// <summary>
        /// Shows combat numbers only when both sides still have the lives the server saw and a
        /// local character is involved. A carrier attacker is shown as its host player and counts
        /// as local when the carrier or its host is local.
        /// </summary>
        private void DisplayTextureText(GS2U_AttackResultHandled result, int index)
        {
            if (result == null || result.m_targetCode == 0)
                return;
            if (lifeIndex != result.m_userLifeIndex)
                return; // life不对
            Character left = this;
            Character right = scene.Find<Character>(result.m_targetCode);
            if (right == null)
                return;
            if (right.lifeIndex != result.m_targetLifeIndex)
                return; // life不对

            // Dialogue hooks are told about the exchange before the local check, so they fire for
            // every result that passes the life checks.
            Singleton<DialogueManager>.Instance.OnValidAttackAction(this);
            Singleton<DialogueManager>.Instance.OnValidBeAttackAction(right);

            bool especialIsWay = false;
            Carrier hostCarrier = this as Carrier;
            if (hostCarrier != null)
            {
                left = scene.Find<Player>(hostCarrier.hostCode);
                if (hostCarrier.IsLocal() || (left != null && left.IsLocal()))
                    especialIsWay = true;
                else if (right.IsLocal())
                    especialIsWay = true;
            }
            else
                especialIsWay = (right.IsLocal() || IsLocal());
            if (especialIsWay)
            {
                if (result.m_arList == null)
                {
                    HUDSys.HUDManager.GetInstance.CombatMsg(left, right, result.m_result, result.m_damageHp, 0, index);
                    // 技能伤害数值显示调整信息头顶显示
                    ShowSkillHurtToAdjust(left, result.m_skillId, result.m_result, result.m_damageHp, null, 0, index);
                    return;
                }
                // Extra result entries are spread evenly over the hits: a type 2 entry gives
                // storedHp and a type 1 entry gives averageLifeDrainingDmg, each the entry value
                // divided by the hit count, e.g. 300 over 3 hits gives 100. A later entry of the
                // same type overwrites an earlier one.
                int storedHp = 0;
                int averageLifeDrainingDmg = 0;
                for (int i = 0; i < result.m_arList.Count; i++)
                {
                    // 伤害
                    if (result.m_arList[i].m_type == 2)
                    {
                        storedHp = (int)((long)result.m_arList[i].m_value / result.m_damageHp.Count);
                    }
                    // 吸血
                    if (result.m_arList[i].m_type == 1)
                    {
                        averageLifeDrainingDmg = (int)((long)result.m_arList[i].m_value / result.m_damageHp.Count);
                    }
                }
                HUDSys.HUDManager.GetInstance.CombatMsg(left, right, result.m_result, result.m_damageHp, storedHp, index);

                // 吸血-反击的伤害   				
                List<int> dealingBackHp = new List<int>();
                // The drained amount is repeated once per hit and shown as combat text on the
                // attacker's side.
                if (averageLifeDrainingDmg != 0)
                {

                    for (int i = 0; i < result.m_damageHp.Count; i++)
                    {
                        dealingBackHp.Add(averageLifeDrainingDmg);
                    }
                    HUDSys.HUDManager.GetInstance.CombatMsg(null, left, new List<uint>(), dealingBackHp, 0, index);
                    // The per-hit drain list is passed as averageLifeDrainList and storedHp as
                    // averageDmgBack.
                    ShowSkillHurtToAdjust(left, result.m_skillId, result.m_result, result.m_damageHp, dealingBackHp, storedHp, index);
                }
                else
                {
                    ShowSkillHurtToAdjust(left, result.m_skillId, result.m_result, result.m_damageHp, null, storedHp, index);
                }
            }
        }
        /// <summary>
        /// 技能伤害调整信息头顶显示
        /// </summary>
        /// <param name="hoster"></param>
        /// <param name="skillid"></param>
        /// <param name="resultList"></param>
        /// <param name="damage"></param>
        /// <param name="averageLifeDrainList"></param>
        /// <param name="averageDmgBack"></param>
        /// <param name="index"></param>
        private void ShowSkillHurtToAdjust(Character hoster, uint skillid, List<uint> resultList, List<Int32> damage, List<int> averageLifeDrainList, int averageDmgBack, int index)
        {
            // The readout is gated by a UI switch. It is written only when the displayed attacker
            // is the local player, the skill proto exists and the index has a result entry.
            if (!UIVariableSwitch.SkillHurtShow)
            { 
                return;
            }
            try
            {
                if (hoster != null && hoster.IsLocalPlayer())
                {
                    SkillProtoClient skillproto = Singleton<SkillManager>.Instance.GetSkillProto(skillid);
                    if (skillproto != null)
                    {

                        StringBuilder header = new StringBuilder();
                        // The line starts with skill name and id, then a label for the result code
                        // at this index, that index's damage, and any extra amounts.
                        header.Append(string.Format("{0}(skillid = {1}) ", skillproto.m_baseData.SkillName, skillproto.m_baseData.SkillID));
                        if (resultList != null && index < resultList.Count)
                        {
                            switch (resultList[index])
                            {
                                case 1:
                                    header.Append(Locale.TextManager.GetText_S(Locale.TextDef.skill_desc_hit));//命中
                                    break;
                                case 2:							// 会心一击。
                                    header.Append(Locale.TextManager.GetText_S(Locale.TextDef.D_1));//暴击
                                    break;
                                case 3:							// 会心一击＋多段伤害。
                                    header.Append("");
                                    break;
                                case 4:							// 招架
                                    header.Append(Locale.TextManager.GetText_S(Locale.TextDef.C_1));	// avoid								
                                    break;
                                case 8:							// 防御成功（特殊不会产生结果）
                                    break;
                                case 16:						// Buff消失
                                    break;
                                case 32:						// 没有攻击成功（未命中）
                                    break;
                                case 64:						// 一击必杀
                                    break;
                                case 128:						// 无视防御
                                    break;
                                // Codes without their own case get the same label as code 2.
                                default:
                                    header.Append(Locale.TextManager.GetText_S(Locale.TextDef.D_1));
                                    break;
                            }
                            if (damage != null && index < damage.Count)
                            {
                                header.Append(" " + damage[index]);
                            }
                            if (averageLifeDrainList != null && averageLifeDrainList.Count > index && averageLifeDrainList[index] != 0)
                            {
                                header.Append(Locale.TextManager.GetText_S(Locale.TextDef.skill_desc_backHurt));
                                header.Append(" " + averageLifeDrainList[index]);
                            }
                            if (averageDmgBack != 0)
                            {
                                header.Append(Locale.TextManager.GetText_S(Locale.TextDef.skill_desc_suckBlood));
                                header.Append(" " + averageDmgBack);
                            }
							// The finished line goes to chat as a system message; any exception
							// while building or sending it is caught and ignored.
							Singleton<ChatManager>.Instance.SystemMsg( header.ToString() );
                        }
                    }

                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 同步血量属性
        /// </summary>
        /// <param name="data"></param>
        private void SyncHpAttribute(GS2U_AttackResultEx result, int index = 0)
        {
            // Applies the HP figures of one hit. The attacker's HP change is emitted and then set
            // to 0, so other indices of the same result emit 0. Then come the attacker's HP
            // percent and, for the target, its real damage, HP percent and a DamageHp signal.
            GS2U_AttackResultHandled handler = result.result;

            if (handler.m_realDamageHp == null)
                return;

            Character enemyChar = scene.Find<Character>(result.result.m_targetCode);
            int damageHp = 0;
            if (handler.m_realDamageHp.Count > index && index >= 0)
                damageHp = handler.m_realDamageHp[index];
            if (props != null)
            {
                props.EmitHpMesg(result.result.m_attackHpChange);
                result.result.m_attackHpChange = 0;
                props.EmitHpPerMesg(result.attack_hpPercent);
            }
            if (enemyChar != null)
            {
                if (enemyChar.props != null)
                {
                    SkillProtoClient skillProto = Singleton<SkillManager>.Instance.GetSkillProto(result.result.m_skillId);
                    // Cure skills skip the target HP emission; the percent and the damage signal
                    // are still sent.
                    if (skillProto != null && skillProto.m_damageType != DamageType.Cure && skillProto.m_damageType != DamageType.Cure)
                    {
                        enemyChar.props.EmitHpMesg(damageHp);
                    }
                    if (index >= 0 && index < result.hp_percent.Count)
                        enemyChar.props.EmitHpPerMesg(result.hp_percent[index]);
                    if (handler.m_damageHp.Count > index && index >= 0)
                    {
                        // 为掉血动画而做的。
                        Game.Sig.property.emit_AttributeChange_int(enemyChar, RolebaseAttribute.DamageHp, handler.m_damageHp[index], true);
                    }
                }
            }
        }

        /// <summary>
        /// 得到Model的顶部位置
        /// </summary>
        /// <returns></returns>
        public virtual Vector3 GetModelTopPos()
        {
            // The top is the transform position raised by body height times vertical scale plus
            // 0.1, e.g. height 2 at scale 1.5 adds 3.1. Without a body only the position is
            // returned, and without a transform the result is zero.
            Vector3 pos = Vector3.zero;
            if (transform != null)
            {
				pos = transform.position;
                if (body != null)
				 	pos.y += body.height * transform.localScale.y + 0.1f;
                return pos;
            }
            return Vector3.zero;
        }

        /// <summary>
        /// 得到攻击间隔时间
        /// </summary>
        /// <param name="skillGlobalCD"></param>
        /// <returns></returns>
        public virtual float GetMinAttackIntervalTime(float skillGlobalCD)
        {
            // The interval is the global cooldown divided by 1 + attack speed, e.g. cooldown 1.0
            // at speed 0.25 gives 0.8. Speeds below -1 count as 0, and a cooldown of zero or less
            // gives 0.
            float attackspeed = props.GetBattleProp(AllBattleProp.Attackspeed);
            if (attackspeed < Unable_AttackInterval)
            {
                attackspeed = 0.0f;
            }

            float intervalTime = 0.0f;
            if (skillGlobalCD > 0.0f)
            {
                intervalTime = skillGlobalCD;
            }

            return intervalTime / (1.0f + attackspeed);
        }

        /// <summary>
        /// Both overloads forward with modTarget set to the target and discard any adjusted target.
        /// </summary>
        public bool Action_MoveTo(Vector3 target, float targetRadius, Action<ulong, List<Vector2>> msgSendFunc)
        {
            Vector3 mtarget = target;
            return Action_MoveTo(target, targetRadius, ref mtarget, msgSendFunc);
        }
        public bool Action_MoveTo(Vector3 target, Action<ulong, List<Vector2>> msgSendFunc)
        {
            Vector3 mtarget = target;
            return Action_MoveTo(target, 0.0f, ref mtarget, msgSendFunc);
        }
        /// <summary>
        /// Finds a 2D XZ path from the current position toward the target, cut off where it meets
        /// the circle of targetRadius around the target. A clear straight line gives a two-point
        /// path; otherwise the navigator path is used. A blocked target is first pulled back to a
        /// reachable cell. modTarget gets the adjusted end when the radius cuts the straight line
        /// and otherwise stays at target.
        /// </summary>
        public bool SearchPath(Vector3 target, float targetRadius, ref Vector3 modTarget, out List<Vector2> outPath)
        {
            outPath = null;
            if (transform == null || scene == null || scene.navigator == null)
                return false;
            Vector3 startPos = transform.position;
            bool startBlock = scene.navigator.IsBlocked(startPos);
            Vector3 _target = target;
            Vector2 startPos2 = MathLib.ToVector2_XOZ(startPos);
            Vector2 target2 = MathLib.ToVector2_XOZ(_target);
            Math2d.Circle c;
            c.center = target2;
            c.radius = targetRadius;
            modTarget = target;// default
            bool endBlock = scene.navigator.IsBlocked(_target);
            bool startChanged = false;
            bool endChanged = false;

            ///////////////////////////////////////////////////////////////////////////////
            List<Vector2> opath = null; // optional path. target[]->target

            #region 平滑处理
            // When the target cell is blocked, the first raycast finds where the straight line
            // from the start hits a block.
            if (endBlock)	// target not allow
            {
                Navigator nav = scene.navigator;
                Vector2 result;
                bool finished = false;
                if (nav.Raycast2d(startPos2, target2, out result))
                {
                    if (!nav.IsBlocked(startPos2))
                    {
                        Vector2 offset = result - startPos2;
                        float sqrMag = offset.sqrMagnitude;
                        finished = true;
                        if (sqrMag > 0.00001f)
                        {
                            float mag = Mathf.Sqrt(sqrMag);
                            float imag = 1.0f / mag;
                            offset.x *= imag;
                            offset.y *= imag;
                            // The hit point moves back toward the start by at most half a cell,
                            // e.g. cellSize 1 at distance 4 moves it 0.5. It becomes the new
                            // target only if it lies in a different cell than the start.
                            result -= offset * Mathf.Min(mag, nav.cellSize * 0.5f);
                            if (nav.GetCellIndex(startPos2) != nav.GetCellIndex(result))
                            {
								
                                target2 = result;
                                _target.x = result.x;
                                _target.z = result.y;
                                finished = false;
                                endChanged = true;
                            }
                        }
                    }
                }
                // finished means the pullback did not produce a new target. A second raycast runs
                // from the target back toward the start with the given cell predicate, and its hit
                // point is pushed on by at most half a cell.
                if (finished)
                {
                    if (nav.RaycastEx2d(target2, startPos2, out result, delegate(int x, int z, bool isBlock) { return !isBlock; }))  // allow through
                    {
                        if (!nav.IsBlocked(startPos2))
                        {
                            Vector2 offset = result - target2;
                            float sqrMag = offset.sqrMagnitude;
                            if (sqrMag > 0.00001f)
                            {
                                float mag = Mathf.Sqrt(sqrMag);
                                float imag = 1.0f / mag;
                                offset.x *= imag;
                                offset.y *= imag;
                                result += offset * Mathf.Min(mag, nav.cellSize * 0.5f);
                                if (nav.GetCellIndex(startPos2) != nav.GetCellIndex(result))
                                {
									// 出现一段直线
                                    target2 = result;
                                    _target.x = result.x;
                                    _target.z = result.y;
                                    finished = false;
                                    // startChanged skips the straight-line shortcut below, so the
                                    // navigator builds the path to this point.
                                    startChanged = true;
                                }
                                else
                                {
                                    Vector2 d = target2 - startPos2;
                                    float d_sqrMag = d.sqrMagnitude;
                                    if (d_sqrMag <= 0.00001f)
                                        return false;
                                    float d_imag = 1.0f / Mathf.Sqrt(d_sqrMag);
                                    d *= d_imag;
                                    // A side step perpendicular to the start-to-target line, three
                                    // cells long, e.g. 1.5 for cellSize 0.5. The left side is
                                    // tried first and the right one when the left is blocked; when
                                    // both are blocked the search fails.
                                    Vector2 n = new Vector2(-d.y, d.x) * nav.cellSize * 3.0f;
                                    Vector2 dir = startPos2 + n;
                                    Vector2 nn;
                                    if (nav.Raycast2d(startPos2, dir, out nn))	// 需要修正。
                                    {
                                        dir = startPos2 - n;
                                        if (nav.Raycast2d(startPos2, dir, out nn))
                                        {
                                            return false;
                                        }
                                    }
                                    opath = Path2dPool.sharedInstance.Allocate(2);
                                    opath.Add(startPos2);
                                    opath.Add(dir);
                                    return false;
                                }
                            }
                        }
                    }
                }
            }
            #endregion
            
            // 修正一个点
            if (!startChanged)
            {
                // Straight path when the target was pulled back or the line is clear.
                if ((endChanged) || scene.navigator.CanGoDirect(startPos2, target2))
                {
					// 目标半径不是0值，要调整目标点。
                    if (targetRadius > 0.0f)
                    {
						Math2d.LineSegment ls ;
						ls.start = startPos2 ;
						ls.end = target2 ;
						// The start-to-target segment is cut at the first intersection Math2d
						// reports with the target circle; with no intersection the search fails.
						Vector2[] rs = Math2d.Intersect_LineSegment_Circle( c, ls ) ;
						if( rs != null && rs.Length > 0 )
						{
							target2 = rs[0] ;
							target = MathLib.ToVector3_XOZ(ref target2);
							target.y = _target.y;
							modTarget = target;
						}
						else
						{
							return false ;
						}
                    }
                    // Path lists come from Path2dPool.
                    outPath = Path2dPool.sharedInstance.Allocate(2);
                    outPath.Add(startPos2);
                    outPath.Add(target2);
                    return true;
                }
            }

            // When a side step was recorded, the navigator path starts from its second point and
            // the original start is put back in front.
            List<Vector2> path = scene.navigator.GetPath(opath == null ? startPos2 : opath[1], target2);

            // Fewer than two points means there is no usable path.
            if (path == null || path.Count < 2)
                return false;

            if (opath != null)
            {
                path.Insert(0, opath[0]);
            }

            // Copies the navigator path into a pooled list. With a radius, the first segment that
            // meets the target circle is cut at the intersection and the path ends there; without
            // a radius the path is copied unchanged.
            Vector2 pre = path.Count > 0 ? path[0] : Vector2.zero;
            List<Vector2> _path = Path2dPool.sharedInstance.Allocate(path.Count);
            bool _isEndModified = false;
            // add start point.
            _path.Add(pre);
            for (int i = 1; i<path.Count; i++)
            {
                Vector2 cur = path[i];

                if (targetRadius > 0.0f)
                {
					Math2d.LineSegment ls ;
					ls.start = pre ;
					ls.end = cur ;
                    Vector2[] rs = Math2d.Intersect_LineSegment_Circle(c, ls);

                    if (rs != null && rs.Length > 0)
					{
						cur = rs[0] ;
						_isEndModified = true ;
					}
                }
                // add cur point.
                _path.Add(cur);
                if (_isEndModified)
					break;
				
                pre = cur;
            }

            outPath = _path;
            return true;
        }
        //target为什么用ref，因为不修改目标位置的话，后面方法会取目前的entity坐标，这样很不准确
        public bool Action_MoveTo(Vector3 target, float targetRadius, ref Vector3 modTarget, Action<ulong,List<Vector2>> msgSendFunc)
        {
            /*
            当开启寻路路径时，向量路径不起作用了，至少原来IsBlocked没考虑target，
            现在targt可能被修正，2D版本的相交算法也可能修改target，使之在目标半径范围内
            */
            List<Vector2> path = null;
            // SearchPath's result is the only check: a path with fewer than two points queues
            // nothing and returns false.
            SearchPath(target, targetRadius, ref modTarget, out path);
            if (path != null && path.Count >= 2)
            {
                // For the local player the path hint is set and the original target (not
                // modTarget) is written to the blackboard for continued movement.
                if (IsLocalPlayer())
                {
                    PathHintMgr.SetPathList(path);
                    (this.actionCmdController as PlayerController).blackboard.Write_ContinueMoveToTarget(target);
                }

                int count = path.Count;
                bool withNet = IsLocal();
                List<Vector2> copyToSend = null;
                // Two-point paths are copied before CreateMoveToAction, which receives path by
                // ref. The copy is sent when the action starts and returned to the pool right
                // after. Longer paths are read back from the action's user data when it starts.
                if (withNet && count == 2)
                {
                    copyToSend = Path2dPool.sharedInstance.Allocate(2);
                    copyToSend.Add(path[0]);
                    copyToSend.Add(path[1]);
                }
                ActionCmd act = NetCmd.CreateMoveToAction(ref path);
                // Only local characters report moves to the server, through msgSendFunc.
                if (withNet)
                {
                    if (count == 2)
                    {
                        act.onStart = delegate(ActionCmdInstance inst)
                        {
                            msgSendFunc(code, copyToSend);
                            Path2dPool.sharedInstance.Free(ref copyToSend);
                        };
                    }
                    else
                    {
                        act.onStart = delegate(ActionCmdInstance inst)
                        {
                            List<Vector2> p2d = act.GetUserData() as List<Vector2>;
                            msgSendFunc(code, p2d);
                        };
                    }
                }
                m_controller.QueueAction(act);
                return true;

            }
            return false;
        }

        /// <summary>
        /// A dash replaces whatever is queued: the queue is cleared and a running action stopped.
        /// Local characters queue it as an active action, remote ones as a passive action. Returns
        /// whether dash is enabled right now.
        /// </summary>
        public bool Action_Dash(Vector2 tagPos2d)
        {
            bool rule = IsActionEnable(ActionCmdId.Dash);
            if (rule)
            {
                actionCmdController.Clear();

                if (actionCmdController.IsActionExecuting())
                {
                    actionCmdController.StopAction();
                }

                if (IsLocal())
                {
                    actionCmdController.QueueAction(NetCmd.CreateDashAction(tagPos2d));
                }
                else
                {
                    actionCmdController.QueuePassiveAction(NetCmd.CreateDashAction(tagPos2d));
                }
            }
            return rule;
        }
        /// <summary>
        /// Same two-point copy rule as Action_MoveTo, but the message goes out through
        /// NetCmd.SendMessage_MoveTo and the command is appended to output instead of being queued.
        /// </summary>
        static void CreateMoveCmdWithNetMsg(ulong code, ref List<ActionCmd> output, ref List<Vector2> path, bool withNet)
        {
            int count = path.Count;
            List<Vector2> copyToSend = null;
            if (withNet && count == 2)
            {
                copyToSend = Path2dPool.sharedInstance.Allocate(2);
                copyToSend.Add(path[0]);
                copyToSend.Add(path[1]);
            }
            ActionCmd act = NetCmd.CreateMoveToAction(ref path);
            if (withNet)
            {
                if (count == 2)
                {
                    act.onStart = delegate(ActionCmdInstance inst)
                    {
                        NetCmd.SendMessage_MoveTo(code, copyToSend);
                        Path2dPool.sharedInstance.Free(ref copyToSend);
                    };
                }
                else
                {
                    act.onStart = delegate(ActionCmdInstance inst)
                    {
                        List<Vector2> p2d = act.GetUserData() as List<Vector2>;
                        NetCmd.SendMessage_MoveTo(code, p2d);
                    };
                }
            }
            output.Add(act);
        }
        /// <summary>
        /// Wraps the path in a simple move action that carries the reset flag; no network message
        /// is attached.
        /// </summary>
        static void CreateSimpleMoveCmd(ref List<ActionCmd> output, ref List<Vector2> path, uint resetflag = 0)
        {
			int count = path.Count;
            ActionCmd act = NetCmd.CreateSimpleMoveAction(ref path, resetflag);
            output.Add(act);
        }
        /// <summary>
        /// Turns a server script string into local commands. Direction and facing commands are
        /// dropped. Navigation and follow moves are path-searched here and dropped when no path is
        /// found. Simple moves start from the current position. Animation-with-effect commands are
        /// rebuilt, and all other commands pass through unchanged.
        /// </summary>
        public override bool RunASMCmd(string source)
        {
            List<ActionCmd> cmds = new List<ActionCmd>();
            List<ActionCmd> orgcmds = new List<ActionCmd>();
            ASMCmdParser.ParseFromString(orgcmds, source);
            for (int i = 0; i < orgcmds.Count; i++)
            {
                ActionCmd act = orgcmds[i];
                ActionCmdId id = act.GetId();
                if (id == ActionCmdId.ChangeDirection)
                {
                    // client will drop the cmd.
                }
                else if (id == ActionCmdId.FaceTo)
                {
                    // client will drop the cmd.
                }
                else if (id == ActionCmdId.MoveNavTo)
                {
                    Vector2 target2 = Vector2.zero;
                    using (DataReader reader = act.CreateReader())
                    {
                        target2 = reader.Read<Vector2>();
                    }
                    Vector3 modTarget = Vector3.zero;
                    List<Vector2> path = null;
                    // Script navigation targets have no radius, and a failed search leaves no
                    // command for this entry.
                    SearchPath(MathLib.ToVector3_XOZ(ref target2), 0, ref modTarget, out path);

                    if (path != null)
                    {
                        CreateMoveCmdWithNetMsg(this.code, ref cmds, ref path, IsLocal());
                    }
                }
                else if (id == ActionCmdId.Move)
                {
                    ulong targetCode = 0;
                    using (DataReader reader = act.CreateReader())
                    {
                        targetCode = reader.Read<ulong>();
                    }
                    Entity targetEntity = scene.FindEntity(targetCode);
                    if (targetEntity != null)
                    {
                        Vector3 modTarget = Vector3.zero;
                        List<Vector2> path = null;
                        float r = 0;
                        if (targetEntity is Character)
                        {
                            // Following a character stops at its logical body radius; other
                            // entities are approached with radius 0.
                            r = (targetEntity as Character).logicBodyRadius;
                        }
                        SearchPath(targetEntity.position, r, ref modTarget, out path);

                        if (path != null)
                        {
                            CreateMoveCmdWithNetMsg(this.code, ref cmds, ref path, IsLocal());
                        }
                    }
                }
                else if (id == ActionCmdId.SimpleMove)
                {
                    Vector2 target2 = Vector2.zero;
                    uint resetflag = 0;
                    using (DataReader reader = act.CreateReader())
                    {
                        target2 = reader.Read<Vector2>();
                        resetflag = reader.Read<uint>();
                    }
                    // A simple move always starts from the current XZ position, and it is
                    // announced through the pet round-battle signal.
                    List<Vector2> path = new List<Vector2>();
                    path.Add(position2d);
                    path.Add(target2);
                    CreateSimpleMoveCmd(ref cmds, ref path, resetflag);
                    Game.Sig.PetRoundBattle.emit_PetMove(code);
                }
                else if (id == ActionCmdId.AnimPlayWithEffect)
                {
                    ulong targetCode = 0;
                    uint resetflag = 0, skillId = 0;
                    string effectId = String.Empty;
                    using (DataReader reader = act.CreateReader())
                    {
                        resetflag = reader.Read<uint>();
                        targetCode = reader.Read<ulong>();
                        skillId = reader.Read<uint>();
                        effectId = reader.Read<string>();
                    }
                    ActionCmd playAnim = ActionCmd.New();
                    playAnim.m_period = 60.0f;		// 动作总执行时间。执行到最后是下一条ASM
                    playAnim.m_overTime = 60.0f;		// 用于通知外部逻辑的执行完成
                    playAnim.SetId(ActionCmdId.AnimPlayWithEffect);
                    using (DataWriter writer = playAnim.CreateWriter())
                    {
                        writer.Write(resetflag);
                        writer.Write(targetCode);
                        writer.Write(skillId);
                        writer.Write(effectId);
                    }
                    playAnim.SetUserData(null);
                    cmds.Add(playAnim);
                    Game.Sig.PetRoundBattle.emit_PetUseSkill(code, (int)skillId);
                }
                else
                {
                    cmds.Add(act);
                }
            }
            // When commands remain, the running action is stopped and a NoAction is queued ahead
            // of them, all as passive actions. Returns true even when nothing was queued.
            if (cmds.Count > 0)
            {
                // 将连招之前的动作都播放下来。
                actionCmdController.StopAction();
                ActionCmd none = ActionCmd.New();
                none.SetId(ActionCmdId.NoAction);
                actionCmdController.QueuePassiveAction(none);
                for (int i = 0; i < cmds.Count; i++)
                {
                    actionCmdController.QueuePassiveAction(cmds[i]);
                }
            }
            return true;
        }

        private static TransitionTable s_TransTable = new TransitionTable();
        private static PStateTable s_stateTable = new PStateTable();


        /// <summary>
        /// Number of steps a move may stall before it is given up: 60 for remote characters, 30 for
        /// local ones.
        /// </summary>
        int GetMaxMovingBlockFrame()
        {
            if (IsLocal() == false)
                return 60;
            return 30;
        }

        /// <summary>
        /// Remote characters are placed on the ground at the segment end and turned along the
        /// segment; local ones stay where they are.
        /// </summary>
        void FixMovingBlockError(ref Vector2 start, ref Vector2 end)
        {
            if (IsLocal() == false)
            {
                RayCastToGroundXOZ(end);
                SetDirection2d(end - start);
            }
        }

        /// <summary>
        /// 转译 ActionCmd。
        /// </summary>
        /// <param name="action"></param>
        /// <param name="cmd"></param>
        /// <returns></returns>
        public override bool ActionCmd_Translate(ActionCmd action, CtrCmd cmd)
        {
            // Turns a queued action into a control command for the FSM each step and reports
            // whether the action is finished. Move commands keep their progress in controller
            // registers and end when the segment end is passed or the character stalls too long.
            // Other commands copy their payload field by field.
            bool finished = false;
            if (action == null || actionCmdController == null || actionCmdController.imp == null)
                return finished;
            ActionCmdId id = (ActionCmdId)action.m_id;
            switch (id)
            {
                case ActionCmdId.MoveNavTo:
                {
                    // Registers here: 0 is the current segment index, 1 the last seen position, 2
                    // the count of steps without movement.
                    ActionCmdInstance currentCmd = actionCmdController.imp.GetCurrent();
                    List<Vector2> path = action.GetUserData() as List<Vector2>;
                    if (path != null && path.Count > 1)
                    {
                        int curPosInPath = 0;
                        Vector2 currentPosition = new Vector2(transform.position.x, transform.position.z);
                        currentCmd.TryGetRegs(0, out curPosInPath);
                        using (DataWriter writer = cmd.CreateWriter())
                        {
                            Vector2 lastPosition = actionCmdController.imp.GetRegs(1, currentPosition);
                            int maxChangedPositionCount = actionCmdController.imp.GetRegs(2, 0);
                            Vector2 start = path[curPosInPath];
                            Vector2 end = path[curPosInPath + 1];
                            Vector2 realPathDir = end - currentPosition;
                            Vector2 destPathDir = end - start;
                            // A segment counts as reached once the remaining vector no longer
                            // points along it. For example, start (0,0), end (10,0) and position
                            // (10.5,0) give dot 10 × -0.5 = -5, which is below Epsilon_Move.
                            bool arrived = false;

                            // 在目标点附近
                            if (Vector2.Dot(destPathDir, realPathDir) <= Epsilon_Move)
                            {
                                int nextPosInPath = curPosInPath + 1;
                                // 所有点执行完毕
                                if (nextPosInPath >= path.Count - 1)
                                {
                                    // 直接告诉客户端状态stop
                                    cmd.SetId(ActionCmdId.MoveStop);
                                    finished = true;
                                    currentCmd.Continue();
                                    arrived = true;
                                }
                                else
                                {
                                    // Moving to the next segment stores its index and the current
                                    // position and resets the stall count.
                                    actionCmdController.imp.SetRegs(0, nextPosInPath);
                                    actionCmdController.imp.SetRegs(1, currentPosition);
                                    actionCmdController.imp.SetRegs(2, 0);
                                }
                            }
                            if (!arrived)
                            {
                                cmd.SetId(ActionCmdId.MoveTo);
                                writer.Write(ref start);
                                writer.Write(ref end);
                                actionCmdController.imp.SetRegs(1, currentPosition);

                                // The stall count goes up only in the Move state with positive
                                // speed and no position change since the last step; it is reset
                                // only when a new segment starts. At the limit, the position is
                                // corrected and the move stops.
                                if (maxChangedPositionCount < GetMaxMovingBlockFrame())
                                {
                                    EntityFState state = fsm.GetCurrentState();
                                    if (state != null && state.GetId() == (uint)EntityState.Move &&
                                        lastPosition == currentPosition && (state as Move).moveSpeed > 0)
                                    {
                                        actionCmdController.imp.SetRegs(2, maxChangedPositionCount + 1);
                                    }
                                }
                                else
                                {
                                    FixMovingBlockError(ref start, ref end);
                                    finished = true;
                                    cmd.SetId(ActionCmdId.MoveStop);
                                    currentCmd.Continue();
                                }
                            }
                        }
                    }
                    break;
                }
                case ActionCmdId.MoveTo:
                {
                    // Single-segment form: register 0 holds the last position and register 1 the
                    // stall count, with the same reach test and stall limit as MoveNavTo.
                    using (DataReader reader = action.CreateReader())
                    using (DataWriter writer = cmd.CreateWriter())
                    {
                        Vector2 start = reader.Read<Vector2>();
                        Vector2 end = reader.Read<Vector2>();
                        ActionCmdInstance currentCmd = actionCmdController.imp.GetCurrent();
                        Vector2 lastPosition = Vector2.zero;
                        Vector2 currentPosition = MathLib.ToVector2_XOZ(transform.position);
                        currentCmd.TryGetRegs(0, out lastPosition);
                        int maxChangedPositionCount = actionCmdController.imp.GetRegs(1, 0);
                        Vector2 realPathDir = end - start;
                        Vector2 destPathDir = end - currentPosition;
                        if (Vector2.Dot(destPathDir, realPathDir) <= Epsilon_Move)
                        {
                            cmd.SetId(ActionCmdId.MoveStop);
                            currentCmd.Continue();
                            finished = true;
                            break;
                        }
                        cmd.SetId(ActionCmdId.MoveTo);
                        actionCmdController.imp.SetRegs(0, currentPosition);
                        writer.Write(ref start);
                        writer.Write(ref end);

                        if (maxChangedPositionCount < GetMaxMovingBlockFrame())
                        {
                            EntityFState state = fsm.GetCurrentState();
                            if (state != null && state.GetId() == (uint)EntityState.Move &&
                                currentPosition == lastPosition && (state as Move).moveSpeed > 0)
                            {
                                actionCmdController.imp.SetRegs(1, maxChangedPositionCount + 1);
                            }
                        }
                        else
                        {
                            FixMovingBlockError(ref start, ref end);
                            finished = true;
                            cmd.SetId(ActionCmdId.MoveStop);
                            currentCmd.Continue();
                        }
                    }
                    break;
                }
                case ActionCmdId.SimpleMove:
                {
                    using (DataReader reader = action.CreateReader())
                    using (DataWriter writer = cmd.CreateWriter())
                    {
                        Vector2 start = reader.Read<Vector2>();
                        Vector2 end = reader.Read<Vector2>();
                        uint resetflag = reader.Read<uint>();
                        ActionCmdInstance currentCmd = actionCmdController.imp.GetCurrent();
                        Vector2 currentPosition = MathLib.ToVector2_XOZ(transform.position);
                        // Simple moves use Epsilon_MoveToDisSq for the reach test and have no
                        // stall check.
                        if (Vector2.Dot(end - start, end - currentPosition) <= Epsilon_MoveToDisSq)
                        {
                            cmd.SetId(ActionCmdId.MoveStop);
                            currentCmd.Continue();
                            finished = true;
                            break;
                        }
                        cmd.SetId(ActionCmdId.SimpleMove);
                        writer.Write(start);
                        writer.Write(end);
                        writer.Write(resetflag);
                    }
                    break;   
                }
                case ActionCmdId.MoveStop:
                {
                    // MoveStop carries a stop position. A position that differs is snapped to when
                    // this is the last queued action. When another MoveTo or MoveNavTo follows,
                    // the current command continues; otherwise the character is snapped to the
                    // stop position.
                    Vector2 curPos = position2d;
                    using (DataReader reader = action.CreateReader())
                    {
                        curPos = reader.Read<Vector2>();
                    }
                    cmd.SetId(ActionCmdId.MoveStop);
                    Vector2 correctDir = curPos - position2d;
                    if (correctDir.sqrMagnitude != 0 && actionCmdController.imp.IsExecutingTheLastAction())
                    {
                        RayCastToGroundXOZ(curPos);
                    }
                    if (actionCmdController.imp.NextIs(delegate(ActionCmdId nextId) { return nextId == ActionCmdId.MoveTo || nextId == ActionCmdId.MoveNavTo; }))
                    {
                        actionCmdController.imp.GetCurrent().Continue();
                    }
                    else
                    {
                        RayCastToGroundXOZ(curPos);
                    }
                    finished = true;
                    break;
                }
                // Skill commands are copied field by field: slot, skill id, then a count-prefixed
                // list of target codes. Reads and writes must keep the same order.
                case ActionCmdId.UseSkill:
                {
                    using (DataReader reader = action.CreateReader())
                    {
                        uint slot = reader.Read<uint>();
                        uint skillId = reader.Read<uint>();
                        cmd.SetId(ActionCmdId.UseSkill);
                        using (DataWriter writer = cmd.CreateWriter())
                        {
                            writer.Write(slot);
                            writer.Write(skillId);
                            uint count = reader.Read<uint>();
                            writer.Write(count);
                            for (int i = 0; i < count; i++)
                                writer.Write(reader.Read<ulong>());
                        }
                    }
                    break;
                }
                case ActionCmdId.Prepare:
                {
                    using (DataReader reader = action.CreateReader())
                    {
                        uint slot = reader.Read<uint>();
                        uint skillId = reader.Read<uint>();
                        // Prepare carries checkRange between the skill id and the target list.
                        uint checkRange = reader.Read<uint>();
                        cmd.SetId(ActionCmdId.Prepare);
                        using (DataWriter writer = cmd.CreateWriter())
                        {
                            writer.Write(slot);
                            writer.Write(skillId);
                            writer.Write(checkRange);
                            uint count = reader.Read<uint>();
                            writer.Write(count);
                            for (int i = 0; i < count; i++)
                                writer.Write(reader.Read<ulong>());
                        }
                    }
                    break;
                }
                case ActionCmdId.ComboCheck:
                {
                    using (DataReader reader = action.CreateReader())
                    {
                        uint slot = reader.Read<uint>();
                        uint skillId = reader.Read<uint>();
                        // ComboCheck carries maxTries in the same position.
                        uint maxTries = reader.Read<uint>();
                        cmd.SetId(ActionCmdId.ComboCheck);
                        using (DataWriter writer = cmd.CreateWriter())
                        {
                            writer.Write(slot);
                            writer.Write(skillId);
                            writer.Write(maxTries);
                            uint count = reader.Read<uint>();
                            writer.Write(count);
                            for (int i = 0; i < count; i++)
                                writer.Write(reader.Read<ulong>());
                        }
                    }
                    break;
                }
                case ActionCmdId.AnimPlayWithEffect:
                {
                    using (DataReader reader = action.CreateReader())
                    {
                        uint resetflag = reader.Read<uint>();
                        ulong targetCode = reader.Read<ulong>();
                        uint skillId = reader.Read<uint>();
                        string effectId = reader.Read<string>();
                        cmd.SetId(ActionCmdId.AnimPlayWithEffect);
                        using (DataWriter writer = cmd.CreateWriter())
                        {
                            writer.Write(resetflag);
                            writer.Write(targetCode);
                            writer.Write(skillId);
                            writer.Write(effectId);
                        }
                    }
                    break;
                }
                // Direction changes finish at once without producing a command.
                case ActionCmdId.ChangeDirection:
                {
                    finished = true;
                    break;
                }
                case ActionCmdId.PlayAnim:
                {
                    using (DataReader reader = action.CreateReader())
                    {
                        string animId = reader.Read<string>();
                        bool isBuffAnim = reader.Read<bool>();
                        float length = reader.Read<float>();
                        cmd.SetId(ActionCmdId.PlayAnim);
                        using (DataWriter writer = cmd.CreateWriter())
                        {
                            writer.Write(animId);
                            writer.Write(isBuffAnim);
                            writer.Write(length);
                        }
                    }
                    break;
                }
                // Commands without a case fall back to the base translation.
                default:
                {
                    finished = base.ActionCmd_Translate(action, cmd);
                    break;
                }
            }
            return finished;
        }

        /// <summary>
        /// No rest while mounted; otherwise the Rest state is requested and the FSM updated at
        /// once.
        /// </summary>
        public virtual void DoRest()
        {
            if (mounted)
                return;
            CtrCmd cmd = SimplePool<CtrCmd>.sharedInstance.Allocate();
            fsm.TryTransTo((uint)EntityState.Rest, cmd);
            fsm.Update(0);
        }
		
		/// <summary>
		/// True when mounted as driver or as passenger.
		/// </summary>
		public bool mounted
		{
			get {return mountedAsDriver || mountedAsPassenger;}
		}
		/// <summary>
		/// Set by MountOn once its configs are found, cleared by MountDown and Uninitialize.
		/// </summary>
		public bool mountedAsDriver = false;
		
		public bool mountedAsPassenger
		{
			get {return m_mountAsPassenger;}
		}

		/// <summary>
		/// Reads the shared transition table; both ids must be below 34, or the array access
		/// throws.
		/// </summary>
		protected override bool QueryTransAble(uint src, uint dest, ref bool value) {
			value = s_TransTable.m_stateTransTable[src, dest];
			return value;
		}
		/// <summary>
		/// Two PK states conflict when their matrix entry is non-zero: each state with itself, and
		/// states 12 and 13 in both directions.
		/// </summary>
		public bool IsPMutex(uint src, uint dest)
		{
			return s_stateTable.m_matrix[src, dest] != 0;
		}
		public bool IsPTransAble(uint src, uint dest)
		{
			return s_stateTable.m_matrix[src, dest] != 1;
		}

		/// <summary>
		/// Matches the 27 × 27 size of the PK state table.
		/// </summary>
		public int StateCount()
		{
			return 27;
		}

		/// <summary>
		/// Creates role-state objects by id; ids without a case return null.
		/// </summary>
		public virtual PFSM.StateBase CreateSateByID(uint id)
		{
			
			switch ((RoleState)id)
			{
				case RoleState.Invincible:
					return new PFSM.StateInvincible(id);
				case RoleState.PKProtect:
					return new PFSM.StatePKProtect(id);
				case RoleState.Dizzy:
					return new PFSM.StateDizzy(id);
				case RoleState.Freeze:
					return new PFSM.StateFreeze(id);
				case RoleState.Deform:
					return new PFSM.StateDeform(id);
				case RoleState.Silence:
					return new PFSM.StateSilence(id);
				case RoleState.Disarm:
					return new PFSM.StateDisarm(id);
				case RoleState.Blur:
					return new PFSM.StateBlur(id);
				case RoleState.TransformTo:
					return new PFSM.StateTransformTo(id);
				case RoleState.TransformBack:
					return new PFSM.StateTransformBack(id);
				case RoleState.Immunity:
					return new PFSM.StateImmunity(id);
				case RoleState.MonsterWalk:
					return new PFSM.StateMonsterWalk(id);
				case RoleState.MonsterRun:
					return new PFSM.StateMonsterRun(id);
				case RoleState.Repel:
					return new PFSM.StateRepel(id);
				case RoleState.Catch:
					return new PFSM.StateCatch(id);
				case RoleState.RedName:
					return new PFSM.StateRedName(id);
				case RoleState.NoMove:
					return new PFSM.StateNoMove(id);
				case RoleState.SuperArmor:
					return new PFSM.StateSuperArmor(id);
				case RoleState.Meditation:
					return new PFSM.StateMeditation(id);
				case RoleState.BuffGoddessState:
					return new PFSM.StateBuffGoddess(id);
				case RoleState.BuffScale:
					return new StateBuffScale(id);
				case RoleState.SpecialTask:
					return new StateSpecailTask(id);
                case RoleState.UnAttack:
                    return new StateUnAttack(id);
                case RoleState.OppositeDirection:
                    return new StateOppsiteDirection(id);
                case RoleState.Experience:
                    return new StateExperience(id);
                case RoleState.Invisible:
                    return new StateInvisible(id);
				default:
					return null;
			}
		}

		/// <summary>
		/// 状态转移表。
		/// </summary>
		private class TransitionTable
		{
			/// <summary>
			/// Indexed [source, destination] by entity state id, so ids run from 0 to 33.
			/// </summary>
			public bool[,] m_stateTransTable = new bool[34, 34];

			// 每行第一个数为源状态ID（EntityFState::GetId()），其后为允许转移到的目标状态ID。
			private static readonly int[][] s_transitions = new int[][]
			{
				new int[] { 1, 2, 19, 1, 7, 8, 5, 16, 12, 13, 14, 15, 6, 20, 4, 17, 21, 22, 23, 24, 25, 26, 27, 28, 29, 32, 33, 30 },
				new int[] { 2, 1, 2, 19, 7, 8, 13, 14, 15, 20, 3, 6, 4, 21, 22, 23, 33, 30 },
				new int[] { 3, 2, 19, 1, 7, 8, 5, 16, 12, 13, 14, 15, 20, 6, 4, 21, 22, 23, 27 },
				new int[] { 5, 2, 19, 4, 6, 10, 16, 12, 13, 14, 15, 20, 21, 5 },
				new int[] { 6, 4, 21 },
				new int[] { 7, 8, 1, 4, 21, 22 },
				new int[] { 8, 1, 9, 8, 4, 21, 22, 23 },
				new int[] { 9, 4, 21 },
				new int[] { 10, 6, 4, 21 },
				new int[] { 11, 1, 8, 6, 4, 21, 19, 22, 23, 18 },
				new int[] { 12, 1, 8, 6, 4, 22, 23, 21 },
				new int[] { 13, 1, 4, 21 },
				new int[] { 14, 1, 13, 6, 4, 5, 22, 23, 21 },
				new int[] { 15, 1, 13, 6, 4, 22, 23, 21 },
				new int[] { 16, 11, 12, 1, 4, 21 },
				new int[] { 17, 4, 19, 1, 2, 3, 5, 11, 12, 14, 15, 20, 13, 21, 22, 23, 27 },
				new int[] { 18, 1, 16, 19, 2, 4, 21 },
				new int[] { 19, 1, 7, 8, 13, 14, 15, 20, 3, 6, 4, 21 },
				new int[] { 20, 1, 13, 6, 4, 21 },
				new int[] { 21, 4 },
				new int[] { 22, 21, 4 },
				new int[] { 23, 21, 4, 11 },
				new int[] { 24, 1, 26, 24 },
				new int[] { 25, 1, 13, 26, 25 },
				new int[] { 27, 1, 25, 26 },
				new int[] { 28, 2, 19, 1, 7, 8, 5, 16, 12, 13, 14, 15, 6, 20, 4, 17, 21, 22, 23, 24, 25, 26, 27, 29, 32 },
				new int[] { 29, 2, 19, 1, 7, 8, 5, 16, 12, 13, 14, 15, 6, 20, 4, 17, 21, 22, 23, 24, 25, 26, 27, 29, 32 },
				new int[] { 31, 1 },
				new int[] { 32, 1, 4, 21, 26 },
				new int[] { 33, 1 },
			};

			/// <summary>
			/// The first loop opens row _Begin and column Dead for every id. The second loop then
			/// clears rows 1 to 33, so only row 0 keeps values from the first loop. After that,
			/// every pair listed in s_transitions is set to true; for example, the row {6, 4, 21}
			/// lets state 6 move only to 4 or 21.
			/// </summary>
			public TransitionTable()
			{
				// 母状态置true.
				for (uint i = 0; i < 34; i++) {
					m_stateTransTable[(int)EntityState._Begin, i] = true;
					m_stateTransTable[i, (int)EntityState.Dead] = true;
				}
				// 以下置false.
				for (uint i = 1; i < 34; i++) {
					for (uint j = 0; j < 34; j++) {
						m_stateTransTable[i, j] = false;
					}
				}
				for (int r = 0; r < s_transitions.Length; r++) {
					int[] row = s_transitions[r];
					for (int k = 1; k < row.Length; k++) {
						m_stateTransTable[row[0], row[k]] = true;
					}
				}
			}
		}

		/// <summary>
		/// PK状态表。
		/// </summary>
		private class PStateTable
		{
			/// <summary>
			/// Indexed [state, state] over the 27 PK states; 2 marks a conflict and 0 none.
			/// </summary>
			public byte[,] m_matrix = new byte[27, 27];
			
			public PStateTable()
			{
				for (uint i = 0; i < 27; i++) {
					for (uint j = 0; j < 27; j++) {
						// Diagonal entries are 2 and all others 0, before the two extra pairs
						// below are added.
						m_matrix[i, j] = i == j ? (byte)2 : (byte)0;
					}
				}
               
                m_matrix[13, 12] = 2;
                m_matrix[12, 13] = 2;
            }
		}
    }
}
