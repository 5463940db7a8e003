/*
 * Shows a score board for a guild flag battle. At the bottom left are a six-row rank list, the
 * local player's own row and a remaining-time countdown, and at the top are summaries of the owner
 * and target guilds. OnUIResLoaded finds the nodes, clones six rows from a template, wires the
 * rank and leave buttons, and reads the format strings from the labels' starting text. UpdateInfo
 * reads GuildManager.Instance.guildCollectFlagInfo, restarts a one-second InvokeRepeating
 * countdown, then fills the rows, the player row and the top blocks. Close stops the countdown
 * before it closes the scene.
 */
using System;
using System.Collections.Generic;
using Common;
using Guild;
using Network.Messages;
using UnityEngine;

/// <summary>
/// 帮派旗战积分榜
/// </summary>
public class GuildCountBattlePanel : UIScene
{
    private Transform LeftDowm;
    private Transform Top;
    #region 左下界面
    private Transform Time;
    private Transform Rankbth;
    /// <summary>
    /// The six row clones, index for index with the first six entries of m_playerInfos.
    /// </summary>
    private List<GameObject> goTmplist = new List<GameObject>();
    private Transform Quitbth;
    private Transform TmpList;
    private Transform TmpPlayer;
    private Transform Tmp;
    #endregion 左下界面

    #region 上方界面
    private Transform TopM;
    private Transform TopT;
    #endregion 上方界面

    /// <summary>
    /// Seconds left. StartDownTime lowers it by one each second and stops it at 0.
    /// </summary>
    private float re_time;
    /// <summary>
    /// Taken from the labels' text in the prefab before any update writes over it. UpdateInfo
    /// formats with these.
    /// </summary>
    private string re_time_format;
    private string score_format; 
    public static GuildCountBattlePanel Open()
    {
        GuildCountBattlePanel ui = UIManager.Instance.FindUISceneByType<GuildCountBattlePanel>();
        if (ui == null)
        {
            ui = UIManager.Instance.OpenScene<GuildCountBattlePanel>("UI/Panel/GuildCountBattlePanel/GuildCountBattlePanel", false, true);
        }
        else
        {
            ui.gameObject.SetActive(true);
        }
        return ui;
    }

    /// <summary>
    /// 关闭计分板界面
    /// </summary>
    public static void Close()
    {
        GuildCountBattlePanel ui = UIManager.Instance.FindUISceneByType<GuildCountBattlePanel>();
        if (ui != null)
        {
            // Cancels the repeating countdown before the scene closes.
            ui.EndDownTime();
            UIManager.Instance.CloseScene(ui);
        }
    }

    /// <summary>
    /// 界面销毁时逻辑
    /// </summary>
    protected override void OnPreDestroy()
    {
        base.OnPreDestroy();
    }

    protected override void OnUIResLoaded()
    {
       
        LeftDowm = rootTransform.FindChild("Offset/LeftDowm");
        Top = rootTransform.FindChild("Offset/Top");
        Time = LeftDowm.FindChild("title/Time");
        Rankbth = LeftDowm.FindChild("RankBtn");
        TmpList = LeftDowm.FindChild("list");
        Tmp = LeftDowm.FindChild("tmp");
        TmpPlayer = LeftDowm.Find("player");
        TopM = Top.FindChild("Owner");
        TopT = Top.FindChild("TarGet");
        Quitbth = Top.FindChild("LeaveCopyMap");

        // Rows must exist before UpdateInfo indexes goTmplist[0] to goTmplist[5].
        IntiTmplist();
        UIEventListener.Get(Rankbth.gameObject).onClick = (go) =>
        {
            GuildManager.Instance.RequestScoreRank();
        };
        UIEventListener.Get(Quitbth.gameObject).onClick = (go) => { ActivityPanel.OnClickLeaveCopyMap(go); };
        // Reads the template texts while the labels still hold their prefab values.
        GetUILableFormat();
    }

    /// <summary>
    /// 获取模板格式
    /// </summary>
    private void GetUILableFormat()
    {
        re_time_format = Time.GetComponent<UILabel>().text;
        score_format = TopT.FindChild("Score").GetComponent<UILabel>().text; 
    }

