/*
 * Turns a box or sphere trigger collider into scene actions for the local player. Start finds or
 * adds the collider, joins the in and out argument lists and parses them with their message id
 * strings, and in play mode loads a visual effect at the object. Entering posts the in message
 * through the scene messenger, or for the snow type shows a submit button; leaving posts the out
 * message or hides the button. Update rebuilds the collider wrapper when the chosen shape changes
 * and moves the effect onto the object. Serialize/Deserialize carry the collider shape, while
 * SaveData/LoadData use a separate layout without it.
 */
using UnityEngine;
using System;
using System.Text;
using MapElement;
using System.IO;
using System.Collections.Generic;
using Network.Messages;
using SimpleAI;
using PelroTo;

namespace MapElement
{
	/// <summary>
	/// 触发器
	/// </summary>
	[ExecuteInEditMode]
	[AddComponentMenu("GameMapEditer/MapObject/Trigger")]
	public class Trigger : SceneObject
	{
		/// <summary>
		/// Wraps the trigger collider in use, or is null when there is none; Update rebuilds it
		/// whenever its type differs from m_volumeType.
		/// </summary>
		private TriggerVolume m_triggerVolume;
        public List<string> m_inArgs;
        public float m_inDelayTime;
		public List<string> m_outArgs;
		public float m_outDelayTime;
		/// <summary>
		/// Zero or negative means no limit; otherwise enter and exit stop reacting once
		/// m_currentTriggerCount reaches this value.
		/// </summary>
		public int m_totalTriggerCount;
		/// <summary>
		/// Raised only in DoTriggerOut, so the limit counts exits rather than enters.
		/// </summary>
		protected int m_currentTriggerCount;
		/// <summary>
		/// Set by InitParams from m_inMessageId; DoTriggerIn posts nothing while it is UnDefine.
		/// </summary>
		protected MessageId m_inMsgId;
		protected MessageId m_outMsgId;
        /// <summary>
        /// Loaded asynchronously in Start and released in OnUninitialize.
        /// </summary>
        private VFXffect transEffect = null;
        /// <summary>
        /// Once true, Update stops moving the effect.
        /// </summary>
        private bool hasInitTransEffectPos = false;
		/// <summary>
		/// None is turned into Box by InitCollider, and any other value becomes Sphere.
		/// </summary>
		public TriggerVolume.VolumeType m_volumeType = TriggerVolume.VolumeType.Box;

		[TriggerMessageId(true)]
		public string m_inMessageId = string.Empty;
		[TriggerMessageFormat(true)]
		public string m_inArgFormat = string.Empty;

		[TriggerMessageId(false)]
		public string m_outMessageId = string.Empty;
		[TriggerMessageFormat(false)]
		public string m_outArgFormat = string.Empty;

		/// <summary>
		/// Filled by Message.Parse in InitParams and attached to every message DoTriggerIn posts.
		/// </summary>
		protected Message.Params m_inMsgParams = new Message.Params();
		protected Message.Params m_outMsgParams = new Message.Params();

		protected int m_lastTriggerInFrame = -1;    //触发者最后一次进入时的游戏帧号
		protected int m_lastTriggerOutFrame = -1;    //触发者最后一次离开时的游戏帧号

        public enum TriggerType
        {
            DoTriggerIn,
            GuildSnow,
        }

        /// <summary>
        /// Chooses both the effect Start loads and what enter and exit do.
        /// </summary>
        public TriggerType triggerType = TriggerType.DoTriggerIn;
        /// <summary>
        /// Key into the guild manager's snow effect dictionary, and the id passed when the submit
        /// button is shown.
        /// </summary>
        public int SnowID = 0;

