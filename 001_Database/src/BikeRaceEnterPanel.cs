/*
 * Builds the bike race entry screen from the selected race mode's description, four reward slots,
 * the local player's head, level and name, and the matched opponent when one is set; the match
 * button forwards to BikeRaceManager.RequestRaceApply. OnUIResLoaded looks up each widget by path,
 * wires the click handlers, subscribes to head-picture downloads and then fills the content
 * through Init. Each head is drawn as a sprite chosen from race, sex, career and head id, which is
 * swapped for a downloaded texture once RoleHeadPicManager has one, either while building or later
 * in OnPicDownloadHandler. The download subscription is removed in OnPreDestroy.
 */
using UnityEngine;
using System;
using Network.Messages;
using Database;
using Common;
using UICommon;
using Database;
using Friends;
using PelnoTra;


public class BikeRaceEnterPanel : UIScene 
{
    Transform mTrans;
    GameObject close;
    UITexture texture;
    /// <summary>
    /// Resource path of the background picture that InitBgPic loads asynchronously into texture.
    /// </summary>
    const string texturePath = "Textures/UI/race_Bg";

    /// <summary>
    /// Template cloned by CreatAward under each of the four award slots.
    /// </summary>
    GameObject itemTmp;
    //我
    UISprite meHead;
    /// <summary>
    /// Each sprite and texture pair below is shown one at a time: InitHead and OnPicDownloadHandler
    /// activate exactly one of the two.
    /// </summary>
    UITexture meHeadTex;
    UILabel meLv;
    UILabel meName;
    //他
    UISprite otherHead;
    UITexture otherHeadTex;
    UILabel otherLv;
    UILabel otherName;
    /// <summary>
    /// noOtherTips and otherInfo are toggled as opposites in InitOtherInfo, depending on whether an
    /// opponent id is set.
    /// </summary>
    GameObject noOtherTips;
    GameObject otherInfo;

    GameObject petMatchBtn;

    /// <summary>
    /// award1 to award3 take the three rows of race_rewardA and award4 the single pair from
    /// race_rewardB; each gets one cloned item.
    /// </summary>
    GameObject award1;
    GameObject award2;
    GameObject award3;
    GameObject award4;

    //游戏简介
    UILabel gameDes;

    //类型介绍
    GameObject typeBtn;
    /// <summary>
    /// Help panel listing every chaos mode row; its grid is filled lazily on first open.
    /// </summary>
    GameObject typePanel;
    GameObject closeTypePanel;
    GameObject typeTmp;
    UIGrid typeGrid;

	//NPCid
	public const int TalkToNpcID = 4111;

    /// <summary>
    /// An existing instance is reactivated instead of opening a second copy; otherwise the prefab
    /// is opened from this resource path.
    /// </summary>
    public static BikeRaceEnterPanel Open()
    {
        BikeRaceEnterPanel tPanel = Common.UIManager.Instance.FindUISceneByType<BikeRaceEnterPanel>(true);
        if (tPanel == null)
        {
            tPanel = Common.UIManager.Instance.OpenScene<BikeRaceEnterPanel>("UI/Panel/BikeRacePanel/BikeRaceEnterPanel", true, true);
        }
        else
        {
			tPanel.gameObject.SetActive( true );
        }
        return tPanel;
    }

    public static void Close()
    {
        BikeRaceEnterPanel tPanel = Common.UIManager.Instance.FindUISceneByType<BikeRaceEnterPanel>();
        if (tPanel != null)
        {
            Common.UIManager.Instance.CloseScene(tPanel);
        }
    }

    public override UISceneType sceneType
    {
        get
        {
            return UISceneType.Normal;
        }
    }

