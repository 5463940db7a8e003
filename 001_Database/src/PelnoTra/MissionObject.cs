using System;
using UnityEngine;
using PelroTo;

namespace PelnoTra
{
	public class MissionObject : PelroTo.Object
	{
		private float m_interval_time = 0.2f;
		private float m_fdis = 2.8f;
		private string m_fvfx = "";
		private const string MissObjEffectPath = "other/vfx_26_21";
		private bool is_dis_collet = false;
		private float m_time = 0f;
		protected int m_id = 0;
        protected int m_targetType;
        protected uint m_effectId = 0;

        enum StateId
        {
            Normal = 1,
            Growing,
            Vanishing,
            Delete
        }

        /// <summary>
        /// Packs an id into the upper bits and an animation into the low 16 bits; for example, id 3
        /// with anim 5 gives 196613. An anim of 0x10000 or more spills into the id bits.
        /// </summary>
        private static int PackIdAnim(int id, int anim)
        {
            return (id << 16) | anim;
        }

        private static int UnpackId(int mask, out int anim)
        {
            anim = mask & 0xFFFF;

            return (mask >> 16);
        }

        private class State : PelroTo.ObjectState
        {
            public State(StateId id)
                : base((uint)id)
            {
            }
        }

        public bool SetAnimStatus(int animId)
        {
            return false;
        }

        private static void PostLoadModelInit(Transform model)
        {
            if (null != model)
            {
                Common.UnityUtils.Reset(model);

				PelroTo.GameAssetsLoader.InitCommonWithLayer(model, PelroTo.LayerUtils.UnselectableObj, (PelroTo.ModelComponent)(PelroTo.ModelComponent.drawers | PelroTo.ModelComponent.Collider));
            }
        }

        protected override PelroTo.EntitySkin LoadSkin(PelroTo.EntityInitInfo baseInfo)
        {
            m_id = (int)baseInfo.m_id;
            Database.Cfgobject cfg = Database.Cfgobject.Get((int)baseInfo.m_id);

			PelroTo.EntitySkin ret = null;
            if (baseInfo is RoleLoader.MissObjInfo)
            {
                ret = PelroTo.EntitySkinManager.Instance.NewEntitySkin<PelroTo.EntitySkin>(entityId, PelroTo.LayerUtils.MissionObjection, false);
                ret.SetChangeCallback(OnSkinChange);
            }

            return ret;
        }


        /// <summary>
        /// With collect mode 1 the body becomes a trigger carrying collect info, and its
        /// CharacterController is turned off so it does not block movement.
        /// </summary>
        protected override void OnSkinChange(int type, object parm)
        {
            base.OnSkinChange(type, parm);
            CopyHintPanel.Add(this);

            Database.Cfgobject cfg = Database.Cfgobject.Get(m_id);
            if ((null != skin) && (null != cfg))
            {
                if (skin.HasSkin(PelroTo.SkinComponentsType.Body))
                {
                    if (cfg.collect_mode == 1)
                    {
                        Transform body = skin.GetSkin(PelroTo.SkinComponentsType.Body);

                        //将角色自己的碰撞器关掉
                        CharacterController playerController = body.gameObject.GetComponent<CharacterController>();
                        if (playerController != null)
                        {
                            playerController.enabled = false;
                        }

                        //添加碰撞信息组件
                        ColliderCollect ec = body.gameObject.GetComponent<ColliderCollect>();
                        if (ec == null)
                        {
                            ec = body.gameObject.AddComponent<ColliderCollect>();
                        }
                        //添加碰撞体
                        BoxCollider bc = body.gameObject.GetComponent<BoxCollider>();
                        if (bc == null)
                        {
                            bc = body.gameObject.AddComponent<BoxCollider>();
                        }
                        if (!bc.isTrigger)
                        {
                            bc.isTrigger = true;
                        }
                        ColliderCollect.CollectInfo info = new ColliderCollect.CollectInfo(this.m_code, (uint)m_id, cfg.collect_sfx);
                        ec.SetInfo(info);
                    }
                }
            }
        }

        /// <summary>
        /// Checks the player's distance every m_interval_time seconds of unscaled time and carries
        /// any leftover time forward.
        /// </summary>
        public override void Update(float elapsedTime)
        {
            if (this.is_dis_collet)
            {
                if (this.m_time> this.m_interval_time)
                {
                    this.CheckCrashCollect();
                    this.m_time -= this.m_interval_time;
                }
                this.m_time += Time.unscaledDeltaTime;
            }
        }

        /// <summary>
        /// The collect request and effect fire on every check while the player stays in range.
        /// </summary>
        private void CheckCrashCollect()
        {
            Scene scene = WorldState.activeScene;
            LocalPlayer player = scene.GetLocalPlayer();
            if (player != null)
            {
                Vector3 p1 = player.transform.position;
                Vector3 p2 = this.transform.position;
                if (Vector3.Distance(p1, p2) < this.m_fdis)
                {
                    this.SendMessage();
                    this.ShowGetVFX(this.m_fvfx);
                }
            }
        }

        private void SendMessage()
        {
            Network.Messages.U2GS_CollectObj msg = new Network.Messages.U2GS_CollectObj();
            msg.m_code = this.code;
            Network.Networker.Instance.SendMessage(msg);
        }

        private void ShowGetVFX(string vfxname)
        {
            if (!string.IsNullOrEmpty(vfxname))
            {
				Singleton<PelroTo.VFXManager>.Instance.PlayAt(vfxname, this.transform.position, PelroTo.LayerUtils.SceneObject, null,
					1, 1, true, true);
            }
        }

