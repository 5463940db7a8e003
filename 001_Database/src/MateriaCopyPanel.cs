/*
 * Shows the in-dungeon status of a material copy: the round title, the monster kill count, a
 * health bar, the material amount and three upgradeable towers. MaterialCopyManager opens it with
 * a GS2U_MaterialInfo, which Open passes to setData. Tower replies reach upgradeDefense and
 * chapter updates reach ReffushChapterInfo, and each of these redraws the panel through initPanel.
 * initPanel reads m_spList and m_specialinstancehealth, which OnUIResLoaded fills, so the
 * resources must be loaded before data is applied.
 */
using Database;
using PelnoTra;
using JsonFx.Json;
using Locale;
using Network;
using Network.Messages;
using System;
using UnityEngine;
using Common;

public class MateriaCopyPanel : UIScene
{
	private UILabel m_Title;
	private UILabel m_MonsterName;
	private UILabel m_MonsterNum;
	private UIProgressBar m_Progress;
	private Transform m_Gather;
	private Transform m_Hurt;
	private Transform m_Cure;
	private UILabel m_Money;
    private UILabel m_hpNumber;        //怪血量
	private GS2U_MaterialInfo m_materialInfo;
	private chapterInfo m_chapterInfo;
	private RolePropertyComponent m_props;
	private Cfgspecialinstance[] m_spList;
	/// <summary>
	/// Maximum for the health bar, taken from the first entry of the specialinstancehealth setting;
	/// it stays 0 when that setting is empty.
	/// </summary>
	private int m_specialinstancehealth;
	/// <summary>
	/// Time.time before which tower clicks are ignored; each handled click pushes it 0.5 s ahead.
	/// </summary>
	private float waitTime;
	/// <summary>
	/// Set when an upgrade is confirmed and cleared either by a 2 s timer or by upgradeDefense, so
	/// the upgrade effect plays only for a reply that arrives within that window.
	/// </summary>
	private bool needVfx;
	/// <summary>
	/// Handle of the pending 2 s timer. It is removed before a new one is set, so repeated
	/// confirmations don't stack timers.
	/// </summary>
	private int autoTimer;
	private const string vfxPath = "ui/vfx_25_100";

	/// <summary>
	/// Reuses an open instance by reactivating its root, or else opens the scene. In both cases the
	/// message is applied through setData, so a repeated GS2U_MaterialInfo refreshes the same
	/// panel.
	/// </summary>
	public static MateriaCopyPanel Open(GS2U_MaterialInfo msg)
	{
		MateriaCopyPanel panel = Common.UIManager.Instance.FindUISceneByType<MateriaCopyPanel>();
		if (panel == null)
		{
			panel = Common.UIManager.Instance.OpenScene<MateriaCopyPanel>(
				"UI/Panel/MaterialCopy/MateriaCopyPanel",
				false,
				true
			);
		}
		else
		{
			panel.rootGameObject.SetActive(true);
		}
		panel.setData(msg);
		return panel;
	}

	protected override void OnUIResLoaded()
	{
		m_Title = this.rootGameObject.transform.Find("Anchor/MateriaAnchor/Title/Name").GetComponent<UILabel>();
		m_MonsterName = this.rootGameObject.transform.Find("Anchor/MateriaAnchor/Monster/Name").GetComponent<UILabel>();
		m_MonsterNum = this.rootGameObject.transform.Find("Anchor/MateriaAnchor/Monster/Number").GetComponent<UILabel>();
		m_Progress = this.rootGameObject.transform.Find("Anchor/MateriaAnchor/Monster/Progress").GetComponent<UIProgressBar>();

		m_Gather = this.rootGameObject.transform.Find("Anchor/MateriaAnchor/Tower/Gather");
		m_Hurt = this.rootGameObject.transform.Find("Anchor/MateriaAnchor/Tower/Hurt");
		m_Money = this.rootGameObject.transform.Find("Anchor/MateriaAnchor/Money/Number").GetComponent<UILabel>();
		m_Cure = this.rootGameObject.transform.Find("Anchor/MateriaAnchor/Tower/Cure");
        m_hpNumber = this.rootGameObject.transform.Find("Anchor/MateriaAnchor/Monster/hpNumber").GetComponent<UILabel>();
		// All three tower buttons share one handler, which reads the clicked tower from the
		// towerInfo that initPanel stores as each listener's parameter.
		UIEventListener.Get(m_Hurt.gameObject).onClick = this.btnUpHurtHandler;
		UIEventListener.Get(m_Cure.gameObject).onClick = this.btnUpHurtHandler;
		UIEventListener.Get(m_Gather.gameObject).onClick = this.btnUpHurtHandler;
		this.rootTransform.Find("Anchor").GetComponent<UIAnchor>().uiCamera = Common.UIManager.Instance.camera;
		if (LPersistentData.props != null)
		{
			m_props = LPersistentData.props;
			// Starting value only; initPanel overwrites this label with the chapter's material
			// value.
			m_Money.text = m_props.GetBaseProp<ulong>(RolebaseAttribute.PriProp_MaterialValue).ToString();
		}

		m_spList = Cfgspecialinstance.GetAll();
		int[] healths = Cfgglobalsetup.GetIntArray("specialinstancehealth");
		if (healths.Length > 0)
		{
			m_specialinstancehealth = healths[0];
		}
	}