		/// <summary>
		/// Serialize also calls this, so it can run in the editor and more than once; the effect
		/// load is guarded by play mode and by no effect being held yet.
		/// </summary>
		void Start()
        {
            gameObject.layer = LayerUtils.Trigger;

			// The collider must exist before the volume is serialized or drawn, so it is built
			// first.
			InitCollider();
			InitParams();
			if (Application.isPlaying && null == transEffect) {
                string effectPath = "";
                if (triggerType == TriggerType.DoTriggerIn) {
                    effectPath = "VFX/scene/vfx_20_3";
                }
                else if (triggerType == TriggerType.GuildSnow) {
                    effectPath = "VFX/other/vfx_26_35";
                }
                if (!string.IsNullOrEmpty (effectPath)) {
					// The object's local position is passed as the extra argument and comes back
					// as arrObj[0] in the callback.
					VFXManager.Instance.LoadVFX<VFXffect>(effectPath, false, delegate(VFXffect vfx_halo, object[] arrObj) {
						if (vfx_halo == null) {
							return;
						}

						//如果物件已销毁
						if (arrObj == null) {
							VFXManager.Instance.Unload(vfx_halo);
							return;
						}

						transEffect = vfx_halo;
						// This local position holds only until Update copies the object's world
						// position onto the effect.
						transEffect.transform.localPosition = (Vector3)arrObj[0];
						

						if(transEffect == null) {
                            transEffect.transform.localScale = Vector3.one;
							transEffect.transform.localPosition = Vector3.zero;
						}
                        // The effect's transform is stored under SnowID, replacing any earlier
                        // entry for the same id.
                        if (triggerType == TriggerType.GuildSnow && null != transEffect) {
                            if (Guild.GuildManager.Instance.snowVfxDic.ContainsKey(SnowID)) {
                                Guild.GuildManager.Instance.snowVfxDic[SnowID] = transEffect.transform;
                            }
                            else {
                                Guild.GuildManager.Instance.snowVfxDic.Add(SnowID, transEffect.transform);
                            }
                        }
					}, gameObject.transform.localPosition);
                }
            }
		}

		/// <summary>
		/// Unloads the effect and clears the field so a later Start can load a fresh one.
		/// </summary>
		protected override void OnUninitialize ()
		{
			if(null != transEffect){
				VFXManager.Instance.Unload(transEffect);
				transEffect = null;
			}
		}

		/// <summary>
		/// 初始化碰撞信息
		/// </summary>
		void InitCollider()
		{
			// Reuses the first collider of the chosen shape that has isTrigger set and adds one
			// only when none exists; colliders without isTrigger are left alone. Example: a Sphere
			// setting on an object holding only a solid SphereCollider gets a second, trigger
			// SphereCollider.
			if(m_volumeType == TriggerVolume.VolumeType.None)
			{
				m_volumeType = TriggerVolume.VolumeType.Box;
			}
			if(m_volumeType != TriggerVolume.VolumeType.Box)
			{
				m_volumeType = TriggerVolume.VolumeType.Sphere;
				SphereCollider col = Array.Find(GetComponents<SphereCollider>(), c=>c.isTrigger);
				if(col == null)
				{
					col = gameObject.AddComponent<SphereCollider>();
					col.isTrigger = true;
				}
				m_triggerVolume = new TriggerSphere(col);
			}
			else
			{
				m_volumeType = TriggerVolume.VolumeType.Box;
				BoxCollider col = Array.Find(GetComponents<BoxCollider>(), c=>c.isTrigger);
				if(col == null)
				{
					col = gameObject.AddComponent<BoxCollider>();
					col.isTrigger = true;
				}
				m_triggerVolume = new TriggerBox(col);
			}
		}

		/// <summary>
		/// Each side joins its argument list with commas, e.g. ["3", "abc"] gives "3,abc", and
		/// parses it with its id string. A parse exception is logged and the id set to UnDefine; an
		/// empty id string leaves the id as it was.
		/// </summary>
		void InitParams()
		{
			if(!string.IsNullOrEmpty(m_inMessageId))
			{
				try
				{
					string argStr = string.Empty;
					if(m_inArgs != null && m_inArgs.Count > 0)
					{
						StringBuilder sb = Common.StringUtils.newStringBuilder;
						sb.Append(m_inArgs[0]);
						for (int i=1; i<m_inArgs.Count; i++)
						{
							sb.Append(',');
							sb.Append(m_inArgs[i]);
						}
						argStr = sb.ToString();
					}
					m_inMsgId = Message.Parse(ref m_inMsgParams, m_inMessageId, argStr);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					m_inMsgId = MessageId.UnDefine;
				}
			}
			if(!string.IsNullOrEmpty(m_outMessageId))
			{
				try
				{
					string argStr = string.Empty;
					if(m_outArgs != null && m_outArgs.Count > 0)
					{
						StringBuilder sb = Common.StringUtils.newStringBuilder;
						sb.Append(m_outArgs[0]);
						for (int i=1; i<m_outArgs.Count; i++)
						{
							sb.Append(',');
							sb.Append(m_outArgs[i]);
						}
						argStr = sb.ToString();
					}
					m_outMsgId = Message.Parse(ref m_outMsgParams, m_outMessageId, argStr);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					m_outMsgId = MessageId.UnDefine;
				}
			}
		}

