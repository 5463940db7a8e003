/*
 * Runs a skill panel. Awake caches UI nodes by path and subscribes to SkillPanelLogic events, and
 * each OnEnable rebuilds the normal, assist and unique skill buttons and the equip slots from the
 * local player's data. Each button's UIEventListener.parameter is the shared state between
 * building and clicking: a SkillProtoShow on skill buttons, and either a uint slot number or a
 * SkillSlotInfo on equip slots. Clicking a skill stores it in m_select, and SetSelectSkillInfo
 * fills the detail pane from it. Upgrade, reset and equip clicks check conditions locally and send
 * requests; replies come back through SkillPanelLogic events that refresh the affected widgets.
 */
using System.Collections.Generic;
using UnityEngine;
using Common;

public class RoleSkill : MonoBehaviour
{
	private Transform m_normalSkillList;
	private Transform m_assistSkillList;
	private Transform m_uniqueSkill;

	private UISprite m_skillIcon;
	private GameObject m_lock;
	private UILabel m_name;
	private UILabel m_level;
	private UILabel m_distace;
    private GameObject noget;
	private UILabel m_curDesc;
	private UILabel m_curCD;
	private UILabel m_openLevel;
	private UILabel m_nextDesc;
	private UILabel m_nextCD;
	private GameObject m_max;
	private UILabel m_cost;
	private UISprite m_costIcon;
	private GameObject m_costNode;
	private UILabel m_levelUpCodition;
	private GameObject m_Detail;
	private GameObject m_Equips;
	private Transform m_equipSkills;
	private GameObject m_upLevel;
	private GameObject m_equip;
	private GameObject m_equipText;
	private GameObject m_backText;

	private UILabel m_usePoint;
	private UILabel m_leftPoint;
	private GameObject m_resetPoint;

	/// <summary>
	/// Button currently highlighted; SetSelectSkillInfo, SkillUpCallBack, OnClick_UpSkill and
	/// OnClick_EquipSkill all read its listener parameter as the selected skill.
	/// </summary>
	private GameObject m_select;
	/// <summary>
	/// True while the equip-slot view replaces the detail view; only OnClick_ShowEquis flips it, so
	/// other handlers call it to return to the detail view.
	/// </summary>
	private bool m_isShowEquipSkills = false;

	/// <summary>
	/// Set at the end of Awake; the public callbacks check it so calls arriving before the
	/// references are cached do nothing.
	/// </summary>
	private bool hasLoaded = false;

	private UITexture m_bg;
	private UITexture m_bg1;

	/// <summary>
	/// Id of the last upgrade effect played; 0 means none is held.
	/// </summary>
	private uint vfxID = 0;

	/// <summary>
	/// Every path below must exist in the prefab, because the Find and GetComponent results are
	/// used without null checks. InitEvent runs here, so SkillPanelLogic must already have an
	/// instance when the panel wakes.
	/// </summary>
	void Awake()
	{
		m_normalSkillList = transform.Find("Normal/List");
		m_assistSkillList = transform.Find("Assist/List");
		m_uniqueSkill = transform.Find("Kill/Skill");

		Transform info = transform.Find("Info");
		m_skillIcon = info.Find("Icon").GetComponent<UISprite>();
		m_lock = info.Find("Icon/Lock").gameObject;
		m_name = info.Find("Name").GetComponent<UILabel>();
		m_level = info.Find("Level").GetComponent<UILabel>();
		m_distace = info.Find("Distance").GetComponent<UILabel>();
        noget = info.Find("noget").gameObject;

		m_Detail = info.Find("Detail").gameObject;
		Transform curLevel = m_Detail.transform.Find("CurLevel");
		m_curDesc = curLevel.Find("Desc").GetComponent<UILabel>();
		m_curCD = curLevel.Find("CD").GetComponent<UILabel>();
		m_openLevel = curLevel.Find("OpenLv").GetComponent<UILabel>();
		Transform nextLevel = m_Detail.transform.Find("NextLevel");
		m_nextDesc = nextLevel.Find("Desc").GetComponent<UILabel>();
		m_nextCD = nextLevel.Find("CD").GetComponent<UILabel>();
		m_max = nextLevel.Find("Max").gameObject;

		m_cost = m_Detail.transform.Find("Cost").GetComponent<UILabel>();
		m_costIcon = m_Detail.transform.Find("Cost/Icon").GetComponent<UISprite>();
		m_levelUpCodition = m_Detail.transform.Find("LevelUpCondition").GetComponent<UILabel>();

		m_Equips = info.Find("Equips").gameObject;
		m_equipSkills = m_Equips.transform.Find("Normal");

		m_upLevel = info.Find("UpLevel").gameObject;
		m_equip = info.Find("Equip").gameObject;
		m_equipText = info.Find("Equip/Text").gameObject;
		m_backText = info.Find("Equip/Back").gameObject;

		m_usePoint = transform.Find("SkillPoint/UsePoint").GetComponent<UILabel>();
		m_leftPoint = transform.Find("SkillPoint/LeftPoint").GetComponent<UILabel>();
		m_resetPoint = transform.Find("SkillPoint/Reset").gameObject;

		m_bg = transform.Find("BG/Texture").GetComponent<UITexture>();
		m_bg1 = m_Detail.transform.Find("BG/BG/Texture").GetComponent<UITexture>();

		InitEvent();

		hasLoaded = true;
	}

	/// <summary>
	/// Background textures load asynchronously; OnDestroy unloads whatever ends up assigned.
	/// </summary>
	void Start()
	{
		_LoadTexture(m_bg, "Textures/UI/Base_bg_41");
		_LoadTexture(m_bg1, "Textures/UI/Base_bg_42");
	}

