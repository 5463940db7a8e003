/*
 * A scene component that places a dynamic navigation blocker (box, circle or oriented box) in the
 * scene's navigator, switches it on and off, and posts configured messages each time it switches.
 * On initialization it may load a visual through VFXManager without waiting for it, parses the
 * open and close messages, registers the blocker, and then closes it so the blocker starts out
 * active. Open turns the blocker off and Close turns it on; Unity's OnDisable and OnEnable call
 * them, so toggling the object drives the blocker. The visual is shown only while the blocker is
 * enabled. SaveData and LoadData share one field order.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using Common;
using PelroTo;

namespace MapElement
{

[ExecuteInEditMode]
[AddComponentMenu("GameMapEditer/MapObject/DynamicBlocker")]
public class DynamicBlocker : SceneObject, ITriggerBehavior {

	public enum ModelType
	{
		None = 0,
		VFX,
		Model,
	}

	/// <summary>
	/// Enabled means the navigator is blocking, and Disable means Open has turned the blocker off.
	/// Inactive is the value before either call succeeds.
	/// </summary>
	protected enum State
	{
		Inactive,
		Enabled,
		Disable,
	}

	public string m_modelResourcePath = string.Empty;
	public Vector3 m_modelOffset = Vector3.zero;
	public Vector3 m_modelRotation = Vector3.zero;
	public Vector3 m_modelScale = Vector3.one;
	public ModelType m_modeType = ModelType.None;

	public DyBlockType m_type = DyBlockType.AABB;
	public float m_radius = 1.0f;
	public Vector2 m_size = Vector2.one;

	/// <summary>
	/// Attribute index 0 ties these fields to the open side and index 1 to the close side, the same
	/// indices the Get/Set message methods switch on.
	/// </summary>
	[TriggerBehaviorMessageId(0)]
	public string m_openMessageId = string.Empty;
	[TriggerBehaviorMessageFromat(0)]
	public string m_openArgFormat = string.Empty;
	public List<string> m_openArgs;
	public float m_openDelayTime = 0.0f;

	[TriggerBehaviorMessageId(1)]
	public string m_closeMessageId = string.Empty;
	[TriggerBehaviorMessageFromat(1)]
	public string m_closeArgFormat = string.Empty;
	public List<string> m_closeArgs;
	public float m_closeDelayTime = 0.0f;

	/// <summary>
	/// InitParams fills these from the string ids. UnDefine makes DoTriggerOpen or DoTriggerClose
	/// post nothing.
	/// </summary>
	protected MessageId m_openMsgId = MessageId.UnDefine;
	protected MessageId m_closeMsgId = MessageId.UnDefine;
	/// <summary>
	/// Navigator handle, where 0 means not registered yet. BlockerInitCheck fills it and
	/// OnUninitialize hands it back through RemoveBlocker.
	/// </summary>
	protected int m_pathBlockerId = 0;
	protected State m_state = State.Inactive;
	protected VFXBase m_vfx = null;

	protected Message.Params m_openMsgParams = new Message.Params();
	protected Message.Params m_closeMsgParams = new Message.Params();
		
	/// <summary>
	/// Set in OnUninitialize so that a visual arriving late in the load callback is unloaded
	/// instead of attached.
	/// </summary>
	private bool hasDestroy = false;

	private void Start()
	{
	}

	/// <summary>
	/// Index 0 selects the open message and 1 the close message. Any other index gives an empty
	/// string here, and the setters ignore it.
	/// </summary>
	public string GetMessageId(int index)
	{
		switch(index)
		{
		case 0:
			return m_openMessageId;
			
		case 1:
			return m_closeMessageId;
		}

		return string.Empty;
	}

	public void SetMessageId(int index, string id)
	{
		switch(index)
		{
		case 0:
			m_openMessageId = id;
			break;
			
		case 1:
			m_closeMessageId = id;
			break;
		}
	}

	public string GetMessageFormat(int index)
	{
		switch(index)
		{
		case 0:
			return m_openArgFormat;
			
		case 1:
			return m_closeArgFormat;
		}
		
		return string.Empty;
	}
	
	public void SetMessageFormat(int index, string format)
	{
		switch(index)
		{
		case 0:
			m_openArgFormat = format;
			break;
			
		case 1:
			m_closeArgFormat = format;
			break;
		}
	}
	
	/// <summary>
	/// Registers at most once. While the id is still 0, each call tries again. It returns false
	/// when the type is None, there is no scene, or the navigator hands back 0.
	/// </summary>
	private bool BlockerInitCheck()
	{
		if (m_pathBlockerId == 0)
		{
			if(m_type != DyBlockType.None && scene != null)
			{
				// The blocker's 2D center comes from the world position, flattened by
				// ToVector2_XOZ.
				Vector2 center = transform.position.ToVector2_XOZ();
				switch (m_type) 
				{
				case DyBlockType.AABB:
					m_pathBlockerId = scene.navigator.AddAABBBlocker(ref center, ref m_size);
					break;
				case DyBlockType.Circle:
					m_pathBlockerId = scene.navigator.AddCircleBlocker(ref center, m_radius);
					break;
				case DyBlockType.OBB:
					// The box orientation is the transform's local X axis in world space,
					// flattened to 2D and normalized.
					Vector2 forward =  ((Vector3)transform.localToWorldMatrix.GetColumn(0)).ToVector2_XOZ();
					forward.Normalize();
					m_pathBlockerId = scene.navigator.AddOBBBlocker(ref center, ref m_size, ref forward);
					break;
				}
			}
		}
		return m_pathBlockerId != 0;
	}
	
	/// <summary>
	/// Disabling the component opens the passage and enabling it closes it. Either one also posts
	/// the matching message when the navigator accepts the change.
	/// </summary>
	void OnDisable()
	{
		Open();
	}
	
	void OnEnable()
	{
		Close();
	}
	
	/// <summary>
	/// Only the new state matters. The visual is active only while the blocker is Enabled.
	/// </summary>
	void StateChange(State preState, State curState)
	{
		m_state = curState;
		if(m_vfx != null)
		{
			if (m_state == State.Enabled)
			{
				m_vfx.gameObject.SetActive(true);
			}
			else
			{
				m_vfx.gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Makes sure the blocker is registered, then has the navigator reset that id's init status. If
	/// registration failed, 0 is passed.
	/// </summary>
	void ResetBlockerInitStatus()
	{
		if(scene != null && scene.navigator != null)
		{
			if(m_pathBlockerId == 0)
			{
				BlockerInitCheck();
			}
			scene.navigator.ResetBlockerInitStatus(m_pathBlockerId);
		}
	}
	
	/// <summary>
	/// State and message change only when DisableBlocker reports success, and its result is
	/// returned. Without a scene or navigator nothing happens and it returns false.
	/// </summary>
	public bool Open()
	{
		if(scene != null && scene.navigator != null)
		{
			BlockerInitCheck();
			if (scene.navigator.DisableBlocker(m_pathBlockerId))
			{
				StateChange(m_state, State.Disable);
				DoTriggerOpen();
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Mirrors Open. The state becomes Enabled and the close message is posted only when
	/// EnableBlocker succeeds.
	/// </summary>
	public bool Close()
	{
		if(scene != null && scene.navigator != null)
		{
			BlockerInitCheck();
			if (scene.navigator.EnableBlocker(m_pathBlockerId))
			{
				StateChange(m_state, State.Enabled);
				DoTriggerClose();
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Arguments are joined with commas before parsing, so ["3","5"] becomes "3,5". A parse
	/// exception is logged and leaves the id UnDefine, which suppresses that message. An empty
	/// message id keeps the current parsed id.
	/// </summary>
	void InitParams()
	{
		// 触发时发送的消息
		if (string.IsNullOrEmpty(m_openMessageId) == false)
		{
			try
			{
				string args = string.Empty;
				if (m_openArgs != null && m_openArgs.Count > 0)
				{
					StringBuilder sb = StringUtils.newStringBuilder;
					sb.Append(m_openArgs[0]);
					for (int i = 1; i < m_openArgs.Count; i++)
					{
						sb.Append(',');
						sb.Append(m_openArgs[i]);
					}
					args = sb.ToString();
				}
				m_openMsgId = Message.Parse(ref m_openMsgParams, m_openMessageId, args);
			}
			catch (System.Exception e) 
			{
				Debug.LogException(e);
				m_openMsgId = MessageId.UnDefine;
			}
		}
		
		if (string.IsNullOrEmpty(m_closeMessageId) == false)
		{
			try
			{
				string args = string.Empty;
				if (m_closeArgs != null && m_closeArgs.Count > 0)
				{
					StringBuilder sb = StringUtils.newStringBuilder;
					sb.Append(m_closeArgs[0]);
					for (int i = 1; i < m_closeArgs.Count; i++)
					{
						sb.Append(',');
						sb.Append(m_closeArgs[i]);
					}
					args = sb.ToString();
				}
				m_closeMsgId = Message.Parse(ref m_closeMsgParams, m_closeMessageId, args);
			}
			catch (System.Exception e) 
			{
				Debug.LogException(e);
				m_closeMsgId = MessageId.UnDefine;
			}
		}
	}
	
	/// <summary>
	/// The message is posted after the configured delay with toId 0. The sender id is this object's
	/// id when positive, otherwise 0.
	/// </summary>
	private void DoTriggerOpen()
	{
		if (m_openMsgId != MessageId.UnDefine)
		{
			Messenger msger = m_scene.msger;
			if (msger != null)
			{
				Message msg = msger.PostMessage(m_openMsgId, m_openDelayTime);
				if (msg != null)
				{
					msg.toId = 0;
					msg.fromId = m_id > 0 ? (uint)m_id : 0;
					Message.SendParams(msg, m_openMsgParams);
				}
			}
		}
	}
	
	/// <summary>
	/// Same flow as DoTriggerOpen, but with the close id, delay and params.
	/// </summary>
	private void DoTriggerClose()
	{
		if (m_closeMsgId != MessageId.UnDefine)
		{
			Messenger msger = m_scene.msger;
			if (msger != null)
			{
				Message msg = msger.PostMessage(m_closeMsgId, m_closeDelayTime);
				if (msg != null)
				{
					msg.toId = 0;
					msg.fromId = m_id > 0 ? (uint)m_id : 0;
					Message.SendParams(msg, m_closeMsgParams);
				}
			}
		}
	}
	
	/// <summary>
	/// hasDestroy is set first so a visual that is still loading is unloaded when it arrives. The
	/// blocker is removed through a ref to its handle, and any loaded visual is then unloaded
	/// through VFXManager.
	/// </summary>
	protected override void OnUninitialize()
	{
		hasDestroy = true;
		// 去除导航阻挡
		if(m_pathBlockerId != 0)
		{
			if(scene != null && scene.navigator != null)
			{
				scene.navigator.RemoveBlocker(ref m_pathBlockerId);
			}
		}
		// 销毁相关特效资源
		switch (m_modeType) 
		{
		case ModelType.VFX:
		case ModelType.Model:
			if(m_vfx != null)
			{
				if (VFXManager.Instance != null)
				{
					VFXManager.Instance.Unload(m_vfx.id);
				}
				m_vfx = null;
			}
			break;
		}
		
		if (m_vfx != null)
		{
			if (VFXManager.Instance != null)
			{
				VFXManager.Instance.Unload(m_vfx.id);
			}
			m_vfx = null;
		}
	}
	
	/// <summary>
	/// Instantiates a copy of a Resources prefab. It returns null for an empty path or when the
	/// asset is not a GameObject.
	/// </summary>
	private static GameObject LoadModelPrefab(string path)
	{
		if (string.IsNullOrEmpty(path))
			return null;
		GameObject asset = Resources.Load(path) as GameObject;
		if (asset != null)
		{
			return UnityEngine.Object.Instantiate(asset) as GameObject;
		}
		return null;
	}
	
	/// <summary>
	/// Offset, Euler rotation and scale are applied as local values, relative to the parent the
	/// load callback assigns.
	/// </summary>
	public void UpdateModelTransform()
	{
		// 更新模型参数
		if (m_vfx != null)
		{
			Transform trans = m_vfx.transform;
			trans.localPosition = m_modelOffset;
			trans.localRotation = Quaternion.Euler(m_modelRotation);
			trans.localScale = m_modelScale;
		}
	}
	
	/// <summary>
	/// Order matters here. Messages must be parsed before Close, because Close posts the close
	/// message using the parsed id and params.
	/// </summary>
	protected override void OnInitilaize() 
	{
		if(string.IsNullOrEmpty(m_modelResourcePath) == false)
		{
			switch(m_modeType)
			{
			case ModelType.VFX:
			case ModelType.Model:
				// The callback can run after destruction, so it checks hasDestroy. The visual's
				// active flag copies the current state, because Close may already have run by the
				// time it arrives.
				VFXManager.Instance.LoadVFX<VFXffect>(m_modelResourcePath, false, (retVfx, arrObj)=>{
					if (retVfx == null)
					{
						return;
					}
					
					if (hasDestroy == true)
					{
						VFXManager.Instance.Unload(retVfx.id);
						return;
					}
					
					m_vfx = retVfx;
					
					retVfx.transform.parent = arrObj[0] as Transform;
					retVfx.gameObject.SetActive(m_state == State.Enabled);
					UpdateModelTransform();
				}, transform);
				break;
			}
		}

		InitParams();

		ResetBlockerInitStatus();
		Close();
	}

	/// <summary>
	/// Enums are written as Int16. LoadData reads back in exactly this order, so any change must be
	/// made in both methods.
	/// </summary>
	public override void SaveData(BinaryWriter w)
	{
		base.SaveData(w);
		Network.Messages.MessageSerializer.Write_Int16(w, (short)m_modeType);
		Network.Messages.MessageSerializer.Write_String(w, m_modelResourcePath);
		Network.Messages.MessageSerializer.Write_Vector3(w, m_modelOffset);
		Network.Messages.MessageSerializer.Write_Vector3(w, m_modelRotation);
		Network.Messages.MessageSerializer.Write_Vector3(w, m_modelScale);
		Network.Messages.MessageSerializer.Write_Int16(w, (short)m_type);
		Network.Messages.MessageSerializer.Write_Single(w, m_radius);
		Network.Messages.MessageSerializer.Write_Vector2(w, m_size);
		Network.Messages.MessageSerializer.Write_String(w, m_openMessageId);
		Network.Messages.MessageSerializer.Write_String(w, m_openArgFormat);
		Network.Messages.MessageSerializer.WriteList_String(w, m_openArgs);
		Network.Messages.MessageSerializer.Write_Single(w, m_openDelayTime);
		Network.Messages.MessageSerializer.Write_String(w, m_closeMessageId);
		Network.Messages.MessageSerializer.Write_String(w, m_closeArgFormat);
		Network.Messages.MessageSerializer.WriteList_String(w, m_closeArgs);
		Network.Messages.MessageSerializer.Write_Single(w, m_closeDelayTime);
	}
	
	/// <summary>
	/// Reads in the same order SaveData writes, after the base data.
	/// </summary>
	public override void LoadData(BinaryReader r)
	{
		base.LoadData(r);
		m_modeType = (ModelType)Network.Messages.MessageSerializer.Read_Int16(r);
		m_modelResourcePath = Network.Messages.MessageSerializer.Read_String(r);
		m_modelOffset = Network.Messages.MessageSerializer.Read_Vector3(r);
		m_modelRotation = Network.Messages.MessageSerializer.Read_Vector3(r);
		m_modelScale = Network.Messages.MessageSerializer.Read_Vector3(r);
		m_type = (DyBlockType)Network.Messages.MessageSerializer.Read_Int16(r);
		m_radius = Network.Messages.MessageSerializer.Read_Single(r);
		m_size = Network.Messages.MessageSerializer.Read_Vector2(r);
		
		m_openMessageId = Network.Messages.MessageSerializer.Read_String(r);
		m_openArgFormat = Network.Messages.MessageSerializer.Read_String(r);
		m_openArgs = Network.Messages.MessageSerializer.ReadList_String(r);
		m_openDelayTime = Network.Messages.MessageSerializer.Read_Single(r);
		m_closeMessageId = Network.Messages.MessageSerializer.Read_String(r);
		m_closeArgFormat = Network.Messages.MessageSerializer.Read_String(r);
		m_closeArgs = Network.Messages.MessageSerializer.ReadList_String(r);
		m_closeDelayTime = Network.Messages.MessageSerializer.Read_Single(r);
	}
}

}