	private void btnUpHurtHandler(GameObject go)
	{
		// Clicks within 0.5 s of the last handled one are dropped. The timestamp is updated even
		// when the button has no tower data yet.
		if (this.waitTime < Time.time)
		{
			towerInfo tf = go.GetComponent<UIEventListener>().parameter as towerInfo;
			if (tf != null)
			{
				ButtonInformation confirmButton = new ButtonInformation();
				confirmButton.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
				// Confirm cancels any earlier effect timer, arms needVfx and sends the upgrade
				// request. upgradeDefense plays the effect only if the reply comes before the
				// timer clears the flag.
				confirmButton.buttonFunc = delegate()
				{
					TimerUtil.RemoveTimeOut(this.autoTimer);
					this.needVfx = true;
					this.autoTimer = TimerUtil.SetTimeOut(2f, delegate()
					{
						if (this.needVfx)
						{
							this.needVfx = false;
						}
					});
					U2GS_UpTower msg = new U2GS_UpTower();
					msg.m_dataID = tf.m_dataID;
					msg.m_type = tf.m_type;
					Networker.Instance.SendMessage(msg);
				};
				ButtonInformation cancelButton = new ButtonInformation();
				cancelButton.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
				cancelButton.buttonFunc = null;
				// The cost is the second column of the row for the tower's current level, in the
				// first config whose id matches the map. For example, a type-1 tower at level 2
				// reads levelup_1[1][1]. Types other than 1 and 2 use levelup_3, and m_level must
				// be at least 1. If no config matches, the prompt shows 0.
				int costNum = 0;
				for (int i = 0; i < m_spList.Length; i++)
				{
					if (m_spList[i].id == m_materialInfo.m_mapID)
					{
						if (tf.m_type == 1u)
						{
							costNum = m_spList[i].levelup_1[(int)tf.m_level - 1][1];
						}
						else if (tf.m_type == 2u)
						{
							costNum = m_spList[i].levelup_2[(int)tf.m_level - 1][1];
						}
						else
						{
							costNum = m_spList[i].levelup_3[(int)tf.m_level - 1][1];
						}
						break;
					}
				}
				string messge = TextManager.GetText_S(TextDef.specialinstancelevelup);
				messge = string.Format(messge, costNum);
				Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, messge, confirmButton, cancelButton, 0, MsgPriority.Low, true, true);
			}
			this.waitTime = Time.time + 0.5f;
		}
	}

	public void setData(GS2U_MaterialInfo msg)
	{
		this.m_materialInfo = msg;
		this.m_chapterInfo = this.m_materialInfo.m_chapter;
		this.initPanel();
	}

	private void initPanel()
	{
		// The title comes from the config row for this map and current round (turn). A boss value
		// above 0 shows the boss texts; otherwise the round number is formatted into the title.
		// The loop doesn't stop at a match, so the last matching row decides.
		for (int i = 0; i < this.m_spList.Length; i++)
		{
			Cfgspecialinstance referenceConfig = this.m_spList[i];
			if (referenceConfig.id == m_materialInfo.m_mapID && referenceConfig.turn == m_chapterInfo.m_curChapter)
			{
				if (referenceConfig.boss > 0)
				{
					this.m_Title.text = TextManager.GetText_S(TextDef.specialinstancebattletitle);
					this.m_MonsterName.text = TextManager.GetText_S(TextDef.specialinstancebattlecontent2);
				}
				else
				{
					this.m_Title.text = string.Format(TextManager.GetText_S(TextDef.specialinstanceend5), this.m_chapterInfo.m_curChapter);
					this.m_MonsterName.text = TextManager.GetText_S(TextDef.specialinstancebattlecontent1);
				}
			}
		}
		this.m_MonsterNum.text = this.m_chapterInfo.m_curChapterMonsterKilled + "/" + this.m_chapterInfo.m_curChapterMonsterMax;
		// The fill ratio is head count over the configured maximum: 30 of 100 gives 0.3, and the
		// label below shows 30/100.
		this.m_Progress.value = (float)this.m_chapterInfo.m_headCount / m_specialinstancehealth;
		this.m_Money.text = this.m_chapterInfo.m_materialVal.ToString();
        this.m_hpNumber.text = string.Format("{0}/{1}", this.m_chapterInfo.m_headCount, m_specialinstancehealth);
		// Without a tower list the counters above are still refreshed, but the tower buttons keep
		// their earlier level, parameter and Up marker.
		if (this.m_materialInfo.m_towerList == null)
		{
			return;
		}
		// The material amount is parsed back from the label just set from m_materialVal, so that
		// value must fit an int.
		int materialAmount = int.Parse(this.m_Money.text);
		int levelUpCost = 0;
		// Each tower type maps to one button: 1 to Hurt, 2 to Cure and 3 to Gather; other types
		// are ignored. The Up marker shows when the material covers the next-level cost, which is
		// found as in btnUpHurtHandler but matching only the map id.
		for (int i = 0; i < this.m_materialInfo.m_towerList.Count; i++)
		{
			towerInfo towerInfo = this.m_materialInfo.m_towerList[i];
			if (towerInfo != null)
			{
				if (towerInfo.m_type == 1u)
				{
					for (int j = 0; j < m_spList.Length; j++)
					{
						if (m_spList[j].id == m_materialInfo.m_mapID)
						{
							levelUpCost = m_spList[j].levelup_1[(int)towerInfo.m_level - 1][1];
							break;
						}
					}
					this.m_Hurt.Find("Level").GetComponent<UILabel>().text = "lv." + towerInfo.m_level.ToString();
					this.m_Hurt.GetComponent<UIEventListener>().parameter = towerInfo;
					this.m_Hurt.Find("Up").gameObject.SetActive(materialAmount >= levelUpCost);
				}
				else if (towerInfo.m_type == 2u)
				{
					for (int j = 0; j < m_spList.Length; j++)
					{
						if (m_spList[j].id == m_materialInfo.m_mapID)
						{
							levelUpCost = m_spList[j].levelup_2[(int)towerInfo.m_level - 1][1];
							break;
						}
					}
					this.m_Cure.Find("Level").GetComponent<UILabel>().text = "lv." + towerInfo.m_level.ToString();
					this.m_Cure.GetComponent<UIEventListener>().parameter = towerInfo;
					this.m_Cure.Find("Up").gameObject.SetActive(materialAmount >= levelUpCost);
				}
				else if (towerInfo.m_type == 3u)
				{
					for (int j = 0; j < m_spList.Length; j++)
					{
						if (m_spList[j].id == m_materialInfo.m_mapID)
						{
							levelUpCost = m_spList[j].levelup_3[(int)towerInfo.m_level - 1][1];
							break;
						}
					}
					this.m_Gather.Find("Level").GetComponent<UILabel>().text = "lv." + towerInfo.m_level.ToString();
					this.m_Gather.GetComponent<UIEventListener>().parameter = towerInfo;
					this.m_Gather.Find("Up").gameObject.SetActive(materialAmount >= levelUpCost);
				}
			}
		}
	}

	/// <summary>
	/// Replaces the first tower entry of the same type. When needVfx is set, it plays the effect at
	/// that tower's button and clears the flag. It then redraws through initPanel. It needs the
	/// tower list from the earlier GS2U_MaterialInfo to be non-null.
	/// </summary>
	public void upgradeDefense(GS2U_TowerInfo msg)
	{
		for (int i = 0; i < this.m_materialInfo.m_towerList.Count; i++)
		{
			if (this.m_materialInfo.m_towerList[i].m_type == msg.m_info.m_type)
			{
				this.m_materialInfo.m_towerList[i] = msg.m_info;
				if (this.needVfx)
				{
					towerInfo info = msg.m_info;
					Vector3 center = default(Vector3);
					switch (info.m_type)
					{
					case 1:
						center = m_Hurt.transform.position;
						break;
					case 2:
						center = m_Cure.transform.position;
						break;
					case 3:
						center = m_Gather.transform.position;
						break;
					}
					Singleton<PelroTo.VFXManager>.Instance.PlayAt(vfxPath, center, PelroTo.LayerUtils.UITop, null, 1, 0.1f, false, true);
					this.needVfx = false;
				}
				break;
			}
		}
		this.initPanel();
	}

	/// <summary>
	/// Replaces only the chapter part, keeping the tower list and map id of the last
	/// GS2U_MaterialInfo. A null message or chapter is ignored.
	/// </summary>
	public void ReffushChapterInfo(GS2U_ChapterInfo msg)
	{
		if (msg != null && msg.m_chapter != null)
		{
			this.m_chapterInfo = msg.m_chapter;
			this.initPanel();
		}
	}

	/// <summary>
	/// Closes CopyProcessPanel on every update of this panel, so that panel cannot stay open
	/// alongside it.
	/// </summary>
	public override void OnUpdate()
	{
		CopyProcessPanel.Close();
	}
}
