/*
 * Builds and runs the battle-royale sign-up screen. When its UI resources load, it finds the
 * widgets under Anchor/Offset and wires the close, match, cancel, rule-help and rank buttons. It
 * also asks BattleRoyaleManager for the max-force figure, which SetMaxForce writes into the label,
 * starts an async background texture load and fills the per-rank reward list. Signing up runs a
 * chain of checks in ClickMatch before AliveApply_Request is sent: current map, existing
 * application, team leadership, equipped weapon, then remaining entries. Cancelling checks for an
 * application and for leadership first.
 */
using UnityEngine;
using Locale;
using Common;
using Database;
using Network.Messages;
using Network;
using Goods;
using Daily;

public class BattleRoyaleEnterPanel : UIScene
{
    private Transform mTrans;

    private GameObject close;
    private UITexture texture;
    private GameObject itemTmp;
    private GameObject rankTmp;
    private UIGrid rankGrid;
    private GameObject matchBtn;
    private GameObject cancelBtn;
    private GameObject typePanel;
    private GameObject closeTypePanel;
    private UILabel maxForce;
    private GameObject ruleBtn;
    private GameObject rankBtn;

    public const int TalkToNpcID = 4111;

    const string texturePath = "Textures/UI/Alive_BG";
    /// <summary>
    /// Used as a format string with the rank number as its only argument when InitAward labels each
    /// reward row; it is loaded from the text table in OnUIResLoaded.
    /// </summary>
    private string rankText = "";

    /// <summary>
    /// Map the player must be on to sign up. A value of 0 means not yet loaded, so the first entry
    /// of the alive_apply_map setting is read once per instance.
    /// </summary>
    int applyMapID = 0;

    /// <summary>
    /// Reactivates and returns the panel if one is found, otherwise loads a new one from the prefab
    /// path, so repeated calls reuse the same panel once it exists.
    /// </summary>
    public static BattleRoyaleEnterPanel Open()
    {
        var panel = UIManager.Instance.FindUISceneByType<BattleRoyaleEnterPanel>(true);
        if (panel == null)
        {
            panel = UIManager.Instance.OpenScene<BattleRoyaleEnterPanel>("UI/Panel/BattleRoyalePanel/BattleRoyaleEnterPanel", true, true);
        }
        else
            panel.gameObject.SetActive(true);
        return panel;
    }

    public static void Close()
    {
        var panel = UIManager.Instance.FindUISceneByType<BattleRoyaleEnterPanel>();
        if (panel != null)
            UIManager.Instance.CloseScene(panel);
    }

    public override UISceneType sceneType
    {
        get { return UISceneType.Maximize; }
    }

    /// <summary>
    /// Every Find path below is relative to Anchor/Offset, so renaming or moving a node in the
    /// prefab makes the matching lookup fail with a null reference.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        rankText = TextManager.GetText_S(TextDef.common_Arena_RankShow);

        if (applyMapID == 0)
            applyMapID = Cfgglobalsetup.GetIntArray("alive_apply_map")[0];

        mTrans = rootTransform.Find("Anchor/Offset");

        close = mTrans.Find("CloseButton").gameObject;
        UIEventListener.Get(close).onClick = CloseScene;

        texture = mTrans.Find("Content/texture").GetComponent<UITexture>();
        itemTmp = mTrans.Find("Content/award/itemTmp").gameObject;
        rankTmp = mTrans.Find("Content/award/rankTmp").gameObject;
        matchBtn = mTrans.Find("Content/matchBtn").gameObject;
        cancelBtn = mTrans.Find("Content/cancelBtn").gameObject;
        UIEventListener.Get(matchBtn).onClick = ClickMatch;
        UIEventListener.Get(cancelBtn).onClick = CancelApply;
        typePanel = mTrans.Find("Content/itemHelpPanel").gameObject;
        ruleBtn = mTrans.Find("Content/ruleBtn").gameObject;

        UIEventListener.Get(ruleBtn).onClick = delegate(GameObject o)
        {
             typePanel.SetActive(true);
        };

        closeTypePanel = mTrans.Find("Content/itemHelpPanel/Content/CloseButton").gameObject;

        UIEventListener.Get(closeTypePanel).onClick = delegate(GameObject o)
        {
            typePanel.SetActive(false);
        }; 
        
        maxForce = mTrans.Find("Content/maxForce/value").GetComponent<UILabel>();
        // SetMaxForce writes the result into maxForce, so the label has to be looked up before
        // this request is made, as it is on the line above.
        Singleton<BattleRoyaleManager>.Instance.RequestMaxForce();
        rankGrid = mTrans.Find("Content/award/panel/grid").GetComponent<UIGrid>();
        rankBtn = mTrans.Find("Content/rank").gameObject;

