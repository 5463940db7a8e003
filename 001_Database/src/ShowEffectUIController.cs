/*
 * Queues UI effect requests and plays them one at a time from an externally driven Update, waiting
 * each request's own delay before the next one. Each request's type selects a visual effect, a
 * sound or a panel animation. Ids of spawned effects are kept so that opening a loading panel
 * unloads them. QuitGame empties the queue and blocks new requests until Init is called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Common;
using BrameroResources;

/// <summary>
/// Describes one queued effect. type picks the branch, m_pos is used by TaskCompleted, character by
/// LevelUp and ForceChange, and bute and value by ForceChange. m_waitTime is the delay before the
/// next request may play.
/// </summary>
public class ShowEffectNeedInfo
{
    public ShowType type;
    public Goods.EquipInfo equipInfo;
    public ShowOneModel m_model;
    public Vector3 m_pos;
    public PelnoTra.Character character;
    public RolebaseAttribute bute;
    public ulong value;
    public Action onBegin;
    public Action onEnd;
    public float m_waitTime = 0.5f;
}

/// <summary>
/// 特效播放控制
/// </summary>
public class ShowEffectUIController
{
    static ShowEffectUIController _instance;
    LinkedList<ShowEffectNeedInfo> m_showTypeList = new LinkedList<ShowEffectNeedInfo>();
    float m_initTime;
    float m_waitTime = 0.5f;
    ShowEffectNeedInfo m_ShowEffectNeedInfo;
    bool m_ShowNextEffectTime;
    bool isQuitGame;
    List<uint> m_lstEffectIds = new List<uint>();

    /// <summary>
    /// Runs once, because Instance creates a single object. From then on, opening a loading panel
    /// unloads every recorded effect.
    /// </summary>
    private ShowEffectUIController()
    {
        Game.Sig.scene.slot_OpenLoadingPanel += StopPlayEffect;
    }
    public static ShowEffectUIController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ShowEffectUIController();
            }
            return _instance;
        }
    }

    public void AddShowType(ShowEffectNeedInfo type)
    {
        if (isQuitGame)
            return;
        m_showTypeList.AddLast(type);
    }

    /// <summary>
    /// Puts the request at the head so that it plays next. This path does not check isQuitGame.
    /// </summary>
    public void AddShowFisrt(ShowEffectNeedInfo type)
    {
        m_showTypeList.AddFirst(type);
    }

    /// <summary>
    /// Returns the live queue, so any changes callers make affect what plays.
    /// </summary>
    public LinkedList<ShowEffectNeedInfo> GetShowEffectList()
    {
        return m_showTypeList;
    }

    public void QuitGame()
    {
        m_showTypeList.Clear();
        m_ShowEffectNeedInfo = null;
        isQuitGame = true;
    }

    public void Init()
    {
        isQuitGame = false;
        m_ShowNextEffectTime = false;
    }

    public void ShowEffect()
    {
        ShowEffectNeedInfo obj = m_ShowEffectNeedInfo;
        if (m_ShowEffectNeedInfo == null || isQuitGame)
            return;

        // RemoveFirst assumes the request being shown is still at the head of the queue, which
        // holds when Update has just read First.
        m_showTypeList.RemoveFirst();
        uint vid = 0;
        switch (m_ShowEffectNeedInfo.type)
        {
            case ShowType.TaskCompleted:
                vid = Singleton<PelroTo.VFXManager>.Instance.PlayAt("eternal/g_4", obj.m_pos); 
                m_lstEffectIds.Add(vid);
                //任务完成
                EventSound.play(EventSound.TEvent.MissionFinish, false);
                break;
            case ShowType.LevelUp:
                PelroTo.VFX.VFXHelper.PlayEntitySlotVFX(obj.character, "other/vfx_26_5", PelroTo.SlotTool.Slot.PELVIS, out vid, true);
                m_lstEffectIds.Add(vid);
                break;
            case ShowType.ChapterCompleted:
                EventSound.play(EventSound.TEvent.PhaseFinish, false);
                vid = Singleton<PelroTo.VFXManager>.Instance.PlayAt("eternal/g_8", new Vector3(0f, 0f, 0f), PelroTo.LayerUtils.UITop);
                m_lstEffectIds.Add(vid);
                break;
            case ShowType.ForceChange:
                ForceChangePanel panel = UIManager.Instance.FindUISceneByType<ForceChangePanel>(false);
                if (panel != null)
                    panel.PlayForceChange(m_ShowEffectNeedInfo.character, m_ShowEffectNeedInfo.bute, m_ShowEffectNeedInfo.value);
                break;
            default:
                break;
        }
        // Clearing the flag lets a later Update pick the new head once time passes m_initTime.
        m_ShowNextEffectTime = false;
    }

    public void Update(float time)
    {
        // Example: at time 10.0 with a wait of 0.5, the head plays at once and m_initTime becomes
        // 10.5. The next request then plays on the first Update whose time is above 10.5.
        if (m_showTypeList.Count > 0 && m_initTime < time)
        {
            if (!m_ShowNextEffectTime)
            {
                m_ShowNextEffectTime = true;
                m_ShowEffectNeedInfo = m_showTypeList.First.Value;
                m_waitTime = m_ShowEffectNeedInfo.m_waitTime;
                m_initTime = time + m_waitTime;
            }
            ShowEffect();
        }
    }

	private void StopPlayEffect()
	{
		for (int index = 0; index < m_lstEffectIds.Count; ++index)
		{
			Singleton<PelroTo.VFXManager>.Instance.Unload(m_lstEffectIds[index]);
		}
		m_lstEffectIds.Clear();
	}
}
