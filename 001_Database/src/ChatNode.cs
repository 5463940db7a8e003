/*
 * Holds one piece of a chat message, such as text, a player name, an image, an item or an
 * equipment link, a channel tag or audio. Each piece is a type code plus three string parameters.
 * Display text and rough size are derived per type, and GetTransferText writes the node as a
 * tagged string. Nodes are reference counted: holders call Retain, and the final Release hands the
 * node to ChatManager.Recycle.
 */
using UnityEngine;

using Common;
using Database;
using Locale;

// Atomic node for CNGUIHTML
public class ChatNode
{
	const string s_nameTest = " ";

	/// <summary>
	/// A new node starts at zero; the first holder must Retain it.
	/// </summary>
	protected int m_reference = 0;
	
	public int m_type;
	public string m_param1;
	public string m_param2;
	public string m_param3;
	
	public ulong m_ownerCode;
	
	// 各种图像的大小
	static int s_imgWidth = 60;
	static int s_imgHeight = 60;
	
	static int s_imgPhotoWidth = 60;
	static int s_imgPhotoHeight = 60;

	static int s_imgChannelWidth = 60;
	static int s_imgChannelHeight = 32;
	
	static int s_labelHeight = 28;
	
	static int s_defaultFontSize = 24;
	
	// 提示：使用i做索引时，应注意不同服务器间频道的差异
	static string[] s_channelText = 
	{
		Singleton<TextManager>.Instance.GetText( TextDef.O_5 ),                         //自定义频道
		Singleton<TextManager>.Instance.GetText( TextDef.B_5 ),                         //当前
		Singleton<TextManager>.Instance.GetText( TextDef.E_5 ),                         //交易
		Singleton<TextManager>.Instance.GetText( TextDef.A_10 ),                         //军团
		Singleton<TextManager>.Instance.GetText( TextDef.C_5 ),                         //世界
		Singleton<TextManager>.Instance.GetText( TextDef.F_5 ),                         //个人 对应的地方已处理，不参与运算
		Singleton<TextManager>.Instance.GetText(TextDef.CnTextLuckyCoinSystem), // 系统频道
		"",                     // 吆喝频道
		"Console",                  // 控制台
	};
	
	public ChatNode()
	{
		m_type = (int)TNodeType.Text;
		m_param1 = "";
		m_param2 = "";
		m_param3 = "";
	}
	
	public int displayWidth
	{
		get { return GetDisplayTextWidth(null); }
	}
	
	/// <summary>
	/// Fixed height per kind plus 2 of padding: images 62, channel tags 34, anything else 30.
	/// </summary>
	public int displayHeight
	{
		get
		{
			switch((TNodeType)m_type)
			{
			case TNodeType.Image: return s_imgHeight + 2;
			case TNodeType.ImageEx: return s_imgPhotoHeight + 2;
			case TNodeType.ChannelEx: return s_imgChannelHeight + 2;
			default: return s_labelHeight + 2;	
			}
		}
	}
	