		void OnEnable()
		{
			// Only in the editor does the object get an ObjectSerializer, added if it is missing.
			if(!Application.isPlaying)
			{
				if(gameObject.GetComponent<ObjectSerializer>() == null)
					gameObject.AddComponent<ObjectSerializer>();
			}
		}

		void DeleteTriggerCollider()
		{
			// Destroys the wrapped collider immediately, which also works in edit mode, then
			// clears the wrapper.
			if (null != m_triggerVolume) {
				DestroyImmediate(m_triggerVolume.GetCollider());
				m_triggerVolume = null;
			}
		}

		void Update()
		{
			// Runs in edit mode too, so changing m_volumeType in the inspector swaps the collider
			// on the next frame.
			if(m_triggerVolume == null || m_triggerVolume.m_volumeType != m_volumeType)
			{
				TriggerVolume.VolumeType curType = m_volumeType;
				switch(curType)
				{
				case TriggerVolume.VolumeType.Box:
				{
					BoxCollider col = Array.Find(GetComponents<BoxCollider>(), c=>c.isTrigger);
					if(col == null)
					{
						col = gameObject.AddComponent<BoxCollider>();
						col.isTrigger = true;
					}
					// The new collider is found or added before the old one is destroyed; since
					// the types differ, the old collider is of the other shape and the new one
					// survives.
					DeleteTriggerCollider();
					m_triggerVolume = new TriggerBox(col);
				}
					break;
				
				case TriggerVolume.VolumeType.Sphere:
				{
					SphereCollider col = Array.Find(GetComponents<SphereCollider>(), c=>c.isTrigger);
					if(col == null)
					{
						col = gameObject.AddComponent<SphereCollider>();
						col.isTrigger = true;
					}
					DeleteTriggerCollider();
					m_triggerVolume = new TriggerSphere(col);
				}
					break;
				default:
					// For None or any other value the collider is removed and the wrapper stays
					// null, so this branch is entered again every frame.
					DeleteTriggerCollider();
					break;
				}
			}

			// If no effect is held at the first check, the flag is set anyway, and an effect
			// loaded later keeps the position set in its load callback.
			if (false == hasInitTransEffectPos) {
                if (null == transEffect) {
                    hasInitTransEffectPos = true;
                }
                else
                {
                    transEffect.transform.position = transform.position;

                    // A zero world position is taken as not placed yet and is retried next frame.
                    if (transEffect.transform.position != Vector3.zero) {
                        hasInitTransEffectPos = true;
                    }
                }
			}
		}

		void OnDrawGizmos()
		{
			if (!m_debugDraw)
				return;

			if(m_triggerVolume != null)
				m_triggerVolume.DrawGizmos(transform);
		}

		void OnTriggerEnter(Collider collider)
		{
			// The frame stamp is set only when the local player enters, so the first player enter
			// in a frame blocks later enters in that frame.
			if (m_lastTriggerInFrame == Time.frameCount) return;
			// Example: with m_totalTriggerCount 2, after two exits m_currentTriggerCount is 2 and
			// further enters do nothing.
			if (m_totalTriggerCount <= 0 || m_currentTriggerCount < m_totalTriggerCount)
			{
				// Only the local player's body counts. Other colliders do nothing.
				if (null != m_scene && null != m_scene.GetLocalPlayer() && m_scene.entities.localPlayer.body == collider)
				{
					m_lastTriggerInFrame = Time.frameCount;
                    switch (triggerType)
                    {
                        case TriggerType.DoTriggerIn:
                        {
                            DoTriggerIn();
                        }
                        break;
                        case TriggerType.GuildSnow:
                        {
							// The snow case needs an active scene, a map config for its map id,
							// and that map counting as a guild snowman map; otherwise it returns
							// with the frame stamp already set.
							PelnoTra.Scene wd = WorldState.activeScene;
							if(null == wd)
							{
								return;
							}

                            Database.Cfgmapsetting cfgMap = Database.Cfgmapsetting.Get(wd.mapId);
                            if (cfgMap == null)
                            {
                                return;
                            }

							if(!Daily.DailyManager.Instance.IsGuildSnowmanMap(cfgMap))
							{
								return;
							}

                            Guild.GuildManager.Instance.ShowSnowManSubmitBtn(true, SnowID);
                        }
                        break;
                    }
                }
			}
		}