    protected override void OnUIResLoaded()
    {
        // Every lookup relies on the prefab layout under Anchor/Offset; a renamed child makes Find
        // return null and the following member access throws.
        mTrans = rootTransform.Find("Anchor/Offset");
        close = mTrans.Find("CloseButton").gameObject;
        UIEventListener.Get(close).onClick = CloseScene;
        texture = mTrans.Find("Content/texture").GetComponent<UITexture>();

        //----初始化匹配------
        itemTmp = mTrans.Find("Content/award/panel/itemTmp").gameObject;
        meHead = mTrans.Find("Content/match/me/headIcon").GetComponent<UISprite>();
        meHeadTex = mTrans.Find("Content/match/me/HeadTexture").GetComponent<UITexture>();
        meLv = mTrans.Find("Content/match/me/lv").GetComponent<UILabel>();
        meName = mTrans.Find("Content/match/me/name").GetComponent<UILabel>();
        otherHead = mTrans.Find("Content/match/other/otherInfo/headIcon").GetComponent<UISprite>();
        otherHeadTex = mTrans.Find("Content/match/other/otherInfo/HeadTexture").GetComponent<UITexture>();
        otherLv = mTrans.Find("Content/match/other/otherInfo/lv").GetComponent<UILabel>();
        otherName = mTrans.Find("Content/match/other/otherInfo/name").GetComponent<UILabel>();
        noOtherTips = mTrans.Find("Content/match/other/desc").gameObject;
        otherInfo = mTrans.Find("Content/match/other/otherInfo").gameObject;



        petMatchBtn = mTrans.Find("Content/matchBtn").gameObject;
        UIEventListener.Get(petMatchBtn).onClick = ClickMatch;

        typeTmp = mTrans.Find("Content/itemHelpPanel/Content/tmp").gameObject;
        typeGrid = mTrans.Find("Content/itemHelpPanel/Content/panel/grid").GetComponent<UIGrid>();
        typeBtn = mTrans.Find("Content/typeBtn").gameObject;
        typePanel = mTrans.Find("Content/itemHelpPanel").gameObject;
        UIEventListener.Get(typeBtn).onClick = (obj) => 
        {
            // Rows are built only while the grid has no children, so reopening the panel does not
            // append duplicates.
            if (typeGrid.transform.childCount == 0)
            {
                InitModeList();
            }
            typePanel.SetActive(true);
        };
        closeTypePanel = mTrans.Find("Content/itemHelpPanel/Content/CloseButton").gameObject;
        UIEventListener.Get(closeTypePanel).onClick = (obj) => { typePanel.SetActive(false); };

        //----初始化奖励----
        award1 = mTrans.Find("Content/award/panel/1").gameObject;
        award2 = mTrans.Find("Content/award/panel/2").gameObject;
        award3 = mTrans.Find("Content/award/panel/3").gameObject;
        award4 = mTrans.Find("Content/award/panel/4").gameObject;

        gameDes = mTrans.Find("Content/aim/desc").GetComponent<UILabel>();
        // The handler only updates heads whose role id matches the local player or the current
        // opponent.
        Singleton<RoleHeadPicManager>.Instance.onPicDownload += OnPicDownloadHandler;
        InitBgPic();
        Init();
    }

    protected override void OnPreDestroy()
    {
        // The singleton can be null during teardown, in which case the unsubscription is skipped.
        if (Singleton<RoleHeadPicManager>.Instance != null)
        {
            Singleton<RoleHeadPicManager>.Instance.onPicDownload -= OnPicDownloadHandler;
        }
    }

    void InitModeList()
    {
        Database.Cfgrace_chaosmode cfg = null;

        Transform itemGo = null;
        // Config rows are keyed from 1 to rowCount inclusive; keys with no row return null and are
        // skipped.
        for (int i = 1; i <= Database.Cfgrace_chaosmode.rowCount; i++)
        {
            cfg = Database.Cfgrace_chaosmode.Get(i);
            if (cfg != null)
            {
               
                itemGo = NGUITools.AddChild(typeGrid.gameObject, typeTmp).transform;
                itemGo.gameObject.SetActive(true);

                UIResourPath.SetAllIcon(ResourceType.Skill, itemGo.Find("icon").GetComponent<UISprite>(), cfg.icon.ToString());
                itemGo.Find("name").GetComponent<UILabel>().text = cfg.name;
                itemGo.Find("label").GetComponent<UILabel>().text = cfg.text;
            }
        
        
        }

        // Lays out the clones once all of them are added.
        typeGrid.Reposition();
    }

    void Init()
    {
        // raceType is zero-based against one-based config keys: raceType 0 reads row 1, raceType 2
        // reads row 3. A missing row leaves the description empty.
        Database.Cfgrace_chaosmode mode = Database.Cfgrace_chaosmode.Get(Singleton<BikeRaceManager>.Instance.raceType + 1);
        gameDes.text = mode == null ? "" : mode.text2;


        InitAward();
        InitMeInfo();
        InitOtherInfo();
    }

