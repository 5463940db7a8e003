/*
 * Runs the dark land entry on the challenge panel: the player's camp, rank and points, a boss
 * respawn countdown, a camp-selection button and a challenge button. Each time the panel is
 * enabled it requests the player's darkness data from the server, and it redraws from the copy
 * held by DarkLandLogic. CountDown runs every second through InvokeRepeating and also whenever
 * DarkLandLogic raises selfDarknessCallBack. OnPreDestroy undoes the message registration, the
 * repeating call and the callback subscription.
 */
using UnityEngine;
using Locale;
using Database;
using Network;
using Network.Messages;
using Common;
using Daily;
using Game;
using static Client;


public class DarkLandTemplate : ChallengePanelTemplate
{
    private Transform m_infoBar;
    private Transform m_buttonBid;
    private UILabel m_name;
    private UILabel m_rank;
    private UILabel m_value;
    private UILabel m_monsterInfo;
    private string m_monsterName = string.Empty;
    /// <summary>
    /// Remembers which message has already had its respawn time turned into an absolute time, so
    /// UpdateUIAcitive does not add the current time twice.
    /// </summary>
    private GS2U_SelfDarkness m_freshTimeConvertedMsg;
    private NetMessageReg m_msgReg;

    protected override void OnUIResLoaded()
    {
        base.OnUIResLoaded();
        m_name = rootTransform.Find("Info/Name").GetComponent<UILabel>();
        m_rank = rootTransform.Find("Info/Rank").GetComponent<UILabel>();
        m_value = rootTransform.Find("Info/Value").GetComponent<UILabel>();
        m_monsterInfo = rootTransform.Find("MonsterInfo").GetComponent<UILabel>();

        m_infoBar = rootTransform.Find("Info");
        // The info bar and the boss line stay hidden until server data says they apply.
        m_infoBar.gameObject.SetActive(false);
        m_monsterInfo.gameObject.SetActive(false);

        m_buttonBid = rootTransform.Find("Button");
        UIEventListener.Get(m_buttonBid.gameObject).onClick += OnOpen;

        rootTransform.Find("ButtonChallenge").gameObject.AddMissingComponent<UIEventListener>().onClick = OnClickButton;

        m_msgReg = new NetMessageReg(
            NetMessageReg.Bind<GS2U_SelfDarkness>(OnNetMessage)
            );

        // Calls CountDown immediately and then every second.
        InvokeRepeating("CountDown", 0, 1);
        UpdateUIAcitive();
        Singleton<DarkLandLogic>.Instance.selfDarknessCallBack += CountDown;
    }

    protected override void OnPreDestroy()
    {
        base.OnPreDestroy();
        if (m_msgReg != null)
        {
            m_msgReg.Dispose();
            m_msgReg = null;
        }
        CancelInvoke("CountDown");
        if(Singleton<DarkLandLogic>.Instance != null)
        {
            Singleton<DarkLandLogic>.Instance.selfDarknessCallBack -= CountDown;
        }
    }

    protected override void OnStart()
    {
        base.OnStart();
        // The texture loads asynchronously, so the callback checks that the panel and its root
        // still exist. If they do not, the texture is unloaded instead of being kept.
        TextureLoader.AsyncLoadTexture("Textures/DailyPanelImage/heian", (Object retObject) =>
        {
            Texture2D tex = retObject as Texture2D;
            if (tex != null)
            {
                if (m_dynaUsedTextures != null && this != null && rootTransform != null)
                {
                    m_dynaUsedTextures.Add(tex);
                    Transform showPanner = rootTransform.FindChild("Info/texture");
                    if (showPanner != null)
                    {
                        UITexture uiTexture = showPanner.GetComponent<UITexture>();
                        if (uiTexture != null)
                        {
                            uiTexture.mainTexture = tex;
                        }
                    }
                }
                else
                {
                    TextureLoader.UnloadTexture(ref tex);
                }
            }
        }, 0);
    }

    /// <summary>
    /// Asks the server for fresh darkness data every time the panel becomes active, then redraws
    /// with whatever DarkLandLogic holds now.
    /// </summary>
    void OnEnable()
    {
        base.OnEnable();
        U2GS_SelfDarkness iMsg = new U2GS_SelfDarkness();
        Networker.Instance.SendMessage(iMsg);
        UpdateUIAcitive();
    }

