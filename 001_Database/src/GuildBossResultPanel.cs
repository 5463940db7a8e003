/*
 * Shows the result of a guild boss fight and leaves the copy map on a countdown. Callers set the
 * static m_resultinfo and index before Open, because OnUIResLoaded reads them. It picks a success
 * or failure texture, shows the reward amounts from the boss config row, and starts a timer. The
 * timer updates the quit label each time it runs and sends the leave request when the count runs
 * out. The timer is removed then or in OnPreDestroy.
 */
using Common;
using Database;
using Network.Messages;
using UnityEngine;

/// <summary>
/// 跨服协战结果界面
/// </summary>
public class GuildBossResultPanel : UIScene
{
    /// <summary>
    /// Must be set before the panel loads, since Setinfo reads m_isChallengeSucceeds from it.
    /// </summary>
    public static GS2U_GuildBossResoult m_resultinfo;
    public static int index;

    private Cfgguild_boss awardinfo;
    private Transform frist;
    private Transform kill;
    private Transform jion;
    private Transform result;
    private Transform quit;

    /// <summary>
    /// Seconds left before the automatic leave, read from stage[5][1] of activity config 24.
    /// </summary>
    private int c_time;
    private int timerID = 0;

    public static GuildBossResultPanel Open()
    {
        GuildBossResultPanel ui = UIManager.Instance.FindUISceneByType<GuildBossResultPanel>();
        if (ui == null)
        {
            ui = UIManager.Instance.OpenScene<GuildBossResultPanel>("UI/Panel/GuildBoss/GuildBossResultPanel", false, true);
        }

        return ui;
    }

    protected override void OnUIResLoaded()
    {
        frist = rootTransform.FindChild("Award/frist");
        kill = rootTransform.FindChild("Award/kill");
        jion = rootTransform.FindChild("Award/jion");
        result = rootTransform.FindChild("Result");
        quit = rootTransform.FindChild("QuitBtn");
        awardinfo = Cfgguild_boss.Get(index);

        UIEventListener.Get(quit.gameObject).onClick += delegate(GameObject go)
        {
            QuitCopy();
        };

        c_time = Cfgactivity.Get(24).stage[5][1];

        // Each run shows the current count and then decrements it. Example: with c_time 2, the
        // label shows 2, then 1, and on that run c_time drops to 0, so QuitCopy is called and the
        // timer is removed.
        timerID = TimerUtil.SetTimeOut(1, () =>
        {
            // Unity's null check, so a destroyed panel touches no UI.
            if (this == null)
            {
                return;
            }
            if (quit != null)
            {                
                quit.FindChild("label").GetComponent<UILabel>().text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.pet_territory_text_yescd), c_time);
            }
            c_time--;
            if (c_time < 1)
            {
                QuitCopy();
                // Removing the timer keeps the leave request from being sent again.
                TimerUtil.RemoveTimeOut(timerID);
            }
        });

        Setinfo();
    }

    /// <summary>
    /// 退出副本
    /// </summary>
    private void QuitCopy()
    {
        // Only sends the leave request. The panel itself is not closed here.
        U2GS_LeaveCopyMap map = new U2GS_LeaveCopyMap();
        Network.Networker.Instance.SendMessage(map);
    }

    //设置界面展示
    void Setinfo()
    {
        //界面上方显示成功or失败图标
        AddTextrue(m_resultinfo.m_isChallengeSucceeds ? "Textures/UI/Base_Bg_55" : "Textures/UI/Base_Bg_56", result);
        // The join amounts are always shown. The first and kill amounts are shown only on success,
        // and their blocks are hidden otherwise.
        SetAward(jion, awardinfo.G_touchreward_1, awardinfo.G_touchreward_2);
        if (m_resultinfo.m_isChallengeSucceeds)//如果胜利，显示比分和奖励。反之隐藏公会奖励
        {
            SetAward(frist, awardinfo.G_Fristreward_1, awardinfo.G_Fristreward_2);
            SetAward(kill, awardinfo.G_killreward_1, awardinfo.G_killreward_2);
        }
        else
        {
            frist.gameObject.SetActive(false);
            kill.gameObject.SetActive(false);
        }
        rootTransform.FindChild("hint").transform.GetComponent<UILabel>().text = Locale.TextManager.GetText_S(Locale.TextDef.guildboss_strings_8);

    }

    /// <summary>
    /// 设置结算奖励界面
    /// </summary>
    /// <param name="go"></param>
    /// <param name="golds"></param>
    /// <param name="conb"></param>
    void SetAward(Transform go, int golds, int conb)
    {
        // Both values are shown as plain integers.
        go.FindChild("golds/value").GetComponent<UILabel>().text = golds.ToString();
        go.FindChild("conb/value").GetComponent<UILabel>().text = conb.ToString();
    }
    private void AddTextrue(string path, Transform trans)
    {
        TextureLoader.AsyncLoadTexture(path,
            delegate(Object retObject)
            {
                Texture2D tex = retObject as Texture2D;
                if (tex != null)
                {
                    // If the panel is gone, the loaded texture is unloaded instead of attached.
                    // Otherwise it is recorded in m_dynaUsedTextures before being set on the
                    // UITexture.
                    if (m_dynaUsedTextures != null && this != null && this.rootTransform != null)
                    {
                        m_dynaUsedTextures.Add(tex);
                        if (trans != null)
                        {
                            UITexture UItex = trans.GetComponent<UITexture>();
                            if (UItex != null)
                            {
                                UItex.mainTexture = tex;
                            }
                        }
                    }
                    else
                    {
                        TextureLoader.UnloadTexture(ref tex);
                    }
                }
            });
    }

    protected override void OnPreDestroy()
    {
        // Stops the countdown so it cannot run or send the leave request for a destroyed panel.
        TimerUtil.RemoveTimeOut(timerID);
        base.OnPreDestroy();
    }

    private void Close(GameObject go)
    {
        GuildBossResultPanel ui = UIManager.Instance.FindUISceneByType<GuildBossResultPanel>();
        if (ui != null)
        {
            UIManager.Instance.CloseScene(ui);
        }
    }
}