    void InitAward()
    {
        // race_rewardA is read as rows of [itemId, count]; rows 0 to 2 fill award1 to award3, so
        // the setting needs at least three rows of two values or the indexing throws. A row {X, 5}
        // becomes an item with id X and count 5.
        int[][] s = Database.Cfgglobalsetup.GetIntArray_2d("race_rewardA");

        Goods.ItemInfo item = new Goods.ItemInfo(); 
        item.m_id =(uint) s[0][0];
        item.m_count = (uint)s[0][1];
        CreatAward(award1,item);

        item = new Goods.ItemInfo();
        item.m_id = (uint)s[1][0];
        item.m_count = (uint)s[1][1];
        CreatAward(award2, item);

        item = new Goods.ItemInfo();
        item.m_id = (uint)s[2][0];
        item.m_count = (uint)s[2][1];
        CreatAward(award3, item);

        // race_rewardB is one flat [itemId, count] pair for the fourth slot.
        int[] b = Database.Cfgglobalsetup.GetIntArray("race_rewardB");
        item = new Goods.ItemInfo();
        item.m_id = (uint)b[0];
        item.m_count = (uint)b[1];
        CreatAward(award4, item);
    }

    void CreatAward(GameObject parent, Goods.ItemInfo item)
    {
        // The clone is added and activated before the config check, so an unknown item id leaves
        // an empty active slot with no click handler.
        Transform go = NGUITools.AddChild(parent, itemTmp).transform;
        go.gameObject.SetActive(true);
        Database.Cfgitem cfg = Database.Cfgitem.Get((int)item.m_id);
        if (cfg == null)
        {
            return;
        }
        // The count label is shown only for a non-zero count; m_count is unsigned, so both tests
        // mean the same.
        if ( item.m_count >0)
        {
            go.Find("Num").GetComponent<UILabel>().text = item.m_count.ToString();
        }
        go.Find("Num").gameObject.SetActive(item.m_count != 0);
        go.Find("Bind").gameObject.SetActive(item.isBind);
        UIResourPath.SetAllIcon(ResourceType.Item, go.Find("Icon").GetComponent<UISprite>(), cfg.iconPath.ToString());
        // Quality backgrounds are set for 0 to 5 only; outside that range the template's
        // background is left as it is.
        if (cfg.quality >= 0 && cfg.quality <= 5)
        {
            UIResourPath.SetQualityBgGrid(go.Find("QualityBg").GetComponent<UISprite>(), cfg.quality);
        }
        // The item is stored on the clone so ClickItem can read its id back from the clicked
        // object.
        Common.UICustomDataHolder.Get(go.gameObject).data = item;
        UIEventListener.Get(go.gameObject).onClick = ClickItem;
    }

    void ClickItem(GameObject obj)
    {
        // The stored data is cast to Goods.GoodsInfoBase; if the cast fails, no tips are shown.
        Goods.GoodsInfoBase item = Common.UICustomDataHolder.Get(obj).data as Goods.GoodsInfoBase;
        if (item != null)
        {
            Singleton<BaseTips>.Instance.TipsPanelShow((int)item.m_id, obj, true);
        }
    }

    void InitMeInfo()
    {
        // Reads the local player's base properties from LPersistentData.props, not from the scene
        // entity used by InitOtherInfo.
        RolePropertyComponent props = LPersistentData.props;
        int race = props.GetBaseProp<int>(RolebaseAttribute.Race);
        int sex = props.GetBaseProp<int>(RolebaseAttribute.Sex);
        int career = props.GetBaseProp<int>(RolebaseAttribute.Career);
        int head = props.GetBaseProp<int>(RolebaseAttribute.BaseHeadID);
        UInt64 roleID = props.GetBaseProp<UInt64>(RolebaseAttribute.RoleID);
        InitHead(race, sex, career, head, roleID, meHead, meHeadTex);
        meLv.text = props.GetBaseProp<int>(RolebaseAttribute.Level).ToString();
        meName.text = props.GetBaseProp<string>(RolebaseAttribute.Name);
    }