    public void UpdateInfo()
    {
        var tInfo = GuildManager.Instance.guildCollectFlagInfo;
        if (tInfo == null)
        {
            return; 
        }
        re_time = tInfo.m_remainSec;
        // Cancelling first keeps only one countdown running. The delay of 0 shows the first tick
        // at once.
        EndDownTime();
        InvokeRepeating("StartDownTime",0f,1f);
        // With no player list the countdown still runs, but the rows, player row and top blocks
        // stay as they were.
        if(tInfo.m_playerInfos == null)
        {
            return; 
        }

        // Fills up to six pooled rows. Rows beyond the entries received are hidden, and a row
        // of a guild that is neither owner nor target shows plain text.
        for (int i = 0; i < 6; i++)
        {
            if (i < tInfo.m_playerInfos.Count && tInfo.m_playerInfos[i] != null)
            {
                GameObject tGameObject = goTmplist[i];
                tGameObject.transform.FindChild("Index").GetComponent<UILabel>().text = tInfo.m_playerInfos[i].m_rank.ToString();
                string tName = tInfo.m_playerInfos[i].m_roleName.ToString();
                
                // The owner is checked first, so a guild that is both owner and target gets the
                // blue tag. The tags are label color codes closed by [-].
                if (tInfo.m_owner.m_guildID == tInfo.m_playerInfos[i].m_guildID)
                {
                    tGameObject.transform.FindChild("Score").GetComponent<UILabel>().text = "[2D8DFB]" + tInfo.m_playerInfos[i].m_point.ToString()+"[-]";
                    tGameObject.transform.FindChild("Index").GetComponent<UILabel>().text = "[2D8DFB]" + tInfo.m_playerInfos[i].m_rank.ToString() + "[-]";
                    tGameObject.transform.FindChild("Name").GetComponent<UILabel>().text = "[2D8DFB]" + tName + "[-]";
                    
                }
                else if (tInfo.m_target.m_guildID == tInfo.m_playerInfos[i].m_guildID)
                {                  
                    tGameObject.transform.FindChild("Score").GetComponent<UILabel>().text = "[B70027]" + tInfo.m_playerInfos[i].m_point.ToString()+"[-]";
                    tGameObject.transform.FindChild("Index").GetComponent<UILabel>().text = "[B70027]" + tInfo.m_playerInfos[i].m_rank.ToString() + "[-]";
                    tGameObject.transform.FindChild("Name").GetComponent<UILabel>().text = "[B70027]" + tName + "[-]";                  
                }
                else
                {
                    // Index already holds the plain rank from above.
                    tGameObject.transform.FindChild("Score").GetComponent<UILabel>().text = tInfo.m_playerInfos[i].m_point.ToString();
                    tGameObject.transform.FindChild("Name").GetComponent<UILabel>().text = tName;
                }
                tGameObject.SetActive(true);
            }
            else
            {
                goTmplist[i].SetActive(false);
            }
        }

        // Asks the grid to lay out its children again, so hidden rows leave no gaps.
        TmpList.GetComponent<UIGrid>().repositionNow = true;

        if (WorldState.activeScene != null)
        {
            // Converted to ulong to match m_roleID. All entries are scanned, not only the first
            // six. If none matches, the player row keeps its old text, and if several match, the
            // last one wins.
            ulong localRoleId = Convert.ToUInt64(WorldState.activeScene.GetLocalPlayer().GetProp_RoleID());

            for (int i = 0; i < tInfo.m_playerInfos.Count; i++)
            {
                if (tInfo.m_playerInfos[i].m_roleID == localRoleId)
                {
                    TmpPlayer.transform.FindChild("Index").GetComponent<UILabel>().text = tInfo.m_playerInfos[i].m_rank.ToString();
                    TmpPlayer.transform.FindChild("Name").GetComponent<UILabel>().text = tInfo.m_playerInfos[i].m_roleName.ToString();
                    TmpPlayer.transform.FindChild("Score").GetComponent<UILabel>().text = tInfo.m_playerInfos[i].m_point.ToString();
                }
            }
        }

        SetTopInfo(TopM.gameObject, tInfo.m_owner);
        SetTopInfo(TopT.gameObject, tInfo.m_target); 
    }

    //设置顶部模块
    void SetTopInfo(GameObject go, OccupyGuildInfo info)
    {
        // Example: two occupied IDs give sprite "C_2", and a null list gives "C_0".
        go.transform.FindChild("Occupy").GetComponent<UISprite>().spriteName = GetNumber(info.m_occupyIDs == null?0:info.m_occupyIDs.Count);
        int[] BaseScore = Database.Cfgglobalsetup.GetIntArray("guildbattleBaseConfig");
        // score_format receives the guild's total points and the first value of the global
        // "guildbattleBaseConfig" array.
        go.transform.FindChild("Score").GetComponent<UILabel>().text  = string.Format(score_format,info.m_allPoint,BaseScore[0]);
        // Example: m_denoter 3 selects sprite "ArmySign_3".
        go.transform.FindChild("SpLogo").GetComponent<UISprite>().spriteName =  "ArmySign_"+info.m_denoter;
    }

    private string GetNumber(int para)
    {
        return  "C_" + para.ToString();
    }

    /// <summary>
    /// Splits seconds into hours, minutes and seconds. Example: 3725.6 gives 3725/3600 = 1, leaving
    /// 125.6, then 125/60 = 2 and 125%60 = 5, so the result is {1, 2, 5}.
    /// </summary>
    private int[] GetTimeStr(float para)
    {
        int[] t = new int[3];
        t[0] = (int)para / 3600;
        para = para - t[0] * 3600;
        t[1] = (int)para / 60;
        t[2] = (int)para % 60;
        return t;
    }

    //初始化模板
    private void IntiTmplist()
    {
        for (int i = 0; i < 6; i++)
        {
            var tObject = GameObject.Instantiate(Tmp.gameObject);
            tObject.transform.SetParent(TmpList);
            tObject.transform.localPosition = Vector3.zero;            
            tObject.transform.localScale = Tmp.transform.localScale;
            goTmplist.Add(tObject);
        }
    }

    private void StartDownTime()
    {
        int[] t = GetTimeStr(re_time);
        Time.GetComponent<UILabel>().text = string.Format(re_time_format, GetTimeNumber(t[0]), GetTimeNumber(t[1]), GetTimeNumber(t[2]));
        // Shows the value first and then decrements it, so at 0 the label stays at zero while the
        // invoke keeps running.
        re_time--;
        if (re_time <= 0)
        {
            re_time = 0;

        }
    }

    //显示时间
    private string GetTimeNumber(int para)
    {
        // Pads to two digits: 5 becomes "05" and 12 stays "12".
        if (para < 10)
        {
            return "0" + para.ToString();
        }
        return para.ToString();
    }

    private void EndDownTime()
    {
        // Does nothing when no countdown is scheduled, so Close and UpdateInfo can call it at any
        // time.
        if (IsInvoking("StartDownTime"))
        {
            CancelInvoke("StartDownTime");
        }
    }
}
