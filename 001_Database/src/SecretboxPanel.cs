/*
 * Drives the star-moon box panel, which shows the box and key counts from the bag, three draggable
 * fashion previews built from global config, and buttons that confirm and send a box-opening
 * request. Open finds or opens the scene, stores the goods info and calls InitPanel, while
 * OnUIResLoaded looks up the widgets and wires the handlers once the prefab is loaded. The open
 * handlers set m_openNum, which the confirm callback sends and updateBoxNum later subtracts from
 * both counts. Update ticks every preview skin, and OnPreDestroy releases the skins and the object
 * camera.
 */
using UnityEngine;
using System.Collections.Generic;
using Network.Messages;
using Database;
using Locale;
using Goods;
using System;
using PelnoTra;
using Common;
public class SecretboxPanel : UIScene
{
    UILabel m_bindDiamond;
    UILabel m_TxtKeyNum;

    GameObject m_addBox;
    GameObject m_addKey;
    GameObject m_btnOpenOneTime;
    GameObject m_btnOpenTenTime;
    GameObject m_btnShowReward;

    /// <summary>
    /// Skins built by DisplayFashionModel, added in slot order; OnDrag_whirl relies on index i
    /// reaching slot i's model.
    /// </summary>
    List<PlayerSkinUI> m_allPlayerSkin;
    GameObject[] m_allWhirl;
    GameObject m_playerWhirl_0;
    GameObject m_playerWhirl_1;
    GameObject m_playerWhirl_2;

    GameObject[] m_allModel;//静态模型
    GameObject m_Mode_0;
    GameObject m_Mode_1;
    GameObject m_Mode_2;

    UILabel[] m_allTips;
    UILabel m_tips_0;
    UILabel m_tips_1;
    UILabel m_tips_2;

    /// <summary>
    /// Player sex read in InitPanel: 0 picks config columns 0 and 1, and any other value picks
    /// columns 2 and 3.
    /// </summary>
    int m_sex;
    uint m_boxNum;
    uint m_keyNum;
    /// <summary>
    /// Boxes to open in the pending request; the open handlers set it, and the confirm message and
    /// updateBoxNum both use it.
    /// </summary>
    uint m_openNum;

    /// <summary>
    /// Bag item ids of the box and the key, used for the counts and by the add buttons.
    /// </summary>
    const int m_boxId = 23000;
    const int m_keyId = 23001;
    /// <summary>
    /// Minimum number of seconds between handled open clicks.
    /// </summary>
    float m_clickWaitTime = 1f;
    Goods.GoodsInfoBase m_info;

    /// <summary>
    /// Time before which open clicks are ignored; each handled click sets it to Time.time plus
    /// m_clickWaitTime.
    /// </summary>
    float m_clickInitTime = 0f;

    public static SecretboxPanel Open(Goods.GoodsInfoBase info)
    {
        SecretboxPanel panel = Common.UIManager.Instance.FindUISceneByType<SecretboxPanel>(false);
        if (panel == null)
            panel = Common.UIManager.Instance.OpenScene<SecretboxPanel>("UI/Panel/Secretbox/SecretboxPanel", true, true);
        else
            panel.gameObject.SetActive(true);
        // InitPanel replaces the passed info with the bag's box entry, and the open request uses
        // that entry's uid.
        panel.m_info = info;
        panel.InitPanel();
        return panel;
    }

    public override UISceneType sceneType
    {
        get { return UISceneType.Normal; }
    }