    /// <summary>
    /// Returns early until the UI has loaded, because the labels are not resolved yet. Without data
    /// it shows an empty camp name, rank 0 and 0 points.
    /// </summary>
    public void UpdateUIAcitive()
    {
        if (!hasLoaded)
        {
            return;
        }

        string name = string.Empty;
        uint rank = 0, integral = 0;        
        GS2U_SelfDarkness msg = Singleton<DarkLandLogic>.Instance.SelfDarkNess;
        if (msg != null && msg.m_self != null)
        {
            if (msg.m_self.m_camp == (uint)E_DarkCampType.DarkCampBlack)
            {
                name = Locale.TextManager.GetText_S(Locale.TextDef.darkLandCampName1);
            }
            if (msg.m_self.m_camp == (uint)E_DarkCampType.DarkCampWirte)
            {
                name = Locale.TextManager.GetText_S(Locale.TextDef.darkLandCampName2);
            }
            rank = msg.m_self.m_rank;
            integral = msg.m_self.m_integral;

            Cfgmonster monster = Cfgmonster.GetFromDict((int)msg.m_bossID);
            if (monster != null)
            {
                m_monsterName = monster.ShowName;
            }

            // Turns the server's seconds-until-respawn into an absolute unscaled time, for example
            // 30 received at time 100 becomes 130. The message is changed in place, so each
            // message is converted only once.
            if (msg.m_syFreshTime > 0 && !ReferenceEquals(msg, m_freshTimeConvertedMsg))
            {
                msg.m_syFreshTime += (uint)Time.unscaledTime;
                m_freshTimeConvertedMsg = msg;
            }
        }

        if (m_name != null)
        {
            m_name.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.darkLandCamp), name);
        }
        if (m_rank != null)
        {
            m_rank.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.darkLandRank), rank);
        }
        if (m_value != null)
        {
            m_value.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.darkLandPoint), integral);
        }
        if (m_monsterInfo != null)
        {
            // The boss line is shown only when a boss id is present.
            m_monsterInfo.gameObject.SetActive(msg != null && msg.m_bossID != 0);
        }
    }

    /// <summary>
    /// The camp-selection request is sent only when OperateCD.OpCdHandle allows this button
    /// operation.
    /// </summary>
    private void OnOpen(GameObject go)
    {
        if (OperateCD.OpCdHandle((byte)UIOpCdLogAssist.ButtonOpType.Role, false))
        {
            U2GS_OpenSelectCamp iMsg = new U2GS_OpenSelectCamp();
            Networker.Instance.SendMessage(iMsg);
        }
    }

    private void OnClickButton(GameObject go)
    {
        GS2U_SelfDarkness msg = Singleton<DarkLandLogic>.Instance.SelfDarkNess;
        if (msg != null && msg.m_self != null)
        { 
            uint iCamp = msg.m_self.m_camp;
        }
        // While the server reports that a camp must be chosen, a prompt is shown instead of
        // starting the challenge.
        if (Singleton<DarkLandLogic>.Instance.SelfDarkNess != null && Singleton<DarkLandLogic>.Instance.SelfDarkNess.m_isNeedSelectCamp == true)
        {
            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.darkLandChoiceTip),null, null, 0, MsgPriority.Low, true, true);
        }
        else
        {
            DailyManager.Instance.OnPanelButtonClick((DailyType)m_type);
        }
    }

    /// <summary>
    /// The info bar appears only when the received message names a camp above 0.
    /// </summary>
    private void OnNetMessage(GS2U_SelfDarkness iMsg)
    {
        GS2U_SelfDarkness msg = Singleton<DarkLandLogic>.Instance.SelfDarkNess;
        msg = iMsg;
        UpdateUIAcitive();
        m_infoBar.gameObject.SetActive(msg != null && msg.m_self != null && msg.m_self.m_camp > 0);
    }

    /// <summary>
    /// Remaining seconds are the absolute respawn time minus the current unscaled time, clamped at
    /// 0. For example, a stored 130 at time 112 shows 18, and at time 140 it shows 0.
    /// </summary>
    public void CountDown()
    {
        if (!hasLoaded)
        {
            return;
        }

        GS2U_SelfDarkness msg = Singleton<DarkLandLogic>.Instance.SelfDarkNess;
        if (msg != null && msg.m_bossID > 0)
        {
            int time = (int)msg.m_syFreshTime - (int)Time.unscaledTime;
            if (time <= 0)
            {
                time = 0;
            }
            m_monsterInfo.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.darkLandMonsterTime),
                m_monsterName, GameTime.GetTimeDescrip((ulong)time)
                );
        }
    }
}