	/// <summary>
	/// Rebuilds on every activation, so levels, locks and equip marks match the current player data
	/// each time the panel is shown.
	/// </summary>
	void OnEnable()
	{
		if (hasLoaded)
		{
			InitSkills();
			InitEquipsSkill();
		}
	}

	void Update()
	{

	}

	/// <summary>
	/// Removes the event handlers added in InitEvent, so SkillPanelLogic no longer calls into a
	/// destroyed panel. Then it releases the two backgrounds.
	/// </summary>
	void OnDestroy()
	{
		if (Singleton<SkillPanelLogic>.Instance != null)
		{
			Singleton<SkillPanelLogic>.Instance.OnSkillUp -= SkillUpCallBack;
			Singleton<SkillPanelLogic>.Instance.OnResetSkillPoint -= ResetSkillPointCallBack;
			Singleton<SkillPanelLogic>.Instance.OnEquipSkill -= EquipSkillCallBack;
		}

		Texture2D tempTexture = null;
		if (m_bg != null)
		{
			tempTexture = m_bg.mainTexture as Texture2D;
			TextureLoader.UnloadTexture(ref tempTexture);
		}

		if (m_bg1 != null)
		{
			tempTexture = m_bg1.mainTexture as Texture2D;
			TextureLoader.UnloadTexture(ref tempTexture);
		}

		if (Singleton<SkillPanelLogic>.Instance != null)
		{
			// The flag and the red-point mark are set only when the panel closes, which makes the
			// Skill red point recompute afterwards.
			Singleton<SkillPanelLogic>.Instance.m_skillPanelOpened = true;
			Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.Skill);
		}
	}

	#region Init

	/// <summary>
	/// Called once from Awake, so these += subscriptions are added once per panel instance.
	/// </summary>
	private void InitEvent()
	{
		UIEventListener.Get(m_resetPoint).onClick += OnClick_ResetPoint;

		UIEventListener.Get(m_upLevel).onClick += OnClick_UpSkill;

		UIEventListener.Get(m_equip).onClick += OnClick_ShowEquis;

		Singleton<SkillPanelLogic>.Instance.OnSkillUp += SkillUpCallBack;
		Singleton<SkillPanelLogic>.Instance.OnResetSkillPoint += ResetSkillPointCallBack;
		Singleton<SkillPanelLogic>.Instance.OnEquipSkill += EquipSkillCallBack;
	}

	/// <summary>
	/// Splits the career's skills by m_unNormal: 0 goes to normal, 2 to assist and 3 to unique, and
	/// a later 3 overwrites an earlier one. Other values are not shown. The normal list grows by
	/// cloning as needed, then the first button is selected and the skill-point labels are
	/// refreshed.
	/// </summary>
	private void InitSkills()
	{
		PelnoTra.LocalPlayer player = PelnoTra.LPersistentData.localPlayer;
		if (player == null)
		{
			return;
		}

		int playerCareer = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Career);
		List<SkillProtoShow> skills = Singleton<SkillPanelLogic>.Instance.GetSkillProtoShowByCareer(playerCareer);

		int playerLevel = player.props.GetBaseProp<int>(RolebaseAttribute.Level);

		List<SkillProtoShow> normalSkills = new List<SkillProtoShow>();
		List<SkillProtoShow> assistSkills = new List<SkillProtoShow>();
		SkillProtoShow uniqueSkill = null;
		for (int i = 0; i < skills.Count; i++)
		{
			if (skills[i].m_unNormal == 0)
			{
				normalSkills.Add(skills[i]);
			}
			else if (skills[i].m_unNormal == 2)
			{
				assistSkills.Add(skills[i]);
			}
			else if (skills[i].m_unNormal == 3)
			{
				uniqueSkill = skills[i];
			}
		}

		// Normal Skills
		for (int i = 0; i < m_normalSkillList.childCount; i++)
		{
			m_normalSkillList.GetChild(i).gameObject.SetActive(false);
		}

		Transform skillBtn = null;
		SkillProtoShow skill = null;
		for (int i = 0; i < normalSkills.Count; i++)
		{
			skill = normalSkills[i];

			if (i < m_normalSkillList.childCount)
			{
				skillBtn = m_normalSkillList.GetChild(i);
			}
			else
			{
				// Clones child 0 as a template when there are more skills than buttons, so the
				// prefab must hold at least one button. Cloned buttons persist and are reused on
				// later rebuilds.
				skillBtn = GameObject.Instantiate(m_normalSkillList.GetChild(0).gameObject, m_normalSkillList).transform;
			}
			skillBtn.gameObject.SetActive(true);

			Common.UnityUtils.Reset(skillBtn);
			// The skill id becomes the button name, which UpdateSkillEquipFlag relies on to find
			// the button.
			skillBtn.name = skill.m_skillID.ToString();

			UISprite icon = skillBtn.Find("Icon").GetComponent<UISprite>();
			UIResourPath.SetAllIcon(ResourceType.Skill, icon, skill.m_skillIcon);

			UILabel level = skillBtn.Find("Level").GetComponent<UILabel>();
			// The lock shows when the skill's base level is above the player's, e.g. base 30 with
			// player 25.
			skillBtn.Find("lock").gameObject.SetActive(skill.m_baseLevel > playerLevel);
			if (skill.m_level > 0)
			{
				level.text = skill.m_level.ToString();
			}
			else
			{
				level.gameObject.SetActive(false);
			}

			skillBtn.Find("Equiped").gameObject.SetActive(CheckSkillEquiped(skill.m_skillID));
			// The hint mark shows if the skill can be upgraded now or is still flagged as new.
			skillBtn.Find("Prompts").gameObject.SetActive(Singleton<SkillManager>.Instance.SkillCanUpLevel(skill.m_skillID) || Singleton<SkillPanelLogic>.Instance.GetSkillNew((int)skill.m_skillID));
			UIEventListener listener = UIEventListener.Get(skillBtn.gameObject);
			listener.parameter = skill;
			// Plain assignment rather than +=, so reused buttons never stack handlers across
			// rebuilds.
			listener.onClick = OnClick_NormalSkill;
		}

		// Always selects child 0, which is the first normal skill whenever the career has one.
		OnClick_NormalSkill(m_normalSkillList.GetChild(0).gameObject);

		// Re-lays out the grid and scroll view after the buttons' active states changed.
		UIGrid normalGrid = m_normalSkillList.GetComponent<UIGrid>();
		if (normalGrid != null)
		{
			normalGrid.Reposition();
		}

		UIScrollView normalScrollView = m_normalSkillList.GetComponent<UIScrollView>();
		if (normalScrollView != null)
		{
			normalScrollView.ResetPosition();
		}

		InitAssistSkills(assistSkills);
		InituniqueSkill(uniqueSkill);

		SetSkillPoint(player.props.GetBaseProp<int>(RolebaseAttribute.Level), player.props.GetBaseProp<ulong>(RolebaseAttribute.PriProp_SkillPoint));
	}

	/// <summary>
	/// Assist buttons are a fixed set and are never cloned. Skills beyond the child count are not
	/// shown, and children beyond the skill count are hidden.
	/// </summary>
	private void InitAssistSkills(List<SkillProtoShow> skills)
	{
		Transform skillBtn = null;
		SkillProtoShow skill = null;

		int playerLevel = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level);

		for (int i = 0; i < m_assistSkillList.childCount; i++)
		{
			skillBtn = m_assistSkillList.GetChild(i);
			if (i < skills.Count)
			{
				skillBtn.gameObject.SetActive(true);

				skill = skills[i];

				skillBtn.name = skill.m_skillID.ToString();

				UISprite icon = skillBtn.Find("Icon").GetComponent<UISprite>();
				UIResourPath.SetAllIcon(ResourceType.Skill, icon, skill.m_skillIcon);

				UILabel level = skillBtn.Find("Level").GetComponent<UILabel>();
				skillBtn.Find("lock").gameObject.SetActive(skill.m_baseLevel > playerLevel);
				if (skill.m_level > 0)
				{
					level.text = skill.m_level.ToString();
				}
				else
				{
					level.gameObject.SetActive(false);
				}
				skillBtn.Find("Prompts").gameObject.SetActive(Singleton<SkillManager>.Instance.SkillCanUpLevel(skill.m_skillID) || Singleton<SkillPanelLogic>.Instance.GetSkillNew((int)skill.m_skillID));

				UIEventListener listener = UIEventListener.Get(skillBtn.gameObject);
				listener.parameter = skill;
				listener.onClick = OnClick_AssistSkill;
			}
			else
			{
				skillBtn.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// With no unique skill, only the icon is cleared; the lock, the hint and the listener keep
	/// whatever they had.
	/// </summary>
	private void InituniqueSkill(SkillProtoShow skill)
	{
		UISprite icon = m_uniqueSkill.Find("Icon").GetComponent<UISprite>();
		if (skill != null)
		{
			m_uniqueSkill.Find("lock").gameObject.SetActive(skill.m_baseLevel > PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level));
			UIResourPath.SetAllIcon(ResourceType.Skill, icon, skill.m_skillIcon);
			m_uniqueSkill.Find("Prompts").gameObject.SetActive(Singleton<SkillManager>.Instance.SkillCanUpLevel(skill.m_skillID) || Singleton<SkillPanelLogic>.Instance.GetSkillNew((int)skill.m_skillID));
			UIEventListener listener = UIEventListener.Get(m_uniqueSkill.gameObject);
			listener.parameter = skill;
			listener.onClick = OnClick_UniqueSkill;
		}
		else
		{
			icon.spriteName = "";
		}
	}

	/// <summary>
	/// First resets every slot to empty: name "0", blank sprite, and a uint slot number (1-based)
	/// as parameter, with the lock set from IsActiveSlotOpen. Then it overlays equipped skills from
	/// the initiative table, whose entries are 1-based. An entry goes to child i-1 by its position
	/// in the table, and its SkillSlotInfo replaces the uint parameter. OnClick_EquipSkill uses
	/// that parameter type to tell an empty slot from an occupied one.
	/// </summary>
	private void InitEquipsSkill()
	{
		PelnoTra.LocalPlayer player = PelnoTra.LPersistentData.localPlayer;
		if (player == null)
		{
			return;
		}

		Transform skill = null;
		for (int i = 0; i < m_equipSkills.childCount; i++)
		{
			skill = m_equipSkills.GetChild(i);
			skill.name = "0";
			skill.GetComponent<UISprite>().spriteName = "";
			skill.Find("Lock").gameObject.SetActive(!player.skills.IsActiveSlotOpen((byte)(i + 1)));

			UIEventListener listener = UIEventListener.Get(skill.gameObject);
			listener.parameter = (uint)(i + 1);
			listener.onClick = OnClick_EquipSkill;
		}

		Common.DataTable data = player.skills.initiative;
		int equipCount = data.GetArrayCount();
		Network.Messages.SkillSlotInfo skillSlotInfo = null;
		SkillProtoClient skillProto = null;
		for (int i = 1; i <= equipCount; i++)
		{
			skillSlotInfo = data.Get<Network.Messages.SkillSlotInfo>(i);
			// Entries whose m_index is 5 are left out of the slot row.
			if (skillSlotInfo != null && skillSlotInfo.m_index != 5)
			{
				skill = m_equipSkills.GetChild(i - 1);
				skillProto = Singleton<SkillManager>.Instance.GetSkillProto(skillSlotInfo.m_skillID);
				skill.name = string.Format("{0}_{1}", skillSlotInfo.m_skillID, skillSlotInfo.m_index);
				UIResourPath.SetAllIcon(ResourceType.Skill, skill.GetComponent<UISprite>(), skillProto.m_baseData.SkillIcon.ToString());
				UIEventListener.Get(skill.gameObject).parameter = skillSlotInfo;
			}
		}
	}

	/// <summary>
	/// Fills the detail pane for m_select and clears its "new" flag. The current upgrade row is
	/// looked up at the skill's level, with level 0 read as 1, and the next row comes back through
	/// the ref argument. isOpendByLevel is true while the skill is still locked. The top level is
	/// the number of upgrade rows, but at least 1.
	/// </summary>
	private void SetSelectSkillInfo()
	{
		if (m_select == null)
		{
			return;
		}

		SkillProtoShow skill = UIEventListener.Get(m_select).parameter as SkillProtoShow;
		if (skill == null)
		{
			return;
		}

		Singleton<SkillPanelLogic>.Instance.SetSkillMaskOld((int)skill.m_skillID);
		ResetSkillPrompts(m_select);

		Database.Cfgplayer_skills_upgrading nextupgrading = null;
		Database.Cfgplayer_skills_upgrading curupgrading = Database.Cfgplayer_skills_upgrading.GetByIdAndLevel((int)skill.m_skillID, skill.m_level > 0 ? (int)skill.m_level : 1, ref nextupgrading);

		bool isOpendByLevel = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level) < skill.m_baseLevel;
		int maxSkillLv = Mathf.Max(1, Database.Cfgplayer_skills_upgrading.GetById((int)skill.m_skillID).Count);
		// Example: skill at level 3 with 10 rows, the player at 35, and the next row requiring 40.
		// The skill is not max, activeLevelUpCost is false, so cost and upgrade are hidden and the
		// condition label shows 40.
		bool isMaxLevel = !isOpendByLevel && (skill.m_level == maxSkillLv || curupgrading == null);

		bool activeLevelUpCost = !isOpendByLevel && !isMaxLevel && nextupgrading.player_level <= PelnoTra.LPersistentData.localPlayer.GetProp_Level();

		UIResourPath.SetAllIcon(ResourceType.Skill, m_skillIcon, skill.m_skillIcon);
		m_name.text = skill.m_skillName;

		m_level.text = skill.m_level + "/" + maxSkillLv;

		m_distace.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.skill_length), skill.m_distance);
		m_lock.SetActive(isOpendByLevel);
		m_openLevel.gameObject.SetActive(isOpendByLevel);
		m_max.SetActive(isMaxLevel);
		m_curDesc.gameObject.SetActive(!isOpendByLevel);
		m_curCD.gameObject.SetActive(!isOpendByLevel);
		m_nextDesc.gameObject.SetActive(!isMaxLevel);
		m_nextCD.gameObject.SetActive(!isMaxLevel);
		m_cost.gameObject.SetActive(!isOpendByLevel && !isMaxLevel && activeLevelUpCost);
		m_upLevel.SetActive(!isOpendByLevel && !isMaxLevel && activeLevelUpCost);
		if (m_upLevel.activeSelf)
		{
			m_upLevel.transform.Find("Prompts").gameObject.SetActive(Singleton<SkillManager>.Instance.SkillCanUpLevel(skill.m_skillID) || Singleton<SkillPanelLogic>.Instance.GetSkillNew((int)skill.m_skillID));
		}
		m_levelUpCodition.gameObject.SetActive(!isOpendByLevel && !isMaxLevel && !activeLevelUpCost);
		m_level.gameObject.SetActive(!isOpendByLevel);

        noget.SetActive(isOpendByLevel);

        m_level.gameObject.SetActive(!isOpendByLevel);

        // While locked, the "next" fields preview the first level's row, so the player sees what
        // unlocking gives. The equip view is closed because a locked skill cannot be equipped.
        if (isOpendByLevel)
		{
			m_openLevel.text = skill.m_baseLevel.ToString();

			if (curupgrading != null)
			{
				m_nextDesc.text = curupgrading.describe;
			}
			else
			{
				m_nextDesc.text = skill.m_skillDesc;
			}
			// m_cd is divided by 1000 and shown with one decimal, e.g. 2500 becomes "2.5S". The
			// same value is shown for current and next.
			m_nextCD.text = (skill.m_cd / 1000.0f).ToString("0.0") + "S";
			if (curupgrading != null && curupgrading.listCurrency != null && curupgrading.listCurrency.Count > 0)
			{
				m_cost.text = curupgrading.listCurrency[0].count.ToString();
				UIResourPath.SetMoneyIcon((WealthType)curupgrading.listCurrency[0].ID, m_costIcon);
			}

			if (m_isShowEquipSkills)
			{
				OnClick_ShowEquis(null);
			}
			m_equip.SetActive(false);
		}
		else
		{
			if (isMaxLevel)
			{
				if (curupgrading != null)
				{
					m_curDesc.text = curupgrading.describe;
				}
				else
				{
					m_curDesc.text = skill.m_skillDesc;
				}

				m_curCD.text = (skill.m_cd / 1000.0f).ToString("0.0") + "S";
			}
			else
			{
				m_curDesc.text = curupgrading.describe;
				m_curCD.text = (skill.m_cd / 1000.0f).ToString("0.0") + "S";

				m_nextDesc.text = nextupgrading.describe;
				m_nextCD.text = (skill.m_cd / 1000.0f).ToString("0.0") + "S";

				if (activeLevelUpCost && nextupgrading.listCurrency != null && nextupgrading.listCurrency.Count > 0)
				{
					m_cost.text = nextupgrading.listCurrency[0].count.ToString();
					UIResourPath.SetMoneyIcon((WealthType)nextupgrading.listCurrency[0].ID, m_costIcon);
				}
				else
				{
					m_levelUpCodition.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.skillPanelLvCondtion), nextupgrading.player_level);
				}
			}
		}
	}

	/// <summary>
	/// Linear scan of initiative entries 1..count. Unlike InitEquipsSkill, it also matches entries
	/// whose m_index is 5.
	/// </summary>
	private bool CheckSkillEquiped(uint skillID)
	{
		PelnoTra.LocalPlayer player = PelnoTra.LPersistentData.localPlayer;
		if (player == null)
		{
			return false;
		}
		Common.DataTable data = player.skills.initiative;
		if (data == null)
		{
			return false;
		}
		int equipCount = data.GetArrayCount();
		Network.Messages.SkillSlotInfo skillSlotInfo = null;
		for (int i = 1; i <= equipCount; i++)
		{
			skillSlotInfo = data.Get<Network.Messages.SkillSlotInfo>(i);
			if (skillSlotInfo != null && skillSlotInfo.m_skillID == skillID)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The "skillpoints_reset" config array holds: [0] the level at which the button appears, [1]
	/// the level up to which reset is free (also used by OnClick_ResetPoint), and [2] the cost. The
	/// limit label shows while the player is at or below [1].
	/// </summary>
	private void SetResetPointState()
	{
		if (PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level) >= Database.Cfgglobalsetup.GetIntArray("skillpoints_reset")[0])
		{
			m_resetPoint.SetActive(true);
			int resetLimitLv = Database.Cfgglobalsetup.GetIntArray("skillpoints_reset")[1];
			UILabel resetLimitLvLabel = m_resetPoint.transform.Find("LimitLv").GetComponent<UILabel>();
			resetLimitLvLabel.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.skillpoints_reset_1), resetLimitLv);
			resetLimitLvLabel.gameObject.SetActive(PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level) <= resetLimitLv);
			// The button's enabled state depends on m_usePoint's text, which SetSkillPoint writes
			// just before calling this.
			m_resetPoint.transform.GetComponent<UIButton>().enabled = !m_usePoint.text.Equals("");
		}
		else
		{
			m_resetPoint.SetActive(false);
		}
	}

	/// <summary>
	/// Total points are the sum of Index62 over growth rows 1..level, and used points are total
	/// minus left. Example: rows giving 1, 2 and 2 at level 3 give 5 in total; with 2 left, 3 are
	/// used. A growth row must exist for every level up to the given one.
	/// </summary>
	private void SetSkillPoint(int level, ulong leftPoint)
	{
		int totalPoint = 0;
		Database.CfgIndexGrowth indexGrowth = null;
		for (int i = 1; i <= level; i++)
		{
			indexGrowth = Database.CfgIndexGrowth.Get(i);
			totalPoint += indexGrowth.Index62;
		}
		m_usePoint.text = (totalPoint - (int)leftPoint).ToString();
		m_leftPoint.text = leftPoint.ToString();

		SetResetPointState();
	}

	/// <summary>
	/// Returns early for buttons whose parameter is not a SkillProtoShow, such as equip slots.
	/// </summary>
	void ResetSkillPrompts(GameObject go)
	{
		SkillProtoShow skill = UIEventListener.Get(go).parameter as SkillProtoShow;
		if (skill == null)
		{
			return;
		}

		go.transform.Find("Prompts").gameObject.SetActive(Singleton<SkillManager>.Instance.SkillCanUpLevel(skill.m_skillID) || Singleton<SkillPanelLogic>.Instance.GetSkillNew((int)skill.m_skillID));
	}

	/// <summary>
	/// Recomputes hints on active normal and assist buttons and on the unique button, because one
	/// upgrade can change which skills are affordable.
	/// </summary>
	private void ResetAllSkillPrompts()
	{
		Transform go = null;
		SkillProtoShow skill;
		for (int i = 0; i < m_normalSkillList.childCount; i++)
		{
			go = m_normalSkillList.GetChild(i);
			if (go.gameObject.activeSelf)
			{
				skill = UIEventListener.Get(go.gameObject).parameter as SkillProtoShow;
				if (skill != null)
				{
					go.Find("Prompts").gameObject.SetActive(Singleton<SkillManager>.Instance.SkillCanUpLevel(skill.m_skillID) || Singleton<SkillPanelLogic>.Instance.GetSkillNew((int)skill.m_skillID));
				}
			}
		}
		for (int i = 0; i < m_assistSkillList.childCount; i++)
		{
			go = m_assistSkillList.GetChild(i);
			if (go.gameObject.activeSelf)
			{
				skill = UIEventListener.Get(go.gameObject).parameter as SkillProtoShow;
				if (skill != null)
				{
					go.Find("Prompts").gameObject.SetActive(Singleton<SkillManager>.Instance.SkillCanUpLevel(skill.m_skillID) || Singleton<SkillPanelLogic>.Instance.GetSkillNew((int)skill.m_skillID));
				}
			}
		}

		skill = UIEventListener.Get(m_uniqueSkill.gameObject).parameter as SkillProtoShow;
		if (skill != null)
		{
			m_uniqueSkill.Find("Prompts").gameObject.SetActive(Singleton<SkillManager>.Instance.SkillCanUpLevel(skill.m_skillID) || Singleton<SkillPanelLogic>.Instance.GetSkillNew((int)skill.m_skillID));
		}
	}

	/// <summary>
	/// The callback runs later; if the widget was destroyed meanwhile, or the result is not a
	/// Texture2D, the loaded object is unloaded instead of assigned.
	/// </summary>
	private void _LoadTexture(UITexture bgTexture, string path)
	{
		TextureLoader.AsyncLoadTexture(path, (retObject) =>
		{
			Texture2D bgTexture2D = retObject as Texture2D;
			if (bgTexture != null && bgTexture2D != null)
			{
				bgTexture.mainTexture = bgTexture2D;
			}
			else
			{
				TextureLoader.UnloadTexture(ref bgTexture2D);
			}
		});
	}

	#endregion

	#region Callback

	/// <summary>
	/// Reacts only to skill-point changes of the local player, using the current level to recompute
	/// used and left points.
	/// </summary>
	public void CharacterAttributeChanged(PelnoTra.Character owner, RolebaseAttribute type, ulong value)
	{
		if (!hasLoaded)
		{
			return;
		}

		if (owner != null && owner.IsLocalPlayer() && type == RolebaseAttribute.PriProp_SkillPoint)
		{
			SetSkillPoint(owner.props.GetBaseProp<int>(RolebaseAttribute.Level), value);
		}
	}

	/// <summary>
	/// Reacts only to level changes of the local player; value is taken as the new level, and
	/// relativeValue is not read.
	/// </summary>
	public void CharacterAttributeChanged(PelnoTra.Character owner, RolebaseAttribute type, int value, bool relativeValue)
	{
		if (!hasLoaded)
		{
			return;
		}

		if (owner != null && owner.IsLocalPlayer() && type == RolebaseAttribute.Level)
		{
			SetSkillPoint(value, owner.props.GetBaseProp<ulong>(RolebaseAttribute.PriProp_SkillPoint));
		}
	}

	/// <summary>
	/// Unloads any previous effect before playing a new one, so at most one upgrade effect id is
	/// held.
	/// </summary>
	public void ShowImproveVfx(Vector3 pos)
	{
		if (!hasLoaded)
		{
			return;
		}

		if (vfxID != 0)
		{
			Singleton<PelroTo.VFXManager>.Instance.Unload(vfxID);
		}
		vfxID = Singleton<PelroTo.VFXManager>.Instance.PlayAt("ui/vfx_25_90", pos, PelroTo.LayerUtils.UITop, null, 1f, 1f, false, true);
	}

	/// <summary>
	/// Updates the label and cached level only when the reply matches the selected skill, then
	/// redraws the detail pane. The hints on all buttons are refreshed either way.
	/// </summary>
	private void SkillUpCallBack(Network.Messages.GS2U_SkillInfo msg)
	{
		SkillProtoShow skill = UIEventListener.Get(m_select).parameter as SkillProtoShow;
		if (skill != null && skill.m_skillID == msg.m_id)
		{
			m_select.transform.Find("Level").GetComponent<UILabel>().text = msg.m_level.ToString();
			skill.m_level = msg.m_level;
			ShowImproveVfx(m_select.transform.position);

			SetSelectSkillInfo();
		}

		ResetAllSkillPrompts();
	}

	/// <summary>
	/// A reset can change every skill level and the point totals, so the whole panel is rebuilt.
	/// </summary>
	private void ResetSkillPointCallBack()
	{
		InitSkills();
	}

	/// <summary>
	/// Index is the 1-based slot number. The same slot and skill in both new and old values means a
	/// removal, so the slot goes back to empty with a uint parameter. Otherwise the slot takes the
	/// skill's icon and its SkillSlotInfo read from initiative.
	/// </summary>
	private void EquipSkillCallBack(uint index, uint oldIndex, uint oldSkillID, uint skillID)
	{
		Transform indexSkill = m_equipSkills.GetChild((int)index - 1);
		if (index == oldIndex && skillID == oldSkillID)
		{
			indexSkill = m_equipSkills.GetChild((int)index - 1);
			indexSkill.name = "0";
			indexSkill.GetComponent<UISprite>().spriteName = "";
			UIEventListener.Get(indexSkill.gameObject).parameter = index;

			UpdateSkillEquipFlag(false, skillID);

			return;
		}

		PelnoTra.LocalPlayer player = PelnoTra.LPersistentData.localPlayer;
		SkillProtoClient skillProto = Singleton<SkillManager>.Instance.GetSkillProto(skillID);
		Network.Messages.SkillSlotInfo skillSlot = player.skills.initiative.Get<Network.Messages.SkillSlotInfo>((int)index);

		indexSkill.name = string.Format("{0}_{1}", skillID, index);
		UIResourPath.SetAllIcon(ResourceType.Skill, indexSkill.GetComponent<UISprite>(), skillProto.m_baseData.SkillIcon.ToString());
		UIEventListener.Get(indexSkill.gameObject).parameter = skillSlot;

		UpdateSkillEquipFlag(true, skillID);
	}

	/// <summary>
	/// Looks up by the name InitSkills gave the button, so only normal-list buttons get an equipped
	/// mark.
	/// </summary>
	private void UpdateSkillEquipFlag(bool show, uint skillID)
	{
		Transform skillBtn = m_normalSkillList.Find(skillID.ToString());
		if (skillBtn != null)
		{
			skillBtn.Find("Equiped").gameObject.SetActive(show);
		}
	}
	#endregion

	#region Ok Btn

	/// <summary>
	/// Leaves the detail or equip view as it was and shows the equip toggle, since normal skills
	/// can be equipped.
	/// </summary>
	private void OnClick_NormalSkill(GameObject go)
	{
		if (m_select != null)
		{
			m_select.transform.Find("Select").gameObject.SetActive(false);
		}
		m_select = go;
		m_select.transform.Find("Select").gameObject.SetActive(true);
		m_equip.SetActive(true);
		SetSelectSkillInfo();
	}

	/// <summary>
	/// Assist skills have no equip action: the equip view is closed, the toggle hidden and the
	/// detail shown.
	/// </summary>
	private void OnClick_AssistSkill(GameObject go)
	{
		if (m_select != null)
		{
			m_select.transform.Find("Select").gameObject.SetActive(false);
		}
		m_select = go;
		m_select.transform.Find("Select").gameObject.SetActive(true);

		if (m_isShowEquipSkills)
		{
			OnClick_ShowEquis(null);
		}
		m_equip.SetActive(false);
		m_Detail.SetActive(true);
		m_Equips.SetActive(false);
		SetSelectSkillInfo();
	}

	private void OnClick_UniqueSkill(GameObject go)
	{
		if (m_select != null)
		{
			m_select.transform.Find("Select").gameObject.SetActive(false);
		}
		m_select = go;
		m_select.transform.Find("Select").gameObject.SetActive(true);
		m_upLevel.SetActive(false);
		if (m_isShowEquipSkills)
		{
			OnClick_ShowEquis(null);
		}
		m_equip.SetActive(false);
		m_Detail.SetActive(true);
		m_Equips.SetActive(false);
		SetSelectSkillInfo();
	}

	/// <summary>
	/// Shows a confirm dialog whose text depends on whether the player is at or below the free
	/// level. The confirm action checks again at click time. Example: free level 60, cost 100,
	/// player 70 with 30 diamonds and 50 bound diamonds; 80 is below 100, so a prompt shows and
	/// nothing is sent. A successful reset returns through OnResetSkillPoint and triggers
	/// InitSkills.
	/// </summary>
	private void OnClick_ResetPoint(GameObject go)
	{
		if (PanelTool.IsInCross(true))
		{
			return;
		}

		int freeLv = Database.Cfgglobalsetup.GetIntArray("skillpoints_reset")[1];
		int cost = Database.Cfgglobalsetup.GetIntArray("skillpoints_reset")[2];
		ButtonInformation btnInfo1 = new ButtonInformation();
		btnInfo1.buttonName = Locale.TextManager.GetText_S(Locale.TextDef.skillpoints_reset_6);
		btnInfo1.buttonFunc = () =>
		{
			PelnoTra.RolePropertyComponent props = PelnoTra.LPersistentData.props;
			if (props.GetBaseProp<int>(RolebaseAttribute.Level) > freeLv && props.GetBaseProp<int>(RolebaseAttribute.Diamond) + props.GetBaseProp<int>(RolebaseAttribute.BindDiamond) < cost)
			{
				Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, string.Format(Locale.TextManager.GetText_S(Locale.TextDef.recharge_monthcard_buy_diamond_not_enought), cost), null, null, 0, MsgPriority.Low, true, true);
				return;
			}

			Network.Messages.U2GS_ResetSkill req = new Network.Messages.U2GS_ResetSkill();
			Network.Networker.Instance.SendMessage(req);
		};
		ButtonInformation btnInfo2 = new ButtonInformation();
		btnInfo2.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();
		btnInfo2.buttonFunc = null;

		string msg = "";
		if (PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level) <= freeLv)
		{
			msg = Common.StringUtils.CombineString(string.Format(Locale.TextManager.GetText_S(Locale.TextDef.skillpoints_reset_2), freeLv) + "\n", Locale.TextManager.GetText_S(Locale.TextDef.skillpoints_reset_3));
		}
		else
		{
			msg = msg = Common.StringUtils.CombineString(string.Format(Locale.TextManager.GetText_S(Locale.TextDef.skillpoints_reset_4), cost) + Locale.TextManager.GetText_S(Locale.TextDef.consumetype_103) + "\n", Locale.TextManager.GetText_S(Locale.TextDef.skillpoints_reset_5) + "\n", Locale.TextManager.GetText_S(Locale.TextDef.skillpoints_reset_3));
		}

		Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, msg, btnInfo1, btnInfo2);
	}

	/// <summary>
	/// Reads the level from SkillManager's proto, not from the button's SkillProtoShow, to find the
	/// next upgrade row. Checks stop at the first failure, in this order: no next row, player
	/// level, skill points against skillcoin_cost, each currency, then each item. A missing item
	/// opens the item jump panel instead of a prompt, and items with no config entry are skipped.
	/// </summary>
	private void OnClick_UpSkill(GameObject go)
	{
		if (PanelTool.IsInCross(true))
		{
			return;
		}

		SkillProtoShow skill = UIEventListener.Get(m_select).parameter as SkillProtoShow;

		if (skill == null)
		{
			return;
		}

		SkillProtoClient skillProto = Singleton<SkillManager>.Instance.GetSkillProto(skill.m_skillID);
		int playerLevel = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level);
		Database.Cfgplayer_skills_upgrading nextUpgrading = null;
		Database.Cfgplayer_skills_upgrading.GetByIdAndLevel((int)skill.m_skillID, (int)skillProto.m_level, ref nextUpgrading);
		if (nextUpgrading == null)
		{
			Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.skill_up_text3), null, null, 0, MsgPriority.Low, true, true);
			return;
		}

		if (nextUpgrading.player_level > playerLevel)
		{
			Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, string.Format(Locale.TextManager.GetText_S(Locale.TextDef.marriage_level), nextUpgrading.player_level), null, null, 0, MsgPriority.Low, true, true);
			return;
		}

		if ((ulong)nextUpgrading.skillcoin_cost > PelnoTra.LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.PriProp_SkillPoint))
		{
			Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.skill_notice3), null, null, 0, MsgPriority.Low, true, true);
			return;
		}

		for (int i = 0; i < nextUpgrading.listCurrency.Count; i++)
		{
			if (Goods.BackpackInfoManager.GetItemNum(1, nextUpgrading.listCurrency[i].ID, true) < nextUpgrading.listCurrency[i].count)
			{
				Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, string.Format(Locale.TextManager.GetText_S(Locale.TextDef.notEnough), RoleDefine.GetNameOfWealthyType(nextUpgrading.listCurrency[i].ID)), null, null, 0, MsgPriority.Low, true, true);
				return;
			}
		}

		for (int i = 0; i < nextUpgrading.listItem.Count; i++)
		{
			Database.Cfgplayer_skills_upgrading.Node item = nextUpgrading.listItem[i];
			Database.Cfgitem cfgItem = Database.Cfgitem.GetFromDict(item.ID);
			if (cfgItem != null)
			{
				if (Singleton<Goods.BackpackInfoManager>.Instance.GetItemCountInBag(cfgItem.id) < item.count)
				{
					ItemJumpPanel.ItemJump(cfgItem.id, Common.UIPanelName.PlayerInfoPanel);
					return;
				}
			}
		}

		// The reply arrives through OnSkillUp and is handled by SkillUpCallBack.
		Network.Messages.U2GS_UpSkill req = new Network.Messages.U2GS_UpSkill();
		req.m_id = skill.m_skillID;
		req.m_type = 1;
		Network.Networker.Instance.SendMessage(req);
	}

	/// <summary>
	/// Flips between the detail and equip views and the matching button text; inside a cross-server
	/// context it returns without flipping.
	/// </summary>
	private void OnClick_ShowEquis(GameObject go)
	{
		if (PanelTool.IsInCross(true))
		{
			return;
		}

		m_isShowEquipSkills = !m_isShowEquipSkills;
		m_Detail.SetActive(!m_isShowEquipSkills);
		m_Equips.SetActive(m_isShowEquipSkills);
		m_equipText.SetActive(!m_isShowEquipSkills);
		m_backText.SetActive(m_isShowEquipSkills);
	}

	/// <summary>
	/// Throttled to one click per 0.2s; locked slots, locked skills and skills still cooling down
	/// are rejected. It then builds a remove/add sequence that handles moves and swaps. Example:
	/// the selected skill sits in slot 2 and slot 4 holds skill B. The sequence removes the
	/// selected skill from 2, removes B from 4, adds B to 2, and adds the selected skill to 4.
	/// </summary>
	private void OnClick_EquipSkill(GameObject go)
	{
		if (!OperateCD.OpCdHandle((byte)OperateCD.OperateCode.OPDefault, false, 0.2f))
		{
			return;
		}

		PelnoTra.LocalPlayer player = PelnoTra.LPersistentData.localPlayer;
		if (player == null)
		{
			return;
		}

		if (go.transform.Find("Lock").gameObject.activeSelf)
		{
			Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.skill_unlocktext1), null, null, 0, MsgPriority.Low, true, true);
			return;
		}

		Network.Messages.SkillSlotInfo oldSkill = UIEventListener.Get(go).parameter as Network.Messages.SkillSlotInfo;
		SkillProtoShow sameSkill = UIEventListener.Get(m_select).parameter as SkillProtoShow;
		if (sameSkill.m_baseLevel > PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level))
		{
			return;
		}

		if (player.skills.GetSkillCD((int)sameSkill.m_skillID) > 0)
		{
			Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.skill_setCool), null, null, 0, MsgPriority.Low, true, true);
			return;
		}

		uint sameOldIndex = player.skills.GetSlotIndexBySkillID(sameSkill.m_skillID);
		if (sameOldIndex != 0)
		{
			Singleton<SkillPanelLogic>.Instance.SendReomveSkillFromSlot(sameSkill.m_skillID, sameOldIndex);
		}

		uint addSkillIndex = 0;
		if (oldSkill != null)
		{
			Singleton<SkillPanelLogic>.Instance.SendReomveSkillFromSlot(oldSkill.m_skillID, oldSkill.m_index);
			addSkillIndex = oldSkill.m_index;
			if (sameOldIndex > 0)
			{
				Singleton<SkillPanelLogic>.Instance.SendAddSkillToSlot(oldSkill.m_skillID, sameOldIndex);
			}
		}
		else
		{
			// An empty slot's parameter is the boxed uint slot number set by InitEquipsSkill or
			// EquipSkillCallBack.
			addSkillIndex = (uint)(UIEventListener.Get(go).parameter);
		}

		Singleton<SkillPanelLogic>.Instance.SendAddSkillToSlot(sameSkill.m_skillID, addSkillIndex);
	}
	#endregion
}