    protected override void OnUIResLoaded()
    {
        // The object camera renders the 3D previews; OnPreDestroy closes it again.
        Common.UIManager.Instance.OpenCamera(Common.CameraType.ObjCamera);
        var target = rootTransform.Find("target");
        var widget = target.GetComponent<UIWidget>();
        var root = Common.UIManager.Instance.root.GetComponent<UIRoot>();
        // Sizes the target widget to the whole screen in UI root units; for example, a screen 1920
        // pixels wide with a pixel size adjustment of 0.5 gives a width of 960.
        widget.width = (int)(ScreenTool.width * root.pixelSizeAdjustment); 
        widget.height = (int)(ScreenTool.height * root.pixelSizeAdjustment);
        m_bindDiamond = rootTransform.Find("rightTop/count/value").GetComponent<UILabel>();
        m_TxtKeyNum = rootTransform.Find("rightTop/count_0/value").GetComponent<UILabel>();
        m_addBox = rootTransform.Find("rightTop/count/add").gameObject;
        m_addKey = rootTransform.Find("rightTop/count_0/add").gameObject;
        m_btnOpenOneTime = rootTransform.Find("rightBottom/btnGrid/openOnce").gameObject;
        m_btnOpenTenTime = rootTransform.Find("rightBottom/btnGrid/openTens").gameObject;
        m_btnShowReward = rootTransform.Find("rightBottom/btnGrid/showRewardBtn").gameObject;

        // Created here and not in InitPanel; InitPanel destroys and clears the existing skins
        // before adding new ones.
        m_allPlayerSkin = new List<PlayerSkinUI>();
        m_playerWhirl_0 = rootTransform.FindChild("center/members/0/Whirl").gameObject;
        m_playerWhirl_1 = rootTransform.FindChild("center/members/1/Whirl").gameObject;
        m_playerWhirl_2 = rootTransform.FindChild("center/members/2/Whirl").gameObject;
        m_allWhirl = new GameObject[] { m_playerWhirl_0, m_playerWhirl_1, m_playerWhirl_2 };

        m_Mode_0 = rootTransform.FindChild("center/members/0/Model").gameObject;
        m_Mode_1 = rootTransform.FindChild("center/members/1/Model").gameObject;
        m_Mode_2 = rootTransform.FindChild("center/members/2/Model").gameObject;
        m_allModel = new GameObject[] { m_Mode_0, m_Mode_1, m_Mode_2 };

        m_tips_0 = rootTransform.Find("center/members/0/bg/tips").GetComponent<UILabel>();
        m_tips_1 = rootTransform.Find("center/members/1/bg/tips").GetComponent<UILabel>();
        m_tips_2 = rootTransform.Find("center/members/2/bg/tips").GetComponent<UILabel>();
        m_allTips = new UILabel[] { m_tips_0, m_tips_1, m_tips_2 };

        UIEventListener.Get(m_addBox).onClick = btnClickAddBoxHandler;
        UIEventListener.Get(m_addKey).onClick = btnClickAddKetHandler;
        UIEventListener.Get(m_btnOpenOneTime).onClick = btnClickOpenOnceHandler;
        UIEventListener.Get(m_btnOpenTenTime).onClick = btnOpenTensHandler;
        UIEventListener.Get(m_btnShowReward).onClick = btnShowRewardHandler;

        // The drag listeners are added with += and all route to OnDrag_whirl, which finds the slot
        // by comparing the sender.
        UIEventListener.Get(m_playerWhirl_0).onDrag += OnDrag_whirl;
        UIEventListener.Get(m_playerWhirl_1).onDrag += OnDrag_whirl;
        UIEventListener.Get(m_playerWhirl_2).onDrag += OnDrag_whirl;

        UIEventListener.Get(rootTransform.FindChild("rightTop/close").gameObject).onClick =
            (GameObject _go) =>
        {
            Common.UIManager.Instance.CloseScene(this, true);
        };
    }
  