    void InitOtherInfo()
    {
        // Without a local player entity neither block is toggled, and both keep their prefab
        // state.
        LocalPlayer lp = Common.CommonHelper.EntityHelps.GetLP();
        if (lp != null)
        {
            // This value is used as the opponent's scene entity id; when it is set but no Player
            // is found, otherInfo is shown with whatever the labels already held.
            UInt64 otherID = lp.props.GetBaseProp<UInt64>(RolebaseAttribute.OtherMountCode);
            if (otherID == 0)//无匹配玩家
            {
                otherInfo.SetActive(false);
                noOtherTips.SetActive(true);
            }
            else
            {
                noOtherTips.SetActive(false);
                otherInfo.SetActive(true);
                Player otherPlayer = WorldState.activeScene.Find<Player>(otherID);
                if (otherPlayer != null)
                {

                    otherLv.text = otherPlayer.GetProp_Level().ToString();
                    otherName.text = otherPlayer.GetProp_Name();
                    int race = (int)otherPlayer.GetProp_Race();
                    int sex = (int)otherPlayer.GetProp_Sex();
                    int career = (int)otherPlayer.GetProp_Career();
                    int head = (int)otherPlayer.GetProp_BaseHead();
                    UInt64 roleID = otherPlayer.props.GetBaseProp<UInt64>(RolebaseAttribute.RoleID);
                    InitHead(race, sex, career, head, roleID, otherHead, otherHeadTex);
                }
            }
        }
    }

    void ClickMatch(GameObject obj)
    {
        Singleton<BikeRaceManager>.Instance.RequestRaceApply();
    }

    void CloseScene(GameObject obj)
    {
        Common.UIManager.Instance.CloseScene(this);
    }

    void InitBgPic()
    {
        // The callback checks the captured reference: while it is set, a non-null texture is shown
        // and the result is added to m_dynaUsedTextures; when it is null, the texture is unloaded
        // instead. The reference is cleared after the first run.
        BikeRaceEnterPanel tPanel = this;
        TextureLoader.AsyncLoadTexture(texturePath, (retObject) =>
        {
            Texture2D texture = retObject as Texture2D;
            if (tPanel != null)//还没打开或者已经关闭面板
            {
                if (texture != null)
                {
                    this.texture.mainTexture = texture;
                }

                m_dynaUsedTextures.Add(texture);
            }
            else
            {
                TextureLoader.UnloadTexture(ref texture);
            }
            tPanel = null;
        });
    }

    void InitHead(int race, int sex, int career, int head, UInt64 roleID, UISprite icon, UITexture headTex)
    {
        // The sprite is always set first, so it is ready whenever the downloaded picture is
        // missing.
        PlayerCareer.SetHeadIcon(race, sex, career, head,icon);
        Texture2D headTexture = Singleton<RoleHeadPicManager>.Instance.GetRoleHeadPic(roleID);
        if (headTexture != null)
        {
            icon.gameObject.SetActive(false);
            headTex.gameObject.SetActive(true);
            headTex.mainTexture = headTexture;
        }
        else
        {
            icon.gameObject.SetActive(true);
            headTex.gameObject.SetActive(false);
        }
    }

    void OnPicDownloadHandler(ulong id)
    {
        RolePropertyComponent props = LPersistentData.props;
        // The opponent is matched by the RoleID of the Player found through OtherMountCode, since
        // download ids are compared as role ids, as with myID.
        UInt64 otherID = props.GetBaseProp<UInt64>(RolebaseAttribute.OtherMountCode);
        UInt64 myID = props.GetBaseProp<UInt64>(RolebaseAttribute.RoleID);
        UISprite icon = null;
        UITexture headTex = null;
        Texture2D tex = null;
        if (myID == id)
        {
            tex = Singleton<RoleHeadPicManager>.Instance.GetRoleHeadPic(id);
            icon = meHead;
            headTex = meHeadTex;
        }
        else if (otherID != 0)
        {
            Player other = WorldState.activeScene.Find<Player>(otherID);
            if (other != null)
            {
                UInt64 otherRoleID = other.props.GetBaseProp<UInt64>(RolebaseAttribute.RoleID);
                if (otherRoleID == id)
               {
                   tex = Singleton<RoleHeadPicManager>.Instance.GetRoleHeadPic(id);
                   icon = otherHead;
                   headTex = otherHeadTex;
               }
            }
        }
        // If a head matched but no texture is cached yet, it falls back to its sprite; if neither
        // head matched, icon stays null and nothing changes.
        if (tex != null && icon != null && headTex != null)
        {
            icon.gameObject.SetActive(false);
            headTex.gameObject.SetActive(true);
            headTex.mainTexture = tex;
        }
        else if (icon != null && headTex != null)
        {
            icon.gameObject.SetActive(true);
            headTex.gameObject.SetActive(false);
        }
    }
}