		void OnTriggerExit(Collider collider)
		{
			// Any collider leaving gets through here, and the stamp allows one exit handling per
			// frame.
			if (m_lastTriggerOutFrame == Time.frameCount) return;
			m_lastTriggerOutFrame = Time.frameCount;
            if (m_totalTriggerCount <= 0 || m_currentTriggerCount < m_totalTriggerCount)
			{
                switch (triggerType)
                {
                    case TriggerType.DoTriggerIn:
                    {
                        DoTriggerOut();
                    }
                    break;
                    case TriggerType.GuildSnow:
                    {
						PelnoTra.Scene wd = WorldState.activeScene;
						if(null == wd)
						{
							return;
						}

						Database.Cfgmapsetting cfgMap = Database.Cfgmapsetting.Get(wd.mapId);
                        if (cfgMap == null)
						{
                            return;
                        }

						if(!Daily.DailyManager.Instance.IsGuildSnowmanMap(cfgMap))
						{
							return;
						}

						// Hides the submit button without passing SnowID.
						Guild.GuildManager.Instance.ShowSnowManSubmitBtn(false);
                    }
                    break;
                }
            }
        }
		
		public virtual void DoTriggerIn()
		{
			// Posts the in message after m_inDelayTime, addressed to id 0 and sent from this
			// object.
			if(m_inMsgId != MessageId.UnDefine)
			{
				MessageId msgId = m_inMsgId;
				Messenger messenger = m_scene.msger;
				if(msgId != MessageId.UnDefine)
				{
					if(messenger != null)
					{
						Message msg = messenger.PostMessage(msgId, m_inDelayTime);
						if(msg != null)
						{
							msg.toId = 0;
							// Negative ids become 0, e.g. m_id -5 gives fromId 0 and m_id 12 gives
							// 12.
							msg.fromId = (uint)(m_id > 0 ? m_id : 0);
							Message.SendParams(msg, m_inMsgParams);
						}
					}
				}
			}
		}

		public virtual void DoTriggerOut()
		{
			// The count rises before the message check, so an exit counts toward the limit even
			// with no out message.
			m_currentTriggerCount++;

			if(m_outMsgId != MessageId.UnDefine)
			{
				MessageId msgId = m_outMsgId;
				Messenger messenger = m_scene.msger;
				
				if(msgId != MessageId.UnDefine)
				{
					if(messenger != null)
					{
						Message msg = messenger.PostMessage(msgId, m_outDelayTime);
						if(msg != null)
						{
							msg.toId = 0;
							msg.fromId = (uint)(m_id > 0 ? m_id : 0);
							Message.SendParams(msg, m_outMsgParams);
						}
					}
				}
			}
		}

		bool CheckCollider()
		{
			// True only when the wrapper exists, its type matches m_volumeType and its collider
			// has the matching shape; None or any other value gives false.
			switch(m_volumeType)
			{
			case TriggerVolume.VolumeType.Box:
				if(m_triggerVolume == null || m_triggerVolume.volumeType != m_volumeType)
					return false;
				return (m_triggerVolume.GetCollider() as BoxCollider) != null;
			case TriggerVolume.VolumeType.Sphere:
				if(m_triggerVolume == null || m_triggerVolume.volumeType != m_volumeType)
					return false;
				return (m_triggerVolume.GetCollider() as SphereCollider) != null;
			}
			return false;
		}
		//广播同步接口
		public override void Serialize(BinaryWriter w)
		{
			// Start rebuilds the collider and params from the current fields before writing. The
			// field order below must match Deserialize exactly.
			Start();
			base.Serialize(w);

			if(!CheckCollider())
			{
				// A failed check writes None, and then no shape data follows.
				m_volumeType = TriggerVolume.VolumeType.None;
			}
			MessageSerializer.Write_Int32(w, (int)m_volumeType);
			// Each id and format string takes a fixed 32-size field.
			MessageSerializer.Write_StringFixSize(w, m_inMessageId, 32);
			MessageSerializer.Write_StringFixSize(w, m_inArgFormat, 32);
			MessageSerializer.Write_StringFixSize(w, m_outMessageId, 32);
			MessageSerializer.Write_StringFixSize(w, m_outArgFormat, 32);
			MessageSerializer.Write_Single(w, m_inDelayTime);
			MessageSerializer.Write_Single(w, m_outDelayTime);
			MessageSerializer.Write_Int32(w, m_totalTriggerCount);
			MessageSerializer.WriteList_String(w, m_inArgs);
			MessageSerializer.WriteList_String(w, m_outArgs);

			switch(m_volumeType)
			{
			// Box writes its center and size; Sphere writes its center and radius.
			case TriggerVolume.VolumeType.Box:
			{
				if(m_triggerVolume != null)
				{
					BoxCollider col = m_triggerVolume.GetCollider() as BoxCollider;
					MessageSerializer.Write_Vector3(w, col.center);
					MessageSerializer.Write_Vector3(w, col.size);
				}
			}
				break;
			case TriggerVolume.VolumeType.Sphere:
				if(m_triggerVolume != null)
				{
					SphereCollider col = m_triggerVolume.GetCollider() as SphereCollider;
					MessageSerializer.Write_Vector3(w, col.center);
					MessageSerializer.Write_Single(w, col.radius);
				}
				break;
			}
		}