    private void InitPanel()
    {
        LoadTexture();
        
        // The counts are read from the bag each time the panel is initialised; after an opening,
        // updateBoxNum adjusts them locally.
        m_boxNum = (uint)Singleton<BackpackInfoManager>.Instance.GetItemCountInBag(m_boxId);
        m_keyNum = (uint)Singleton<BackpackInfoManager>.Instance.GetItemCountInBag(m_keyId);
        m_sex = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Sex);
        m_info = Singleton<BackpackInfoManager>.Instance.GetGoodsByID(Goods.ContainerType.Item_Location_Bag, (uint)m_boxId);
        m_bindDiamond.text = m_boxNum.ToString();
        m_TxtKeyNum.text = m_keyNum.ToString();
        // Each row of starmoonbox_model describes one preview: columns 0 and 1 hold one sex's
        // clothes, columns 2 and 3 the other's, and columns from 4 on hold accessories that both
        // share.
        int[][] starmoonbox_model = Cfgglobalsetup.GetIntArray_2d("starmoonbox_model");
        List<ushort> listFashoinID = null;
        Cfgfashion fashion = null;
        int index = m_sex == 0 ? 0 : 2;
        // Skins from an earlier InitPanel are destroyed first, so reopening the panel does not
        // stack models.
        for (int i = 0; i < m_allPlayerSkin.Count; i++)
        {
            if (m_allPlayerSkin[i] != null)
                m_allPlayerSkin[i].Destroy();
        }
        m_allPlayerSkin.Clear();
        for (int i = 0; i < 4; i++)
        {
            // Config rows map to slots by index, and loop indexes past the end of the config are
            // skipped.
            if (i < starmoonbox_model.Length)
            {
                listFashoinID = new List<ushort>();
                listFashoinID.Add((ushort)starmoonbox_model[i][index]);   //性别衣服
                listFashoinID.Add((ushort)starmoonbox_model[i][index + 1]);
                for (int j = 4; j < starmoonbox_model[i].Length; j++)     //除衣服以外的配饰
                {
                    listFashoinID.Add((ushort)starmoonbox_model[i][j]);
                }
                // The slot label uses the name of the first clothing id for this sex; if no
                // fashion config matches, the label keeps its old text.
                fashion = Cfgfashion.Get(starmoonbox_model[i][index]);
                if (fashion != null)
                {
                    m_allTips[i].text = fashion.name;
                }
                DisplayFashionModel(listFashoinID, m_allPlayerSkin, m_allWhirl[i], m_allModel[i]);
            }
        }
    }
    public void updateBoxNum()//更新神秘盒子和钥匙数量
    {
        // Uses the m_openNum of the last open request; for example, 12 boxes and 7 keys after
        // opening 7 show 5 and 0.
        m_boxNum -= m_openNum;
        m_keyNum -= m_openNum;
        m_bindDiamond.text = m_boxNum.ToString();
        m_TxtKeyNum.text = m_keyNum.ToString();
    }
    void Update()
    {
        for (int i = 0; i < m_allPlayerSkin.Count; i++)
        {
            if (m_allPlayerSkin[i] != null)
            {
                m_allPlayerSkin[i].Update();
            }
        }
    }
    void DisplayFashionModel(List<ushort> FashionID, List<PlayerSkinUI> playerSkinList, GameObject m_drag, GameObject parent)
    {
        PlayerSkinUI playerSkin;
        RolePropertyComponent roleAtt = LPersistentData.props;
        // The preview wears the player's first equipment id at quality 1 and the given fashion
        // ids, built on the player's race, sex, career and head.
        int equipID = roleAtt.GetBaseProp<int>(RolebaseAttribute.__EquipmentIDBegin);
        visibleEquip visEquip = new visibleEquip();
        visEquip.m_equipID = (uint)equipID;
        visEquip.m_quality = 1;
        playerSkin = new PlayerSkinUI(roleAtt.GetBaseProp<int>(RolebaseAttribute.Race),
                                         roleAtt.GetBaseProp<int>(RolebaseAttribute.Sex),
                                         roleAtt.GetBaseProp<int>(RolebaseAttribute.Career),
                                         roleAtt.GetBaseProp<int>(RolebaseAttribute.BaseHeadID),
                                         new List<visibleEquip>() { visEquip }, FashionID,
                                         null, 0, PelroTo.LayerUtils.UIRole, "");

        // A skin is kept only when its model root was created; it then loops idle and is parented
        // under the slot's Model object together with the slot's Whirl drag object.
        if (playerSkin != null && playerSkin.skin.root != null)
        {
            playerSkin.Play("idle", WrapMode.Loop);
            playerSkin.SetModelParent(parent, m_drag, new Vector3(10 , 180, 0), 330);
            playerSkinList.Add(playerSkin);
        }


    }
    void OnDrag_whirl(GameObject go, Vector2 m)
    {
        for (int i = 0; i < m_allWhirl.Length; i++)
        {
            if (m_allWhirl[i] == go)
            {
                if (i < m_allPlayerSkin.Count)
                {
                    if (m_allPlayerSkin[i] != null)
                    {
                        // The drag delta goes to the skin at the same index as the dragged Whirl
                        // object.
                        m_allPlayerSkin[i].OnDrag_Role(null, m);
                    }
                }
            }
        }

    }
    //when click on open one Time
    void btnClickOpenOnceHandler(GameObject go)
    {
        // Clicks within the wait window after the last handled click are ignored.
        if (m_clickInitTime > Time.time)
        {
            return;
        }
        // A lack of boxes is reported before a lack of keys, and these early returns do not start
        // the wait window.
        if (m_boxNum <= 0)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(
                TextDef.starmoon_lackbox), null, null);
            return;
        }
        else if (m_keyNum <= 0)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(
                TextDef.starmoon_lackkey), null, null);
            return;
        }
        else
        {
            m_openNum = 1;
        }
        // Confirm sends U2GS_UseStarMoonBox with the bag entry's uid and the count, and cancel
        // only closes the dialog; the lambda reads m_openNum when confirm is pressed, not when the
        // dialog opens.
        if (m_boxNum > 0 && m_keyNum > 0 && m_openNum > 0)
        {
            ButtonInformation info1 = new ButtonInformation();
            info1.buttonName = Singleton<Locale.TextManager>.Instance.GetTextConfirm();
            info1.buttonFunc = () =>
            {
                U2GS_UseStarMoonBox msg = new U2GS_UseStarMoonBox();
                msg.m_itemUID = m_info.m_uid;
                msg.m_useNum = (ushort)m_openNum;
                //向服务器发送消息
                Network.Networker.Instance.SendMessage(msg);
            };

            ButtonInformation info2 = new ButtonInformation();
            info2.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();
            info2.buttonFunc = null;

            string strHint = string.Format(TextManager.GetText_S(Locale.TextDef.starmoon_text_openone));
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, strHint, info1, info2, 20);
        }
        m_clickInitTime = Time.time + m_clickWaitTime;
        
    }
    //when click on open ten Time
    void btnOpenTensHandler(GameObject go)
    {
        if (m_clickInitTime > Time.time)
        {
            return;
        }
        if (m_boxNum <= 0)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(Locale.TextDef.starmoon_lackbox), null, null);
            return;
        }
        else if (m_keyNum <= 0)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(Locale.TextDef.starmoon_lackkey), null, null);
            return;
        }
        else
        {
            // Ten-open uses the smaller of the box and key counts, capped at 10: 15 boxes and 7
            // keys open 7, 3 boxes and 20 keys open 3, and 12 of each open 10.
            if (m_boxNum > m_keyNum)
            {
                m_openNum = m_keyNum > 10 ? (uint)10: m_keyNum;
            }
            else
            {
                m_openNum = m_boxNum > 10 ? (uint)10:m_boxNum;
            }
        }
        if (m_openNum > 0)
        {
            ButtonInformation info1 = new ButtonInformation();
            info1.buttonName = Singleton<Locale.TextManager>.Instance.GetTextConfirm();
            info1.buttonFunc = () =>
            {
                U2GS_UseStarMoonBox msg = new U2GS_UseStarMoonBox();
                msg.m_itemUID = m_info.m_uid;
                msg.m_useNum = (ushort)m_openNum;
                //向服务器发送消息
                Network.Networker.Instance.SendMessage(msg);
            };

            ButtonInformation info2 = new ButtonInformation();
            info2.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();
            info2.buttonFunc = null;

            // The open-ten text gets the count as both format arguments.
            string strHint = string.Format(TextManager.GetText_S(Locale.TextDef.starmoon_text_openten), m_openNum, m_openNum);
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, strHint, info1, info2, 20);
        }
        m_clickInitTime = Time.time + m_clickWaitTime;
    }
    //when click on show reward
    void btnShowRewardHandler(GameObject go)
    {
        //打开查看奖励界面
        SecretboxShowRewardPanel.Open();
    }
    //when click on add box
    void btnClickAddBoxHandler(GameObject go)
    {
        // Opens the item jump panel for the box id, naming this panel as the caller.
        ItemJumpPanel.ItemJump_0(m_boxId, Common.UIPanelName.SecretboxPanel);
    }
    void btnClickAddKetHandler(GameObject go)
    {
        ItemJumpPanel.ItemJump_0(m_keyId, Common.UIPanelName.SecretboxPanel);
    }
    #region 产品需求
    void LoadTexture()
    {
        // The background loads asynchronously; if the panel was destroyed before the callback
        // runs, Unity's bool conversion of this is false and the texture is unloaded instead of
        // assigned.
        TextureLoader.AsyncLoadTexture("Textures/UI/BaseFrame_StarMoon_Bg", (retObject) =>
        {
            Texture2D retTexture = retObject as Texture2D;
            if (this)
            {
                UITexture uiTexture = NGUITools.FindChildComponent<UITexture>(rootTransform, "center/bgTexture");
                if (uiTexture != null && retTexture != null)
                    uiTexture.mainTexture = retTexture;
                // The texture is registered with the panel's dynamic textures even when the
                // UITexture was not found.
                AddDynaUsedTextures(retTexture);
            }
            else
            {
                TextureLoader.UnloadTexture(ref retTexture);
            }

        });
    }
    #endregion
    /// <summary>
    /// Closes the object camera opened in OnUIResLoaded and destroys every preview skin, setting
    /// each entry to null so that Update skips it.
    /// </summary>
    protected override void OnPreDestroy()
    {
        if (Common.UIManager.Instance != null)
        {
            Common.UIManager.Instance.CloseCamera(Common.CameraType.ObjCamera);
        }

        for (int i = 0; i < m_allPlayerSkin.Count; i++)
        {
            if (m_allPlayerSkin[i] != null)
            {
                m_allPlayerSkin[i].Destroy();
                m_allPlayerSkin[i] = null;
            }
        }

    }
}
