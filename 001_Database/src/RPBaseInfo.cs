/*
 * Shows another player's profile panel from a GS2U_LookRPInfo_Result: kill value, attribute
 * labels, name and level, eight equipment slots and a rotatable 3D role model. The result and name
 * are stored through the two setters, and ComponentStart runs once the UI resources load. Inside
 * ComponentStart the role fields are cached first, then InitComponent resolves the transforms and
 * fills m_baseInfoLabel, and only then are labels, slots and the model filled. m_equipInfo is
 * indexed by equipment config type and feeds the slot tips, the model's equipment ids and the rune
 * panel. The model is created hidden; SetModelActive shows it and Destroy releases it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Common;
using Common.CommonHelper;
using Database;
using Goods;
using Network.Messages;
using Rune;
using UI;
using UnityEngine;

public class RPBaseInfo : UIScene
{
	private const string msr_npcBGTexturePath = "Textures/UI/playerback";

	/// <summary>
	/// Size of both m_baseInfoLabel and infoShowType, and the bound of the label loop in
	/// ComponentStart, so the three must stay equal.
	/// </summary>
	private const int allInfoNum = 23;

	/// <summary>
	/// Slot count: the size of m_equipInfo and the bound of the slot loop in AddEquipment.
	/// </summary>
	private const int equipNum = 8;

	/// <summary>
	/// Horizontal gap between the two slot columns; padding below is the gap between rows (see the
	/// layout example in AddEquipment).
	/// </summary>
	private int spacing = 350;

	private int padding = 105;

	/// <summary>
	/// World position in 3D-camera space, converted from the RolePos UI node in InitComponent;
	/// AddRoleModel places the model here.
	/// </summary>
	private Vector3 m_modelPos = Vector3.zero;

	private UILabel[] m_baseInfoLabel = new UILabel[23];

	/// <summary>
	/// Passed with each property value to UIData.GetAttributrInfo as the display type for the label
	/// at the same index.
	/// </summary>
	private int[] infoShowType = new int[23];

	private Transform roleEquip;

	private GameObject m_equipParent;

	private Transform m_playerParent;

	private Transform totleInfo;

	private UISprite m_lifeBar;

	private UISprite m_magicBar;

	private Transform baseAttribute;

	private Transform baseAttributeOffset;

	/// <summary>
	/// Toggled by the ChangeModel button; turning it on requires at least one fashion id that has a
	/// Cfgfashion entry.
	/// </summary>
	private bool isShowFashion;

	private PlayerSkinUI roleSkinUi;

	/// <summary>
	/// Indexed by Cfgequipment.Type, so every configured Type must lie in 0..7 or the assignment in
	/// AddEquipment throws.
	/// </summary>
	private EquipInfo[] m_equipInfo = new EquipInfo[8];

	private List<uint> fashionList;

	private List<EquipRefineLevel> m_equipPartLv;

	private List<EquipStarLevel> m_equipStarLevel;

	/// <summary>
	/// Stored for OnUIResLoaded; it must be set before the resources finish loading for the panel
	/// to fill itself.
	/// </summary>
	public GS2U_LookRPInfo_Result SetGS2U_LookRPInfo_Result
	{
		set
		{
			mGS2U_LookRPInfo_Result = value;
		}
	}

	private GS2U_LookRPInfo_Result mGS2U_LookRPInfo_Result { get; set; }

	public string SetMName
	{
		set
		{
			mName = value;
		}
	}

	private string mName { get; set; }

	/// <summary>
	/// Animation on the model root, or null when no model exists or its root is missing.
	/// </summary>
	private Animation roleAni
	{
		get
		{
			if (roleSkinUi != null && roleSkinUi.skin.root)
			{
				return roleSkinUi.skin.root.GetComponent<Animation>();
			}
			return null;
		}
	}

	/// <summary>
	/// The panel fills itself only when both a result and a non-empty name were set beforehand;
	/// otherwise ComponentStart must be called directly.
	/// </summary>
	protected override void OnUIResLoaded()
	{
		base.OnUIResLoaded();
		if (mGS2U_LookRPInfo_Result != null && !string.IsNullOrEmpty(mName))
		{
			ComponentStart(mGS2U_LookRPInfo_Result, mName);
		}
	}

	/// <summary>
	/// A null info returns before any UI is touched. The role fields are cached before
	/// InitComponent because the rune click handler reads them, and AddEquipment must run before
	/// AddRoleModel because the model reads slots 0 to 3 of m_equipInfo.
	/// </summary>
	public void ComponentStart(GS2U_LookRPInfo_Result info, string name)
	{
		if (info == null)
		{
			return;
		}
		Transform killValue = base.rootTransform.FindChild("KillValue/Value");
		UILabel killLabel = killValue.GetComponent<UILabel>();
		killLabel.text = info.m_playerKillValue.ToString();
		m_equipPartLv = info.m_equipRefines;
		m_equipStarLevel = info.m_equipStar;
		fashionList = info.m_fashionList;
		m_career = info.m_career;
		m_race = info.m_race;
		m_sex = (byte)info.m_sex;
		m_head = (int)info.m_head;
		m_wingLevel = info.m_wingLevel;
		InitComponent();
		ChangeInfoName((int)info.m_career);
		// Label i shows m_propValues[i]; if the list is shorter than 23, the remaining labels keep
		// their current text.
		for (int i = 0; i < 23; i++)
		{
			if (i < infoShowType.Length && i < info.m_propValues.Count && m_baseInfoLabel[i] != null)
			{
				// Indices 19 and any other never set in LoadUIlabel stay null here, so those
				// property values are skipped.
				m_baseInfoLabel[i].text = UIData.GetAttributrInfo(infoShowType[i], info.m_propValues[i], false);
			}
		}
		SetNameLevel(name, info.m_level);
		AddEquipment(info.m_equips);
		AddRoleModel((Race)info.m_race, (Sex)info.m_sex, (Career)info.m_career, (int)info.m_head, info.m_wingLevel);
		SetFashion();
		// Resets the attribute scroll view's position after its labels have been rewritten.
		baseAttribute.GetComponent<UIScrollView>().ResetPosition();
	}

	private uint m_career { get; set; }

	private int m_race { get; set; }

	private byte m_sex { get; set; }

	private int m_head { get; set; }

	private int m_wingLevel { get; set; }

	private void InitComponent()
	{
		roleEquip = base.rootTransform.FindChild("RoleEquipment");
		m_equipParent = roleEquip.FindChild("Equipment").gameObject;
		m_playerParent = roleEquip.FindChild("Role");
		totleInfo = base.rootTransform.FindChild("TotleInfo");
		m_lifeBar = totleInfo.FindChild("Life/Bar").GetComponent<UISprite>();
		m_magicBar = totleInfo.FindChild("Magic/Bar").GetComponent<UISprite>();
		baseAttribute = base.rootTransform.FindChild("BaseAttribute");
		baseAttributeOffset = baseAttribute.FindChild("Offset");
		// The rune button shows a prompt when HasRPRune(1u) is false; otherwise it closes any open
		// RPAttribute scene and opens the rune panel with the cached role data and the equipment
		// arrays filled by AddEquipment.
		UIEventListener.Get(roleEquip.FindChild("Rune").gameObject).onClick = delegate
		{
			if (!Singleton<RuneManager>.Instance.HasRPRune(1u))
			{
				Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.rune_noequip));
			}
			else
			{
				RPAttribute rpAttribute = Common.UIManager.Instance.FindUISceneByType<RPAttribute>();
				Common.UIManager.Instance.CloseScene(rpAttribute);
				RemotePlayerRunePanel.OpenWithRole(m_race, m_sex, m_career, m_head, m_wingLevel, m_equipInfo, m_equipPartLv);
			}
		};
		Transform rolePos = roleEquip.FindChild("RolePos");
		m_playerParent.localScale = new Vector3(160f, 160f, 160f);
		// Converts the UI anchor's position to 3D-camera space so the model lines up with the
		// RolePos node.
		m_modelPos = UIHelps.GetPositionFromUICameraTo3DCamera(rolePos.position);
		// Dragging turns the model about its Y axis by the negative horizontal delta: a drag of 10
		// to the right rotates it by -10 degrees.
		UIEventListener.Get(roleEquip.FindChild("Whirl").gameObject).onDrag = delegate(GameObject go, Vector2 m)
		{
			if (roleSkinUi != null && roleSkinUi.skin.root != null)
			{
				roleSkinUi.skin.root.transform.Rotate(0f, 0f - m.x, 0f);
			}
		};
		// Switching fashion on requires a model and at least one fashion id found in Cfgfashion,
		// otherwise a prompt is shown; switching off requires only a model.
		UIEventListener.Get(roleEquip.FindChild("ChangeModel").gameObject).onClick = delegate
		{
			if (!isShowFashion)
			{
				if (roleSkinUi != null)
				{
					bool hasFashion = false;
					if (fashionList != null)
					{
						for (int i = 0; i < fashionList.Count; i++)
						{
							if (Database.Cfgfashion.Get((int)fashionList[i]) != null)
							{
								hasFashion = true;
							}
						}
					}
					if (hasFashion)
					{
						isShowFashion = !isShowFashion;
					}
					else
					{
						Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.common_RPBaseInfo_Message1));
					}
				}
			}
			else if (roleSkinUi != null)
			{
				isShowFashion = !isShowFashion;
			}
		};
		InitBgPic();
		LoadUIlabel();
	}

	private void SetFashion()
	{
		if (fashionList == null)
		{
			return;
		}
		for (int i = 0; i < fashionList.Count; i++)
		{
			Database.Cfgfashion.Get((int)fashionList[i]);
		}
	}

	private void InitBgPic()
	{
		// The callback runs later, so the texture is kept in m_dynaUsedTextures only while the
		// panel reference still tests non-null; otherwise it is unloaded.
		RPBaseInfo tPanel = this;
		TextureLoader.AsyncLoadTexture("Textures/UI/playerback", delegate(UnityEngine.Object retObject)
		{
			Texture2D texture2D = retObject as Texture2D;
			if (tPanel != null)
			{
				UITexture background = roleEquip.FindChild("BG").GetComponent<UITexture>();
				if (background != null && texture2D != null)
				{
					background.mainTexture = texture2D;
				}
				base.m_dynaUsedTextures.Add(texture2D);
			}
			else
			{
				TextureLoader.UnloadTexture(ref texture2D);
			}
			tPanel = null;
		});
	}

	/// <summary>
	/// Maps label indices to named children under BaseAttribute/Offset. Indices 13, 17 and 18 come
	/// from the TotleInfo node instead, and index 19 is left unassigned.
	/// </summary>
	private void LoadUIlabel()
	{
		SetLabel(0, "wuligongji");
		SetLabel(1, "mofagongji");
		SetLabel(2, "wulifangyu");
		SetLabel(3, "mofafangyu");
		SetLabel(4, "baojidengji");
		SetLabel(5, "kangbaodengji");
		SetLabel(6, "baojishanghaidengji");
		SetLabel(7, "renxingdengji");
		SetLabel(8, "mingzhongdengji");
		SetLabel(9, "shanbidengji");
		SetLabel(10, "pojiadengji");
		SetLabel(11, "shengmingmiaohui");
		SetLabel(12, "fashumiaohui");
		m_baseInfoLabel[13] = totleInfo.FindChild("Life/Value").GetComponent<UILabel>();
		SetLabel(14, "zuizhongshanghaizhi");
		SetLabel(15, "zuizhongfangyuzhi");
		SetLabel(16, "zuizhongshengminghuifuzhi");
		m_baseInfoLabel[17] = totleInfo.FindChild("Hurt").GetComponent<UILabel>();
		m_baseInfoLabel[18] = totleInfo.FindChild("Defense").GetComponent<UILabel>();
		SetLabel(20, "HurtMaster");
		SetLabel(21, "LifeMaster");
		SetLabel(22, "RecoverMaster");
	}

	private void SetLabel(int index, string name)
	{
		m_baseInfoLabel[index] = baseAttributeOffset.FindChild(name).GetComponent<UILabel>();
	}

	/// <summary>
	/// First places each item whose config exists into the slot given by its config Type, so a
	/// later item with the same Type replaces an earlier one and items without a config are
	/// dropped. Then it builds all eight slot backgrounds, whether or not they hold an item.
	/// </summary>
	private void AddEquipment(List<EquipItemInfo> info)
	{
		if (info != null)
		{
			for (int i = 0; i < info.Count; i++)
			{
				Cfgequipment equipConfig = Cfgequipment.GetFromDict((int)info[i].m_itemID);
				if (equipConfig != null)
				{
					m_equipInfo[equipConfig.Type] = new EquipInfo(info[i]);
				}
			}
		}
		for (int j = 0; j < 8; j++)
		{
			GameObject slotItem = null;
			int refineLevel = 0;
			// Uses the first refine entry whose m_type equals the slot; a slot with no entry shows
			// refine level 0. Star level below follows the same rule.
			if (m_equipPartLv != null)
			{
				for (int k = 0; k < m_equipPartLv.Count; k++)
				{
					if (m_equipPartLv[k].m_type == j)
					{
						refineLevel = m_equipPartLv[k].m_level;
						break;
					}
				}
			}
			int starLevel = 0;
			if (m_equipStarLevel != null)
			{
				for (int l = 0; l < m_equipStarLevel.Count; l++)
				{
					if (m_equipStarLevel[l].m_type == j)
					{
						starLevel = m_equipStarLevel[l].m_level;
						break;
					}
				}
			}
			slotItem = ItemSet.SetItemBg(m_equipParent, j, refineLevel, starLevel);
			// Naming the slot after its index is what lets OnClick_Cur recover the slot number
			// from the clicked object.
			UIEventListener.Get(slotItem).onClick += OnClick_Cur;
			slotItem.name = j.ToString();
			// The slots form two columns and four rows. For j = 5: x = 1 * 350 = 350 and y = (-5 /
			// 2) * 105 = -2 * 105 = -210.
			slotItem.transform.localPosition = new Vector3(j % 2 * spacing, -j / 2 * padding, 0f);
			if (m_equipInfo[j] != null)
			{
				ItemSet.SetEquip(slotItem, m_equipInfo[j]);
			}
		}
	}

	/// <summary>
	/// Reads the item ids of slots 0 to 3, leaving 0 for empty slots, and passes only the ids from
	/// slots 0 and 3 to PlayerSkinUI. The model is parented under m_playerParent, reset, moved to
	/// m_modelPos and left inactive until SetModelActive.
	/// </summary>
	private void AddRoleModel(Race race, Sex sex, Career career, int head, int wingLevel)
	{
		int[] equipIds = new int[4];
		for (byte index = 0; index <= 3; index = (byte)(index + 1))
		{
			if (m_equipInfo[index] != null)
			{
				equipIds[index] = (int)m_equipInfo[index].m_id;
			}
		}
		roleSkinUi = new PlayerSkinUI((int)race, (int)sex, (int)career, head, equipIds[0], equipIds[3], wingLevel, 15);
		if (roleSkinUi.skin.root != null)
		{
			roleSkinUi.skin.root.parent = m_playerParent;
			Common.UnityUtils.Reset(roleSkinUi.skin.root);
			roleSkinUi.skin.root.position = m_modelPos;
			roleSkinUi.skin.root.gameObject.SetActive(value: false);
		}
	}

	private void SetNameLevel(string name, int level)
	{
		UILabel nameLabel = base.rootTransform.FindChild("RoleName/Name").GetComponent<UILabel>();
		UILabel levelLabel = base.rootTransform.FindChild("RoleName/Level").GetComponent<UILabel>();
		nameLabel.text = name;
		// The level is formatted through the localized equip_refining_level text, with the level
		// number as its argument.
		levelLabel.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.equip_refining_level), level.ToString());
	}

	/// <summary>
	/// Skips title ids of 0. A type1 of 1 appends the title text, and a type1 of 2 with the Color
	/// subtype prepends "[param]" to the builder.
	/// </summary>
	private void SetTitle(List<uint> titleList)
	{
		if (titleList != null)
		{
			StringBuilder newStringBuilder = StringUtils.newStringBuilder;
			for (int i = 0; i < titleList.Count; i++)
			{
				int titleId = (int)titleList[i];
				if (titleId == 0)
				{
					continue;
				}
				Cfgtitlesystem cfgtitlesystem = Cfgtitlesystem.Get(titleId);
				if (cfgtitlesystem != null)
				{
					if (cfgtitlesystem.type1 == 1)
					{
						newStringBuilder.Append(cfgtitlesystem.title);
					}
					else if (cfgtitlesystem.type1 == 2)
					{
						switch ((TitleSystemPanel.TSubType)cfgtitlesystem.type2)
						{
						case TitleSystemPanel.TSubType.Color:
							newStringBuilder = newStringBuilder.Insert(0, "[" + cfgtitlesystem.param + "]");
							break;
						case TitleSystemPanel.TSubType.Edge:
						{
							string param = cfgtitlesystem.param;
							int position = cfgtitlesystem.position;
							break;
						}
						}
					}
				}
			}
		}
		base.rootTransform.FindChild("Title").GetComponent<UILabel>();
		base.rootTransform.FindChild("Title/BG").GetComponent<UISprite>();
	}

	private void SetOtherInfo(int vipLv, string guildName, int guildLv, int arenaValue)
	{
		Transform content = base.rootTransform.FindChild("BaseInfo/Content");
		// A vipLv of 0 is looked up under the key -1; when no config entry is found, the VIP icon
		// and text are left unchanged.
		Database.Cfgknighted_level cfgknighted_level = Database.Cfgknighted_level.Get((vipLv == 0) ? (-1) : vipLv);
		if (cfgknighted_level != null)
		{
			UISprite vipIcon = content.FindChild("Vip/Icon").GetComponent<UISprite>();
			vipIcon.spriteName = cfgknighted_level.show;
			vipIcon.MakePixelPerfect();
			content.FindChild("Vip/Desc").GetComponent<UILabel>().text = cfgknighted_level.txt;
		}
		string guildDesc = Locale.TextManager.GetText_S(Locale.TextDef.A_4);
		if (!string.IsNullOrEmpty(guildName))
		{
			// With a guild name, the text reads name followed by the level in brackets, for
			// example Lions(5); with no name, the localized A_4 text is shown.
			guildDesc = $"{guildName}({guildLv})";
		}
		content.FindChild("Guild/Desc").GetComponent<UILabel>().text = guildDesc;
		content.FindChild("Arena/Desc").GetComponent<UILabel>().text = CrossServerArenaManager.GetArenaDesc(arenaValue);
	}

	private void ChangeInfoName(int type)
	{
		switch (type)
		{
		default:
			return;
		case 101:
			Locale.TextManager.GetText_S(Locale.TextDef.attribute_knightEnergySave_show);
			break;
		case 201:
			Locale.TextManager.GetText_S(Locale.TextDef.attribute_magicianEnergySave_show);
			break;
		case 301:
			Locale.TextManager.GetText_S(Locale.TextDef.attribute_bravoEnergySave_show);
			break;
		case 4:
			Locale.TextManager.GetText_S(Locale.TextDef.attribute_soulReaperEnergySave_show);
			break;
		case 5:
			Locale.TextManager.GetText_S(Locale.TextDef.attribute_MechanicEnergySave_show);
			break;
		}
	}

	private void OnClick_Cur(GameObject go)
	{
		// The slot number comes from the object name set in AddEquipment. Empty slots show no tip,
		// and the tip gets the star level of the first matching star entry, or 0 when there is
		// none.
		int slot = Convert.ToInt32(go.name);
		if (slot < m_equipInfo.Length)
		{
			EquipInfo equipInfo = m_equipInfo[slot];
			if (equipInfo != null)
			{
				int choiceStarLevel = 0;
				if (m_equipStarLevel != null)
				{
					for (int i = 0; i < m_equipStarLevel.Count; i++)
					{
						if (m_equipStarLevel[i].m_type == slot)
						{
							choiceStarLevel = m_equipStarLevel[i].m_level;
							break;
						}
					}
				}
				UICommon.BaseTips.EquipOtherInfo otherInfo = new UICommon.BaseTips.EquipOtherInfo((roleSkinUi == null) ? 0 : 0, choiceStarLevel);
				Singleton<UICommon.BaseTips>.Instance.EquipTipsPanelShow(equipInfo, go, null, null, null, isMonopolize: true, otherInfo);
			}
		}
	}

	/// <summary>
	/// Toggles both the model's parent and the model root, because AddRoleModel leaves the root
	/// inactive on its own.
	/// </summary>
	public void SetModelActive(bool isActive)
	{
		m_playerParent.gameObject.SetActive(isActive);
		if (roleSkinUi != null && roleSkinUi.skin.root != null)
		{
			roleSkinUi.skin.root.gameObject.SetActive(isActive);
		}
	}

	/// <summary>
	/// Clears roleSkinUi after releasing it, so a second call does nothing.
	/// </summary>
	public void Destroy()
	{
		if (roleSkinUi != null)
		{
			roleSkinUi.Destroy();
			roleSkinUi = null;
		}
	}
}
