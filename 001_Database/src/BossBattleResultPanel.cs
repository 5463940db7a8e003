/*
 * Shows the result screen of a boss battle: a personal and a guild ranking table, both filled from
 * the rank message held by the daily manager, plus the player's own row under each. Open stores
 * the result type in a static field and then either opens the scene or re-activates an instance it
 * finds. Once the UI resources load, the transforms are cached, the exit button is wired and
 * InitData fills the labels. UpdatePanel refills an open panel with a new result type. The static
 * result type also decides what the exit button does, and it is reset to 0 when the panel is
 * destroyed.
 */
using System.Collections.Generic;

using Common;


using Network.Messages;


public class BossBattleResultPanel : UIScene
{
    /// <summary>
    /// Static so Open can set it before an instance exists; InitData and OnClick_ExitMap read it.
    /// </summary>
    static int mResultType;
    UnityEngine.Transform m_personalList;
    UnityEngine.Transform m_familyList;
    UnityEngine.Transform m_self;
    UnityEngine.Transform m_family;
    UISprite m_resultSprite;
    UILabel btnLabel;

    public static BossBattleResultPanel Open(int resultType)
    {
        // With no rank message there is nothing to show, so no panel opens and the caller receives
        // null.
        if (Singleton<Daily.DailyManager>.Instance.m_bossBattleRank == null)
        {
            return null;
        }
        
        mResultType = resultType;

        // An instance found here is re-activated; otherwise the scene is loaded from its prefab
        // path.
        BossBattleResultPanel uis = Common.UIManager.Instance.FindUISceneByType<BossBattleResultPanel>(false);
        if (uis == null)
        {
            uis = Common.UIManager.Instance.OpenScene<BossBattleResultPanel>("UI/Panel/Daily/BossBattleResultPanel", true);
        }
        else
        {
            uis.gameObject.SetActive(true);
        }
        return uis;
    }

    public static void Close()
    {
        BossBattleResultPanel uis = Common.UIManager.Instance.FindUISceneByType<BossBattleResultPanel>(false);
        if (uis != null)
        {
            Common.UIManager.Instance.CloseScene(uis);
        }
    }

    protected override void OnUIResLoaded()
    {
        base.OnUIResLoaded();

        // The Personal and Family subtrees share one layout: List/List holds the rows and
        // List/Self holds the player's own row.
        UnityEngine.Transform scoreTrans = _rootTransform.Find("Personal");
        m_personalList = scoreTrans.Find("List/List");
        m_self = scoreTrans.Find("List/Self");

        scoreTrans = _rootTransform.Find("Family");
        m_familyList = scoreTrans.Find("List/List");
        m_family = scoreTrans.Find("List/Self");

        btnLabel = _rootTransform.Find("Bottom/Exit/msg_Label").GetComponent<UILabel>();
        m_resultSprite = _rootTransform.Find("Result").GetComponent<UISprite>();

        _LoadTexture(_rootTransform.Find("Static/BG").GetComponent<UITexture>(), "Textures/UI/Base_Bg_12");
        // Event and data setup come after the lookups because InitData writes into the cached
        // transforms and label.
        InitEvent();
        InitData();
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

    }

    protected override void OnPreDestroy()
    {
        base.OnPreDestroy();
        // Clearing the static type means the next panel starts from 0, where the exit button
        // leaves the copy map.
        mResultType = 0;
    }

    void InitEvent()
    {
        UIEventListener.Get(_rootTransform.Find("Bottom/Exit").gameObject).onClick += OnClick_ExitMap;
    }