        UIEventListener.Get(rankBtn).onClick = ClickRank;

        // Init fills the reward list, which needs rankGrid, rankTmp and itemTmp to have been found
        // above.
        InitBgPic();
        Init();
    }

    /// <summary>
    /// Opens the ranking panel and closes this one; null is passed because CloseScene ignores its
    /// argument.
    /// </summary>
    void ClickRank(GameObject obj)
    {
        RankPanel.Open(RankPanel.TRankType.BattleRoyale);
        CloseScene(null);
    }

    protected override void OnPreDestroy()
    {
        
    }

    /// <summary>
    /// Shows the value as a plain decimal number. Calling it before OnUIResLoaded has run would hit
    /// a null maxForce.
    /// </summary>
    public void SetMaxForce(ulong force)
    {
        maxForce.text = force.ToString();
    }

    void Init()
    {
        InitAward();
    }

    /// <summary>
    /// Builds one row per rank from 1 up to the activity's limitGroup[1]; ranks with no reward
    /// entry are skipped, so row count can be below rankCount.
    /// </summary>
    void InitAward()
    {
        int rankCount = Cfgactivity.Get(25).limitGroup[1];
        Cfgalive_reward tempReward = null;
        UIGrid tempGrid = null;
        UISprite tempIcon=null;

        Cfgitem fItem = null;
        for (int i = 1; i <= rankCount; i++)
        {
            tempReward = Cfgalive_reward.GetCfgalive_reward(i);
            if (tempReward != null)
            {
                Transform rankTrans = NGUITools.AddChild(rankGrid.gameObject, rankTmp).transform;
                rankTrans.gameObject.SetActive(true);
                rankTrans.Find("rank").GetComponent<UILabel>().text = string.Format(rankText,i);
                tempGrid = rankTrans.Find("grid").GetComponent<UIGrid>();
                // Reward entries whose item id has no item config are skipped, so a row can show
                // fewer icons than Rewards.Count.
                for (int j = 0; j < tempReward.Rewards.Count; j++)
                {
                    fItem = Cfgitem.Get(tempReward.Rewards[j].id);
                    if (fItem != null)
                    {
                        Transform itemTrans = NGUITools.AddChild(tempGrid.gameObject, itemTmp).transform;
                        itemTrans.gameObject.SetActive(true);
                        tempIcon = itemTrans.Find("Icon").GetComponent<UISprite>();
                        UISprite qIcon = itemTrans.Find("QualityBg").GetComponent<UISprite>();
                        UIResourPath.SetAllIcon(ResourceType.Item,tempIcon, fItem.iconPath.ToString());
                        UIResourPath.SetQualityBgGrid(qIcon, fItem.quality);
                        itemTrans.Find("Num").GetComponent<UILabel>().text = tempReward.Rewards[j].num.ToString();
                        // The config id is stored as a string on the icon object so that ClickItem
                        // can parse it back to open the item tip.
                        UICustomDataHolder.Get(itemTrans.gameObject).data = fItem.id.ToString();
                        UIEventListener.Get(itemTrans.gameObject).onClick = ClickItem;
                    }
                }
                // Each row's grid is laid out once its icons exist. The outer grid is repositioned
                // last, after every row has its final content.
                tempGrid.Reposition();
            }
        }
        rankGrid.Reposition();
    }

    void ClickItem(GameObject obj)
    {
        // The data was stored with ToString of the item id in InitAward, so it parses back to the
        // same number; an id of 0 shows no tip.
        int itemID = int.Parse(UICustomDataHolder.Get(obj).data as string);
        if (itemID != 0)
        {
            Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(itemID, obj, true);
        }
    }

    void ClickMatch(GameObject obj)
    {
        // Away from the sign-up map, the only action is a confirm dialog that sends a transfer to
        // applyMapID at the StartPoint1 waypoint, and sign-up is not attempted. If that map has no
        // config, nothing is shown. With no active scene this check is skipped.
        if (WorldState.activeScene != null && WorldState.activeScene.mapId != applyMapID)
        {
            Cfgmapsetting fMap = Cfgmapsetting.Get(applyMapID);
            if (fMap != null)
            {
                var info1 = new ButtonInformation();
                var info2 = new ButtonInformation();
                info1.buttonName = TextManager.Instance.GetTextConfirm();
                info2.buttonName = TextManager.Instance.GetTextCancel();
                info1.buttonDelegate = delegate(GameObject o)
                {
                    U2GS_TransferMap msg = new U2GS_TransferMap();
                    msg.m_mapId = (uint)applyMapID;
                    msg.m_waypointName= "StartPoint1";
                    Networker.Instance.SendMessage(msg);
                };
                // The map's display name is passed as both format arguments.
                string tipStr = string.Format(TextManager.GetText_S(TextDef.alive_transconfirm),fMap.show_name,fMap.show_name);
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, tipStr, info1, info2, 40);
            }
            return;
        }

        // A non-null aliveApply means an application already exists, so a second one is refused
        // with a prompt.
        if (Singleton<BattleRoyaleManager>.Instance.aliveApply != null)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.alive_signupok2));
            return;
        }

        // In a team only the leader may sign up; players with no team pass this check.
        if (Singleton<NewTeamManager>.Instance.myTeamInfo != null && !Singleton<NewTeamManager>.Instance.IsLeader())
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.alive_captainsignup));
            return;
        }

        // An equipment id of 0 in the weapon slot counts as having no weapon.
        if (Singleton<BackpackInfoManager>.Instance.GetEquipIDByType(EquipmentDefine.EquipmentType.Weapon) == 0)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.alive_sign_noweapon));
            return;
        }
        
        // 检查报名次数
        CfgDailyInterface fDailyData = CfgDailyInterface.Get(38); // 堡垒战场报名次数（可报名次数：2*%d）
        int curEnterCount = Singleton<DailyManager>.Instance.GetMapEnterCountByType(DailyType.BattleRoyale);  // 堡垒战场已使用次数
        int mapId = Singleton<DailyManager>.Instance.GetMapIdByType(DailyType.BattleRoyale);
        int addEnterCount = Singleton<DailyManager>.Instance.GetBuyMapEnterTimesCount(mapId, 106);   // 堡垒战场通行证购买增加的次数
        // Remaining entries = configured num + bought extra - used. For example, num 2, 1 bought
        // and 3 used gives 0, so a warning dialog appears, yet confirming still sends the request.
        // A num of 0, or a missing map or daily config, skips the warning.
        if(Cfgmapsetting.Get(mapId) != null && fDailyData != null && fDailyData.num != 0
            && fDailyData.num + addEnterCount - curEnterCount <= 0 )
        {
            var info1 = new ButtonInformation();
            var info2 = new ButtonInformation();
            info1.buttonName = TextManager.Instance.GetTextConfirm();
            info2.buttonName = TextManager.Instance.GetTextCancel();
            info1.buttonDelegate = delegate(GameObject o)
            {
                Singleton<BattleRoyaleManager>.Instance.AliveApply_Request();
            };
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, TextManager.GetText_S(TextDef.alive_noefficientcount), info1, info2, 40);
            return;
        }
        Singleton<BattleRoyaleManager>.Instance.AliveApply_Request();
    }

    /// <summary>
    /// Mirrors the sign-up checks: an application must exist and, inside a team, only the leader
    /// may cancel it.
    /// </summary>
    void CancelApply(GameObject obj)
    {
        if (Singleton<BattleRoyaleManager>.Instance.aliveApply == null)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.alive_needsignup));
            return;
        }
        if (Singleton<NewTeamManager>.Instance.myTeamInfo != null && !Singleton<NewTeamManager>.Instance.IsLeader())
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.alive_captaincamcel));
            return;
        }

        Singleton<BattleRoyaleManager>.Instance.CancelApply();
    }
    void CloseScene(GameObject obj)
    {
        UIManager.Instance.CloseScene(this);
    }

    /// <summary>
    /// tPanel is captured so the callback can tell whether the panel still exists. While it does,
    /// the texture is shown if it loaded and is recorded in m_dynaUsedTextures; otherwise it is
    /// unloaded at once. Clearing tPanel afterwards drops the callback's reference to the panel.
    /// </summary>
    void InitBgPic()
    {
        BattleRoyaleEnterPanel tPanel = this;

        TextureLoader.AsyncLoadTexture(texturePath, delegate(Object retObject)
        {
            Texture2D tempTexture = retObject as Texture2D;
            if (tPanel != null)
            {
                if (tempTexture != null)
                {
                    texture.mainTexture = tempTexture;
                }
                m_dynaUsedTextures.Add(tempTexture);
            }
            else
            {
                TextureLoader.UnloadTexture(ref tempTexture);
            }

            tPanel = null;
        });
    }

}