	/// <summary>
	/// Copies type and parameters only; m_ownerCode and the reference count stay as they were.
	/// </summary>
	public void Set(ChatNode nd)
	{
		m_type = nd.m_type;
		m_param1 = nd.m_param1;
		m_param2 = nd.m_param2;
		m_param3 = nd.m_param3;
	}
	public string GetDisplayText()
	{
		TNodeType t = (TNodeType)m_type;
		switch(t)
		{
		case TNodeType.Text:
		case TNodeType.TextEx:
		case TNodeType.Word:	
			return m_param1;
		case TNodeType.PlayerEx:
			return string.Format("[{0}]", m_param1);
		case TNodeType.Player:
			return string.Format("[{0}]:", m_param1);
		case TNodeType.Image:
		case TNodeType.ImageEx:
			return m_param1;
		case TNodeType.Position:
			// m_param2 holds the map ID; Convert.ToInt32 throws on a non-numeric string.
			return "[" + WorldMap.GetMapNameByID(System.Convert.ToInt32(m_param2)) + "]";
		case TNodeType.Private:
			return "[" + Singleton<TextManager>.Instance.GetText(TextDef.H_5) + "]" + m_param1 + ":";
		case TNodeType.Equipment:
		{
			int value = 0; 
			// Falls back to the raw m_param1 when it is not a number or no equipment entry
			// matches.
			Cfgequipment equipinfo = int.TryParse(m_param1, out value ) ? Cfgequipment.GetFromDict(value) : null;
			if (null != equipinfo)
				return string.Format("[{0}]", equipinfo.Name);
			else
				return string.Format("[{0}]", m_param1);
		}
		case TNodeType.Item:
		{
			int id = 0; int.TryParse(m_param1,out id);
			Cfgitem i = null;
			Cfgequipment equip = null;
			// IDs below 30000 are looked up as items, others as equipment; e.g. 12 → Cfgitem,
			// 30500 → Cfgequipment. A failed parse gives 0 and an item lookup.
			if (id < 30000)
			{
				i = Cfgitem.GetFromDict(id);
			}
			else
			{
				equip = Cfgequipment.Get(id);
			}
			if (null != i)
				return string.Format("[{0}]", i.name);
			else if (null != equip)
				return string.Format("[{0}]", equip.Name);
			else
				return string.Format("[{0}]", m_param1);
		}
		case TNodeType.Rune:
		{
			int value = 0; Cfgrune r = int.TryParse(m_param1, out value) ? Cfgrune.Get(value) : null;
			if (null != r)
				return string.Format("[{0}]", r.Name);
			else
				return string.Format("[{0}]", m_param1);
		}
		case TNodeType.Team:
		case TNodeType.TeamS:
			return "[" + TextManager.GetText_S(TextDef.option_apply_in_team) + "]";
		case TNodeType.Audio:
			// Shows the audio length from m_param2 followed by an apostrophe.
			return "[Audio]" + m_param2 + "'";
		case TNodeType.ChannelEx:
		{
			// TryParse sets channelIndex to 0 on failure, so non-numeric text shows the first
			// entry; "4" gives the fifth entry, and "9" is out of range and shows "[9]".
			int channelIndex = 6; int.TryParse(m_param1, out channelIndex);
			if (channelIndex < 0 || channelIndex >= s_channelText.Length)
				return string.Format("[{0}]", m_param1);
			return "[" + s_channelText[channelIndex] + "]";
		}
		case TNodeType.Guild:
			return "[" + m_param2 + "]";
		case TNodeType.LoopTaskDonate:
			return TextManager.GetText_S(TextDef.guild_donation_string6);
		default:
			return "";
		}			
	}
	
	// 计算文字宽度(字符和字一样宽)
	public int GetDisplayTextWidth (UILabel lab)
	{
		TNodeType t = (TNodeType) m_type;
		switch(t)
		{
		case TNodeType.Image:		return s_imgWidth;
		case TNodeType.ImageEx: 	return s_imgPhotoWidth;
		case TNodeType.ChannelEx: return s_imgChannelWidth;
		case TNodeType.Audio: 
			// Width grows with duration: 12 → 30 + 70 = 100, 6 → 65. A failed parse leaves 0,
			// giving 30.
			float timeLenth = 12;
			float.TryParse(m_param2, out timeLenth);
			return (int)(30 + 70 * timeLenth/12f);
		case TNodeType.Player:
		case TNodeType.PlayerEx:
		{
			if (null != lab)
			{				
				// Compares the name's width with a padded copy that has one trailing space inside
				// the brackets. The padded text stays unless its width is exactly the plain width
				// plus one space, in which case the plain text is restored.
				string content = this.GetDisplayText();
				lab.text = content;
				int orgWidth = lab.width;

				lab.text = " ";
				int charWidth = lab.width;

				string content2;
				// With m_type 100 the padded copy has no trailing colon.
				if(m_type == 100)
					content2 = string.Format("[{0}{1}]", m_param1, " " );
				else
					content2 = string.Format("[{0}{1}]:"
					                         , m_param1, " ");

				lab.text = content2;
				if (lab.width != orgWidth + charWidth)
					lab.text = content2;
				else
					lab.text = content;
				
				return lab.width;
			}
			else
				return Common.StringUtils.ByteLength(GetDisplayText()) * s_defaultFontSize;
		}
		default:
		{
			if (null != lab)
			{
				lab.text = this.GetDisplayText();
				return lab.width;
			}
			else
				return Common.StringUtils.ByteLength(GetDisplayText()) * s_defaultFontSize;
		}
		}
	}
	
	public string GetTransferText()
	{
		// Parameters are written in reverse order, e.g. type 1 with params a, b, c gives
		// "<t=1>c,b,a</t>".
		return  string.Format("<t={0}>{1},{2},{3}</t>", m_type, m_param3, m_param2, m_param1);
	}

	// 外部不会也不能调用一次
	// 内部其他Display类继续Retain
	// 在外面的Container中释放时引用一定要精确
	public void Retain ()
	{
		++m_reference;
	}
	public void Release ()
	{
		// An unpaired Release is logged but still counts down, and it recycles again whenever the
		// count is at or below zero.
		if (m_reference <= 0)
			Debug.LogError("Error pair");
		if (--m_reference <= 0)
			Singleton<ChatManager>.Instance.Recycle(this);
	}
}