		public override void Deserialize(BinaryReader r)
		{
			base.Deserialize(r);

			// Reads in Serialize's order. For Box or Sphere it always adds a new trigger collider,
			// without looking for an existing one, then reads its shape into it.
			m_volumeType = (TriggerVolume.VolumeType)MessageSerializer.Read_Int32(r);
			m_inMessageId = MessageSerializer.Read_StringFixSize(r, 32);
			m_inArgFormat = MessageSerializer.Read_StringFixSize(r, 32);
			m_outMessageId = MessageSerializer.Read_StringFixSize(r, 32);
			m_outArgFormat = MessageSerializer.Read_StringFixSize(r, 32);
			m_inDelayTime = MessageSerializer.Read_Single(r);
			m_outDelayTime = MessageSerializer.Read_Single(r);
			m_totalTriggerCount = MessageSerializer.Read_Int32(r);
			m_inArgs = MessageSerializer.ReadList_String(r);
			m_outArgs = MessageSerializer.ReadList_String(r);
			switch(m_volumeType)
			{
			case TriggerVolume.VolumeType.Box:
			{
				BoxCollider box = gameObject.AddComponent<BoxCollider>();
				box.isTrigger = true;
				m_triggerVolume = new TriggerBox(box);
				box.center = MessageSerializer.Read_Vector3(r);
				box.size = MessageSerializer.Read_Vector3(r);
			}
				break;
			case TriggerVolume.VolumeType.Sphere:
			{
				SphereCollider sphere = gameObject.AddComponent<SphereCollider>();
				sphere.isTrigger = true;
				m_triggerVolume = new TriggerSphere(sphere);
				sphere.center = MessageSerializer.Read_Vector3(r);
				sphere.radius = MessageSerializer.Read_Single(r);
			}
				break;
			}
		}
		//保存接口
		public override void SaveData(BinaryWriter w)
		{
			// The type is stored as Int16, strings at variable length, and each side's id, format,
			// args and delay together; LoadData must read in this order. Collider shape is not
			// saved, so InitCollider supplies a collider at Start.
			base.SaveData(w);
			MessageSerializer.Write_Int16(w, (short)m_volumeType);
			MessageSerializer.Write_String(w, m_inMessageId);
			MessageSerializer.Write_String(w, m_inArgFormat);
			MessageSerializer.WriteList_String(w, m_inArgs);
            MessageSerializer.Write_Single(w, m_inDelayTime);

            MessageSerializer.Write_String(w, m_outMessageId);
			MessageSerializer.Write_String(w, m_outArgFormat);
			MessageSerializer.WriteList_String(w, m_outArgs);
			MessageSerializer.Write_Single(w, m_outDelayTime);
			
            MessageSerializer.Write_Int32(w, m_totalTriggerCount);
		}

		public override void LoadData(BinaryReader r)
		{
			base.LoadData(r);
			m_volumeType = (TriggerVolume.VolumeType)MessageSerializer.Read_Int16(r);
			m_inMessageId = MessageSerializer.Read_String(r);
			m_inArgFormat = MessageSerializer.Read_String(r);
			m_inArgs = MessageSerializer.ReadList_String(r);
			m_inDelayTime = MessageSerializer.Read_Single(r);

			m_outMessageId = MessageSerializer.Read_String(r);
			m_outArgFormat = MessageSerializer.Read_String(r);
			m_outArgs = MessageSerializer.ReadList_String(r);
			m_outDelayTime = MessageSerializer.Read_Single(r);

			m_totalTriggerCount = MessageSerializer.Read_Int32(r);
		}
	}
}