		protected override bool InitializeCustom(PelroTo.EntityInitInfo baseInfo)
		{
			m_vfxLODLevel = VFXLODLevel.Default;

			// Assumes a MissObjInfo; any other info type makes info null and throws on the next
			// line.
			RoleLoader.MissObjInfo info = baseInfo as RoleLoader.MissObjInfo;
            m_id = (int)info.m_id;
            base.InitializeCustom(baseInfo);
			SyncInfo(info);
			return true;
		}

        public void SyncInfo(RoleLoader.MissObjInfo initInfo)
        {
            SetDirection(initInfo.GetDirection(), false, false);
            skin.SetSkinPath(PelroTo.SkinComponentsType.Body, initInfo.GetResourcePath());
        }

        public bool IfCanGetItem()
        {
            Database.Cfgobject cfg = Database.Cfgobject.Get(m_id);
            if (cfg != null)
            {
                CollectType type = (CollectType)cfg.type;
                if (type == CollectType.DropItemType)
                {
                    return true;
                }
                else if (type == CollectType.GuildCannonType)
                {
                    return true;
                }
                else if (type == CollectType.CrossServe2Type)
                {
                    return true;
                }
                else if (type == CollectType.CrossServe3Type)
                {
                    return true;
                }
                else if (type == CollectType.GuildResident)
                {
                    return true;
                }
                else if (type == CollectType.GuildResidentCollect)
                {
                    return true;
                }
                else if (type == CollectType.GuildBattle)
                {
                    return true;
                }
                else if (type == CollectType.GuildSnowCollect)
                {
                    return true;
                }
                else if (type == CollectType.GuildGrabFlag)
                {
                    return Database.Cfgactivity.IsOpenActivity(13);
                }
                else if (type == CollectType.GuildGrabBuff)
                {
                    return Database.Cfgactivity.IsOpenActivity(13);
                }
                else if (type == CollectType.CrossServe1Type)
                {
                    RolePropertyComponent rp = PelnoTra.LPersistentData.props;
                    if (rp != null)
                    {
                        // Camp 2 maps to index 0 and every other camp to 1. If that index exists
                        // in the configured list, only the object with that id there can be
                        // collected.
                        int myCamp = rp.GetBaseProp<int>(RolebaseAttribute.Camp) == 2 ? 0 : 1;
                        int[] Camp = Database.Cfgglobalsetup.GetIntArray("battle_war_Object");
                        if (Camp != null && Camp.Length > 0)
                        {
                            if (myCamp<Camp.Length &&  cfg.id != Camp[myCamp])
                            {
                                return false;
                            }
                        }
                    }

                    return true;
                }
            }

            return false;
        }

        //判断任务物体
        public bool IsMissionObject()
        {
            return false;
        }

        //判断副本使用物体
        public bool IsCopyUseObject()
        {
            CopyProcessPanel panel = Common.UIManager.Instance.FindUISceneByType<CopyProcessPanel>(false);
            if (panel != null)
            {
                return panel.IsCopyUseObject(this.m_id);
            }
            return false;
        }

        public void SetUseState(bool canUse)
        {
            if (canUse)
            {
                this.SetCanUse();
            }
            else
            {
                this.SetCanNotUse();
            }
        }

        /// <summary>
        /// Stops any running use effect before a new one starts, so there is only one looping
        /// effect at a time; the layer makes the object raycastable again.
        /// </summary>
        public void SetCanUse()
        {
            if (this.m_effectId != 0)
            {
                this.vfxPlayer.Stop(m_effectId);
            }
            this.m_effectId = this.vfxPlayer.Play(MissObjEffectPath, true, null, null);
            base.transform.gameObject.layer = PelroTo.LayerUtils.MissionObjection;
        }

        /// <summary>
        /// Also moves the object to the ignore-raycast layer, which stops it from being picked.
        /// </summary>
        public void SetCanNotUse()
        {
            this.vfxPlayer.Stop(m_effectId);
            this.m_effectId = 0;
            base.transform.gameObject.layer = PelroTo.LayerUtils.IgnoreRaycast;
        }


        /// <summary>
        /// Falls back to 1 when there is no skin or no body.
        /// </summary>
        public float logicBodyRadius
        {
            get
            {
				if (m_skin != null)
				{
					if (!m_skin.body)
					{
						return 1;
					}

					return m_skin.body.radius;
				}
				return 1;
            }
        }
        protected override void OnDeselect()
        {
            this.vfxPlayer.Stop(PlayerController.selectedVfxId);
        }

        /// <summary>
        /// The effect id is stored in a static field shared with PlayerController, and OnDeselect
        /// stops whatever that field holds.
        /// </summary>
        protected override void OnSelect()
        {
			PlayerController.selectedVfxId = this.vfxPlayer.Play("other/vfx_26_2", true, null, null
                , PelroTo.LayerUtils.SceneObject, 1f, PelnoTra.VFX.DirectionMarkVFX.GetAlliedRingScale(m_skin.root, this.logicBodyRadius));
        }
        protected override bool SetupFSM()
        {
            return true;
        }
        /// <summary>
        /// Refresh and enter-scene messages are consumed here without being passed to the base
        /// handler.
        /// </summary>
        public override bool HandleGameMessage(PelroTo.Message msg)
        {
            PelroTo.MessageId id;
            id = msg.msgId;
            if (id == PelroTo.MessageId.RefleshObject || id == PelroTo.MessageId.EnterScene)
            {
                return true;

            }
            else
            {
                return base.HandleGameMessage(msg);
            }
        }

        public override void Uninitialize()
        {
            base.Uninitialize();
        }

        public int id
        {
            get
            {
                return m_id;
            }
        }
	}
}
