/*
 * Defines a top-level NpcButtonInfo (a button label with its click callback) and NpcDiaModel, a
 * data holder for one dialogue line. NpcDiaModel carries NPC id, code, name, text, position, head
 * image, the speaker's side and two 3D skin references. SetDiaModel fills the id, name, text and
 * side from a Cfgshow2 config row.
 */
using UnityEngine;
using System.Collections.Generic;
using PelroTo;
using Common;

/// <summary>
/// Pairs a label with the callback to attach to a button's onClick.
/// </summary>
public class NpcButtonInfo
{
    //按钮名字
    public string m_buttonName;
    //按钮消息
    public UIEventListener.VoidDelegate m_buttonCallback;

    public NpcButtonInfo(string btnName, UIEventListener.VoidDelegate callback)
    {
        m_buttonName = btnName;
        m_buttonCallback = callback;
    }
}

/// <summary>
/// NPC 对话界面的Model
/// </summary>
public class NpcDiaModel
{

	/// <summary>
	/// Prefix that the HeadImage setter adds to the value it is given.
	/// </summary>
	const string headPathPre = "Textures/Image_npc/NpcShow_";
	
	/// <summary>
	/// NPC名字
	/// </summary>
	private string m_name;
	/// <summary>
	/// 对话内容
	/// </summary>
	private string m_content;
	/// <summary>
	/// 头像图片路径
	/// </summary>
	private string m_headImage;
	/// <summary>
	/// NPC ID
	/// </summary>
	private uint m_npcId;
	/// <summary>
	/// NPC Code
	/// </summary>
	private ulong m_npcCode;
	/// <summary>
	/// NPC位置
	/// </summary>
	private Vector3 m_npcPosition;
	/// <summary>
	/// NPC对话
	/// </summary>
	private string m_npcTalk;
	/// <summary>
	/// NPC按钮的详细信息
	/// </summary>
	public List<NpcButtonInfo> m_npcBtnInfo = new List<NpcButtonInfo>();


	//3D模型
	public EntitySkin m_NpcSkinUI = null;
	/// <summary>
	/// These are only held for callers; nothing in this class creates or releases them.
	/// </summary>
	public PlayerSkinUI m_PlayerSkinUI= null;


	#region NPC_Model_Getter_Setter
	public string NpcTalk
	{
		get { return m_npcTalk; }
		set { m_npcTalk = value; }
	}
	public uint NpcId
	{
		get { return m_npcId; }
		set { m_npcId = value; }
	}
	public ulong NpcCode
	{
		get { return m_npcCode; }
		set { m_npcCode = value; }
	}
	public string Name
	{
		get { return m_name; }
		set { m_name = value; }
	}
	public string Content
	{
		get { return m_content; }
		set { m_content = value; }
	}
	/// <summary>
	/// Only the first assignment takes effect. "12" becomes "Textures/Image_npc/NpcShow_12", and
	/// later values are ignored.
	/// </summary>
	public string HeadImage
	{
		get { return m_headImage; }
		set
		{
			if (m_headImage == null)
			{
				m_headImage = headPathPre + value;
			}
		}
	}
	public Vector3 NpcPosition
	{
		get { return m_npcPosition; }
		set { m_npcPosition = value; }
	}


	
	private bool mIsLeft;

	/// <summary>
	/// Set by SetDiaModel to true only when the config side equals 1.
	/// </summary>
	public bool IsLeft
	{
		get { return mIsLeft;}
		set { mIsLeft = value;}
	}
	
	#endregion NPC_Model_Getter_Setter


	/// <summary>
	/// A null row leaves the model unchanged. Code, position and head image are not touched here.
	/// </summary>
	public void SetDiaModel( Database.Cfgshow2 data)
	{
		if( data != null )
		{
			NpcId = (uint)data.npcid;
			// An npcid of 0 takes the local player's name; any other id uses the row's name. For
			// example, npcid 5 gives data.name.
			Name = ( data.npcid == 0 )? GameUtil.GetLocalPlayer().GetProp_Name():data.name;
			Content = data.content;

			IsLeft = data.side == 1 ;
		}
		
	}

}