    void InitData()
    {
        GS2U_BossBattleRankResult mResult = Singleton<Daily.DailyManager>.Instance.m_bossBattleRank;
        if (mResult == null)
        {
            return;
        }

        // Result type 2 gives the exit button the team text; any other value gives it the
        // leave-map text.
        btnLabel.text = mResultType == 2 ? Locale.TextManager.GetText_S(Locale.TextDef.team_string_06) : Locale.TextManager.GetText_S(Locale.TextDef.worldboss_leavemap);
        SetList(m_personalList, mResult.m_rankList);
        SetList(m_familyList, mResult.m_guildrankList);
        PelnoTra.RolePropertyComponent mProps = PelnoTra.LPersistentData.props;
        // The player's own rank and damage come from static fields on BossBattleRankPanel, not
        // from the rank message.
        m_self.Find("Rank").GetComponent<UILabel>().text = Daily.BossBattleRankPanel.m_myRank.ToString();
        m_self.Find("Name").GetComponent<UILabel>().text = mProps.GetBaseProp<string>(RolebaseAttribute.Name);
        m_self.Find("Value").GetComponent<UILabel>().text = UIData.FormatNum(Daily.BossBattleRankPanel.m_myHurt, 2);

        // A guild id of 0 takes the else branch, where only the name label gets the no-guild text
        // and the rank and value labels keep what they held.
        if (mProps.GetBaseProp<int>(RolebaseAttribute.GuildID) != 0)
        {
            m_family.Find("Rank").GetComponent<UILabel>().text = Daily.BossBattleRankPanel.m_myFamilyRank.ToString();
            m_family.Find("Name").GetComponent<UILabel>().text = mProps.GetBaseProp<string>(RolebaseAttribute.GuildName);
            m_family.Find("Value").GetComponent<UILabel>().text = UIData.FormatNum(Daily.BossBattleRankPanel.m_myFamilyHurt, 2);
        }
        else
        {
            m_family.Find("Name").GetComponent<UILabel>().text = Locale.TextManager.GetText_S(Locale.TextDef.rank_my_guild_is_null);
        }
    }

    /// <summary>
    /// Fills one ranking list. Every existing row is hidden first, then one row per entry is shown,
    /// reusing children by index and cloning the first child once the entries outnumber the rows.
    /// Example: 3 rows and 5 entries reuse rows 0 to 2 and clone two more. The rank label is the
    /// 1-based list position, so the order of info sets the displayed rank.
    /// </summary>
    void SetList(UnityEngine.Transform transList, List<BossRankInfo> info)
    {

        for (int i = 0; i < transList.childCount; ++i)
        {
            transList.GetChild(i).gameObject.SetActive(false);
        }

        // Returning here leaves every row hidden, so a null or empty list shows an empty table.
        if (info == null || info.Count == 0)
        {   
            return;
        }

        UnityEngine.Transform child = null;
        BossRankInfo bossRankInfo = null;
        for (int i = 0; i < info.Count; ++i)
        {
            bossRankInfo = info[i];

            if (i < transList.childCount)
            {
                child = transList.GetChild(i);           
            }
            else
            {
                // Cloning copies child 0, so the list must hold at least one row to serve as the
                // template.
                child = UnityEngine.Object.Instantiate<UnityEngine.GameObject>(transList.GetChild(0).gameObject, transList).transform;
            }

            child.gameObject.SetActive(true);
            UnityUtils.Reset(child);
            child.Find("Rank").GetComponent<UILabel>().text = (i + 1).ToString();
            child.Find("Name").GetComponent<UILabel>().text = bossRankInfo.m_name;
            child.Find("Value").GetComponent<UILabel>().text = UIData.FormatNum(bossRankInfo.m_hurt, 2);
        }

        // The grid and scroll view are optional; when present, rows are laid out again and the
        // scroll position reset after the visibility changes.
        UIGrid grid = transList.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.Reposition();
        }

        UIScrollView view = transList.GetComponent<UIScrollView>();
        if (view != null)
        {
            view.ResetPosition();
        }
    }

    private void _LoadTexture(UITexture bgTexture, string path)
    {
        // A loaded texture is either shown and tracked in m_dynaUsedTextures or, when the target
        // or texture is null, unloaded at once.
        TextureLoader.AsyncLoadTexture(path, delegate(UnityEngine.Object retObject)
        {
            UnityEngine.Texture2D tex = retObject as UnityEngine.Texture2D;
            if (bgTexture != null && tex != null)
            {
                bgTexture.mainTexture = tex;
                m_dynaUsedTextures.Add(tex);
            }
            else
            {
                TextureLoader.UnloadTexture(ref tex);
            }
        }
        );
    }

    /// <summary>
    /// 更新整个面板
    /// </summary>
    public void UpdatePanel(int resultType)
    {
        mResultType = resultType;
        InitData();
    }

    void OnClick_ExitMap(UnityEngine.GameObject go)
    {
        // Result type 0 leaves the copy map through ActivityPanel; any other value only closes
        // this panel.
        if (mResultType == 0)
            ActivityPanel.OnClickLeaveCopyMap(go);
        else
            Close();
    }
}
