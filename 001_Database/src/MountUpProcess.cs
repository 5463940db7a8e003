/*
 * Runs a timed progress bar for mounting up and reports how it ended through static state. Open
 * shows the panel and restarts the timer. OnUpdate widens the bar and closes it as finished when
 * time runs out, or as interrupted when the player enters combat. Death of the local player or a
 * drop in their HP also interrupts it. Callers poll IsEnd to learn when the panel is gone and
 * whether it was interrupted.
 */
using System;

using UnityEngine;

using Common;
using Object = UnityEngine.Object;
using PelnoTra;

/// <summary>
/// 上坐骑施法进度环
/// </summary>
class MountUpProcess : UIScene
{
    static private MountUpProcess s_panel = null;
    static private bool s_isTerminaled = false;

    protected float m_timer;
    protected float m_endTime = 1.0f;
    protected int m_oriLenght;
    protected UISprite m_process;
    protected int m_lpBlood = 0;

    static public MountUpProcess Open(float time)
    {
        s_panel = Common.UIManager.Instance.FindUISceneByType<MountUpProcess>(false);
        if (s_panel == null)
        {
            s_panel = Common.UIManager.Instance.OpenScene<MountUpProcess>("UI/Panel/Mount/MountUpProcess", false);
        }
        else
        {
            s_panel.gameObject.SetActive(true);
        }
        s_panel.OnOpen(time);
        return s_panel;
    }

    /// <summary>
    /// Records how it ended, hides the panel at once by scaling it to zero, and closes it two
    /// frames later. s_panel only becomes null then, so IsEnd reports an end only after those
    /// frames.
    /// </summary>
    static public void Close(bool isTerminaled)
    {
        s_isTerminaled = isTerminaled;
        if (s_panel != null)
        {
            s_panel._rootTransform.localScale = Vector3.zero;

            TimerUtil.AddFramesAction(() =>
            {
                Common.UIManager.Instance.CloseScene(s_panel);
                s_panel = null;
            }, 2);
        }
    }

    static public bool IsEnd(out bool isTerminaled)
    {
        isTerminaled = s_isTerminaled;
        return s_panel == null;
    }

    static public void terminal()
    {
        Close(true);
    }
    
    protected override void OnUIResLoaded()
    {
        // Stores the bar's full width so OnUpdate can scale from it.
        Transform node = rootTransform.FindChild("Anchor/Process");
        m_process = node == null ? null : node.GetComponent<UISprite>();
        if (m_process != null)
        {
            m_oriLenght = m_process.width;
        }

        node = rootTransform.FindChild("Anchor/Bg");
        if (node != null)
        {
            BoxCollider collider = node.GetComponent<BoxCollider>();
            if (collider != null)
            {
                // The background's collider is disabled so the background does not take clicks.
                collider.enabled = false;
            }
        }

        LocalPlayer lp = WorldState.activeScene == null ? null : WorldState.activeScene.GetLocalPlayer();
        if (lp != null)
        {
            // HP snapshot used as the baseline for the damage check in OnLPPropertyChanged.
            m_lpBlood = lp.props.GetBaseProp<int>(RolebaseAttribute.Hp);
        }

        Game.Sig.property.slot_AttributeChange_int += OnLPPropertyChanged;
        Game.Sig.Player.slot_DeadResponse += OnPlayerDead;
    }

    protected override void OnPreDestroy()
    {
        Game.Sig.property.slot_AttributeChange_int -= OnLPPropertyChanged;
        Game.Sig.Player.slot_DeadResponse -= OnPlayerDead;
    }

    private void OnOpen(float time)
    {
        m_endTime = time;
        m_timer = 0;
    }

    public override void OnUpdate()
    {
        m_timer += Time.deltaTime;
        if (m_timer > m_endTime)
        {
            Close(false);
        }
        else if (m_process != null)
        {
            LocalPlayer player = WorldState.activeScene == null ? null : WorldState.activeScene.GetLocalPlayer();
            if (player != null && player.props.IsInCombatState())
            {
                Close(true);
            }
            else
            {
                // For example, endTime 2 s, timer 0.5 s and a 200-pixel bar give a width of 50.
                float progess = m_timer / m_endTime;
                m_process.width = (int)(m_oriLenght * progess);
            }
        }
    }

    private void OnTerminal(GameObject go)
    {
        Close(true);
    }

    private void OnPlayerDead(PelnoTra.Player pl)
    {
        if (pl != null && pl.IsLocal())
        {
            OnTerminal(null);
        }
    }

    /// <summary>
    /// Compares the local player's current HP with the snapshot. A snapshot of 500 and a current
    /// 480 interrupts the cast, while 520 raises the snapshot to 520 so later drops are measured
    /// from the healed value. Without a local player the value stays equal to the snapshot.
    /// </summary>
    private void OnLPPropertyChanged(Character character, RolebaseAttribute type, int value, bool relativeValue)
    {
        if (character != null && character.IsLocal())
        {
            if (type == RolebaseAttribute.Hp)
            {
                int oldBlood = m_lpBlood;
                LocalPlayer lp = WorldState.activeScene == null ? null : WorldState.activeScene.GetLocalPlayer();
                if (lp != null)
                {
                    oldBlood = lp.props.GetBaseProp<int>(RolebaseAttribute.Hp);
                }

                if (oldBlood < m_lpBlood)
                {
                    OnTerminal(null);
                    return;
                }

                m_lpBlood = oldBlood;
            }
        }
    }
}
