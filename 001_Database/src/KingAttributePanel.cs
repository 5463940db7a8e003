/*
 * Shows the king-war mirror guardian's detail panel: name, level, clique, power, defend days,
 * mirror HP, and a 3D model built from the guardian's equipment. OnUIResLoaded finds the UI nodes,
 * wires the clicks, then calls InitPanelData, which reads the mirror info message held by the
 * world panel logic. When the local player is the guardian, the panel shows repair buttons with
 * computed costs and allows editing the declaration. Other players see view, add-friend,
 * private-chat and flower buttons instead. UpdateMirrorHp refreshes HP and repair cost from repair
 * replies, and OnPreDestroy releases the model, the static message and the camera.
 */
using UnityEngine;
using Common;
using GameLogic;
using Network.Messages;
using Network;
using System;
using Database;
using EquipmentDefine;
using Locale;

/// <summary>
/// Node references are found once in OnUIResLoaded. m_tmpMsg is static, so every instance shares
/// it; InitPanelData sets it and OnPreDestroy clears it. The repair fields are only filled for the
/// guardian.
/// </summary>
public class KingAttributePanel : UIScene
{
    /// <summary>
    /// 基础信息栏目
    /// </summary>
    private Transform m_baseInfo;

    /// <summary>
    /// 防守者展示栏目
    /// </summary>
    private Transform m_defenderShow;

    /// <summary>
    /// 镜子血量
    /// </summary>
    private UIProgressBar m_mirrorHp;

    /// <summary>
    /// 镜子血量文字
    /// </summary>
    private UILabel m_mirrorHPText;

    /// <summary>
    /// 模型的父节点
    /// </summary>
    private Transform m_modelRoot;

    /// <summary>
    /// 守护者名字
    /// </summary>
    private UILabel m_name;

    /// <summary>
    /// 守护者等级
    /// </summary>
    private UILabel m_level;

    /// <summary>
    /// 守护者联盟
    /// </summary>
    private UILabel m_cliqueName;

    /// <summary>
    /// 守护者战力
    /// </summary>
    private UILabel m_defendPower;

    /// <summary>
    /// 守护者防御天数
    /// </summary>
    private UILabel m_defendDays;

    /// <summary>
    /// 守护者模型
    /// </summary>
    private PlayerSkinUI m_defenderModel;

    /// <summary>
    /// 背景
    /// </summary>
    private UITexture m_BGTexture;

    /// <summary>
    /// 宣言
    /// </summary>
    private UIInput m_declaration;

    /// <summary>
    /// 修改宣言按钮
    /// </summary>
    private GameObject m_changeButton;

    /// <summary>
    /// 取消修改宣言
    /// </summary>
    private GameObject m_cancelButton;

    /// <summary>
    /// 观看者显示相关信息栏目
    /// </summary>
    private Transform m_othersShow;

    /// <summary>
    /// 模型缩放
    /// </summary>
    private int m_defenderModelScale = 300;

    /// <summary>
    /// 模型旋转
    /// </summary>
    private Vector3 m_defenderModelRotation = new Vector3(0, -180, 0);

    /// <summary>
    /// 判断自己是否为守护者
    /// </summary>
    private bool m_isDefender;

    /// <summary>
    /// 修复一次花费文字
    /// </summary>
    private UILabel m_costOneText;

    /// <summary>
    /// 修复全部花费的文字
    /// </summary>
    private UILabel m_costAllText;

    /// <summary>
    /// 修复全部花费
    /// </summary>
    private ulong m_repairAllCost;

    /// <summary>
    /// 修复全部总血量
    /// </summary>
    private ulong m_repairAllHp;

    /// <summary>
    /// 修复每次花费
    /// </summary>
    private int m_costOne;

    /// <summary>
    /// 每次修复的血量
    /// </summary>
    private int m_eachRepair;

    /// <summary>
    /// 每次修复花费血量的百分比
    /// </summary>
    private float m_eachRepairPercent;

    /// <summary>
    /// 消息服务器发来的消息
    /// </summary>
    private static GS2U_MarrorInfoAck m_tmpMsg = null;

    /// <summary>
    /// 打开界面，外部接口
    /// </summary>
    /// <returns></returns>
    public static KingAttributePanel Open()
    {
        // Looks up an existing panel first, so a second Open reactivates it instead of loading the
        // prefab again.
        KingAttributePanel tmpObj = UIManager.Instance.FindUISceneByType<KingAttributePanel>(false);
        if (tmpObj == null)
        {
            tmpObj = UIManager.Instance.OpenScene<KingAttributePanel>("UI/Panel/KingWarWorld/TheKingAttributePanel", true, true);
        }
        else
        {
            tmpObj.gameObject.SetActive(true);
        }
        return tmpObj;
    }


    /// <summary>
    /// 关闭面板，外部接口
    /// </summary>
    public static void Close()
    {
        // Does nothing when no panel is open.
        KingAttributePanel tmpObj = UIManager.Instance.FindUISceneByType<KingAttributePanel>(false);
        if (tmpObj != null)
        {
            UIManager.Instance.CloseScene(tmpObj);
        }
    }

    /// <summary>
    /// 初始化资源+初始化界面数据
    /// </summary>
    protected override void OnUIResLoaded()
    {
        // The world UI camera opened here is closed again in OnPreDestroy, so the two calls must
        // stay paired.
        UIManager.Instance.OpenCamera(CameraType.World_UICamera);
        this.m_BGTexture = this.rootTransform.Find("Title/BG1/Texture").GetComponent<UITexture>();
        _LoadTexture("Textures/UI/BG_Rank", m_BGTexture);
        this.m_declaration = this.rootTransform.Find("Title/BG2/Desc").GetComponent<UIInput>();
        m_changeButton = this.rootTransform.Find("Title/BG2/Change").gameObject;
        // Both declaration buttons start hidden. InitPanelData shows the change button only for
        // the guardian, and the cancel button appears only while editing.
        m_changeButton.SetActive(false);
        m_cancelButton = this.rootTransform.Find("Title/BG2/Cancel").gameObject;
        m_cancelButton.SetActive(false);
        // The Others and Defender nodes must be found before InitEvent, which attaches handlers to
        // their children.
        Transform defendInfo = _rootTransform.Find("DefendInfo");
        m_othersShow = defendInfo.Find("Others");
        m_defenderShow = defendInfo.Find("Defender");
        m_baseInfo = defendInfo.Find("BaseInfo");
        m_modelRoot = defendInfo.Find("Model");
        m_name = m_baseInfo.Find("Name/Text").GetComponent<UILabel>();
        m_level = m_baseInfo.Find("Level/Text").GetComponent<UILabel>();
        m_cliqueName = m_baseInfo.Find("Clique/Text").GetComponent<UILabel>();
        m_defendPower = m_baseInfo.Find("Power/Text").GetComponent<UILabel>();
        m_defendDays = m_baseInfo.Find("Days/Text").GetComponent<UILabel>();
        m_mirrorHp = m_baseInfo.Find("HpProgress").GetComponent<UIProgressBar>();
        m_mirrorHPText=m_mirrorHp.transform.Find("Value").GetComponent<UILabel>();
        m_baseInfo.gameObject.SetActive(true);
        m_costOneText = m_defenderShow.Find("RepairOne/Cost").GetComponent<UILabel>();
        m_costAllText = m_defenderShow.Find("RepairAll/Cost").GetComponent<UILabel>();
        // The repair fraction comes from row 0, column 1 of a 2D float config; one repair restores
        // mirror max HP times this fraction.
        m_eachRepairPercent = Cfgglobalsetup.GetFloatArray_2d("kingBattleRepairMirrorCfg")[0][1];
        m_costOne = Cfgglobalsetup.GetInt("world_guardian_one");
        // Handlers are wired before the data is shown. InitEvent uses += for most buttons, so it
        // must run only once per panel.
        InitEvent();
        InitPanelData();
    }

    /// <summary>
    /// 事件注册
    /// </summary>
    private void InitEvent()
    {
        UIEventListener.Get(_rootTransform.Find("ButtonClose").gameObject).onClick += this.OnClick_Close;
        UIEventListener.Get(this.m_othersShow.Find("Refer").gameObject).onClick += OnClick_Refer;
        UIEventListener.Get(this.m_othersShow.Find("AddFriend").gameObject).onClick += OnClick_AddFriend;
        UIEventListener.Get(this.m_othersShow.Find("ChatPrivate").gameObject).onClick += OnClick_ChatPrivate;
        UIEventListener.Get(this.m_othersShow.Find("GiveFlower").gameObject).onClick += OnClick_GiveFlower;
        UIEventListener.Get(this.m_defenderShow.Find("RepairOne").gameObject).onClick += OnClick_RepairMirror;
        UIEventListener.Get(this.m_defenderShow.Find("RepairAll").gameObject).onClick += OnClick_RepairMirror;
        // Assignment instead of += leaves the cancel button with exactly this one handler.
        UIEventListener.Get(this.m_cancelButton).onClick = OnClick_CancelChange;
    }

    /// <summary>
    /// 初始化各种按钮文字及对应功能
    /// </summary>
    public void InitPanelData()
    {
        // The message must already be set here, since every line below reads it.
        m_tmpMsg = Singleton<KingWarWorldPanelLogic>.Instance.m_marrorInfo;
        // Role IDs are compared as strings. A match makes this the guardian's view and decides
        // which of the two button groups is shown.
        m_isDefender = WorldState.activeScene.GetLocalPlayer().GetProp_RoleID() == m_tmpMsg.m_roleID.ToString();
        m_defenderShow.gameObject.SetActive(m_isDefender);
        m_othersShow.gameObject.SetActive(!m_isDefender);
        m_name.text = m_tmpMsg.m_nickName;
        m_level.text = m_tmpMsg.m_playerLevel + TextManager.GetText_S(TextDef.level);
        // An empty clique string shows the localized no-clique text instead of a blank label.
        if (m_tmpMsg.m_clique == "")
            m_cliqueName.text = TextManager.GetText_S(TextDef.worldsGuard_family_no);
        else
            m_cliqueName.text = m_tmpMsg.m_clique;
        m_defendPower.text = m_tmpMsg.m_playerForce.ToString();
        m_defendDays.text = m_tmpMsg.m_defendDays.ToString();
        // The bar value is current HP over max HP, e.g. 3000 of 10000 gives 0.3.
        m_mirrorHp.value = (float)m_tmpMsg.m_mirrorLastHp / (float)m_tmpMsg.m_mirrorMaxHp;
        m_mirrorHPText.text = UIData.FormatNumber(m_tmpMsg.m_mirrorLastHp) + "/" + UIData.FormatNumber(m_tmpMsg.m_mirrorMaxHp);
        if (m_isDefender)
        {
            m_costOneText.text = m_costOne.ToString();
            // Costs are computed only when the mirror is damaged. At full HP the all-repair label
            // shows 0 and m_eachRepair keeps its earlier value.
            if (m_tmpMsg.m_mirrorMaxHp > m_tmpMsg.m_mirrorLastHp)
            {
                // For example, max HP 10000 with a fraction of 0.1 gives 1000 HP per repair.
                m_eachRepair = (int)((float)m_tmpMsg.m_mirrorMaxHp * m_eachRepairPercent);
                m_repairAllHp = m_tmpMsg.m_mirrorMaxHp - (ulong)m_tmpMsg.m_mirrorLastHp;
                // Integer division counts whole repair steps in the missing HP: 2500 missing at
                // 1000 per repair gives 2, and the remainder is dropped.
                m_repairAllCost = m_repairAllHp / (ulong)m_eachRepair;
                m_costAllText.text = m_repairAllCost.ToString();
            }
            else
            {
                m_costAllText.text = "" + 0;
            }
        }
        // The input's current label text is the fallback, so an empty declaration from the message
        // keeps whatever the input already shows.
        string declaration = this.m_declaration.label.text;
        if (!string.IsNullOrEmpty(m_tmpMsg.m_declaration))
        {
            declaration = m_tmpMsg.m_declaration;
        }
        m_changeButton.SetActive(m_isDefender);
        if (m_isDefender)
        {
            // Assignment replaces any earlier handler, so repeated calls do not stack handlers.
            // From here the button toggles between starting and submitting an edit.
            UIEventListener.Get(m_changeButton.gameObject).onClick = OnClick_SelectInput;
        }
        this.m_declaration.value = declaration;
        // Disabling the input keeps non-guardians from editing the declaration.
        this.m_declaration.enabled = m_isDefender;
        int nWeaponId = 0;
        int nCothesId = 0;
        if (m_tmpMsg.m_equipIDList != null)
        {
            // Each equipment ID is looked up in the config, and only weapons and breastplates feed
            // the model. A later item of the same type overrides an earlier one, IDs without
            // config are skipped, and an empty slot stays 0.
            for (int i = 0; i < m_tmpMsg.m_equipIDList.Count; i++)
            {
                int tmpEquipID = (int)m_tmpMsg.m_equipIDList[i].m_equipID;
                Cfgequipment cfg = Cfgequipment.GetFromDict(tmpEquipID);
                if (cfg != null)
                {
                    switch ((EquipmentDefine.EquipmentType)cfg.Type)
                    {
                        case EquipmentDefine.EquipmentType.Weapon:
                            nWeaponId = tmpEquipID;
                            break;
                        case EquipmentDefine.EquipmentType.Breastplate:
                            nCothesId = tmpEquipID;
                            break;
                    }
                }
            }
        }
        // The previous model is destroyed first, so calling InitPanelData again replaces it rather
        // than leaving a second model under m_modelRoot.
        if (m_defenderModel != null)
        {
            m_defenderModel.Destroy();
            m_defenderModel = null;
        }
        m_defenderModel = new PlayerSkinUI((int)m_tmpMsg.m_race, (int)m_tmpMsg.m_sex, (int)m_tmpMsg.m_career,
            m_tmpMsg.m_head, nWeaponId, nCothesId, m_tmpMsg.m_wingLevel, 15);
        m_defenderModel.SetFashion(m_tmpMsg.m_fashionIDs);
        // The model is parented under the model node with the fixed -180 degree Y rotation and
        // scale 300 from the fields.
        m_defenderModel.SetModelParent(m_modelRoot.gameObject, null, m_defenderModelRotation, m_defenderModelScale);
    }

    /// <summary>
    /// 加载图片资源
    /// </summary>
    /// <param name="path">图片路径</param>
    /// <param name="trans">图片</param>
    private void _LoadTexture(string path, UITexture trans)
    {
        // Loading finishes asynchronously, so the callback must check whether the panel still
        // exists.
        TextureLoader.AsyncLoadTexture(path, (UnityEngine.Object retObject) =>
        {
            Texture2D icon = retObject as Texture2D;
            // Unity's overloaded equality makes this false once the panel object is destroyed, and
            // the loaded texture is then unloaded instead of kept.
            if (this != null)
            {
                UITexture texture = trans;
                if (texture != null && icon != null)
                    texture.mainTexture = icon;
                // Added to m_dynaUsedTextures along with the other textures this panel loaded.
                this.m_dynaUsedTextures.Add(icon);
            }
            else
            {
                TextureLoader.UnloadTexture(ref icon);
            }
        });
    }

    /// <summary>
    /// 释放资源+置空
    /// </summary>
    protected override void OnPreDestroy()
    {
        // Base cleanup runs first. Then the model, the static message and the camera opened in
        // OnUIResLoaded are released.
        base.OnPreDestroy();
        if (m_defenderModel != null)
        {
            m_defenderModel.Destroy();
            m_defenderModel = null;
        }
        // Clearing the static message means a later panel must read fresh data through
        // InitPanelData.
        m_tmpMsg = null;
        // The camera is closed only while the UI manager instance still exists.
        if (UIManager.Instance != null)
        {
            UIManager.Instance.CloseCamera(CameraType.World_UICamera);
        }
    }

    /// <summary>
    ///格式化保留小数
    /// </summary>
    /// <param name="coin"></param>
    /// <returns></returns>
    private string FormatNum(float coin)
    {
        // Values under 10000 print as is. Values below 10^8 are divided by 10000 and rounded to
        // two decimals with the ten-thousand suffix, e.g. 123456 gives 12.35. Larger values are
        // divided by 10^8 and get the hundred-million suffix.
        string sCoin = "";
        if (coin < 10000)
        {
            sCoin = coin.ToString();
        }
        else if (coin >= 10000 && coin < Mathf.Pow(10, 8))
        {
            sCoin = Math.Round(coin / 10000, 2) + TextManager.GetText_S(TextDef.common_ten_thousand);
        }
        else if (coin >= Mathf.Pow(10, 8))
        {
            sCoin = Math.Round(coin / Mathf.Pow(10, 8), 2) + TextManager.GetText_S(TextDef.common_hundred_million);
        }
        return sCoin;
    }

    /// <summary>
    /// 更新镜子血量
    /// </summary>
    /// <param name="msg"></param>
    public void UpdateMirrorHp(GS2U_KingBattleRepairMirror msg)
    {
        // Updates are ignored before the UI nodes are found and for non-guardians, whose repair
        // labels are hidden.
        if (!hasLoaded || msg == null || !m_isDefender)
            return;
        m_mirrorHp.value = (float)msg.m_mirrorCurrentHp / (float)msg.m_mirrorMaxHp;
        m_mirrorHPText.text = UIData.FormatNumber(msg.m_mirrorCurrentHp) + "/" + UIData.FormatNumber(msg.m_mirrorMaxHp);
        // Both the displayed HP and the repair cost come from msg.
        if ((ulong)msg.m_mirrorMaxHp > (ulong)msg.m_mirrorCurrentHp)
        {
            m_repairAllHp = (ulong)msg.m_mirrorMaxHp - (ulong)msg.m_mirrorCurrentHp;
            // Set here too, as InitPanelData leaves it 0 when the mirror was at full HP.
            m_eachRepair = (int)((float)msg.m_mirrorMaxHp * m_eachRepairPercent);
            // This is the same whole-step count as in InitPanelData: max 20000 at 0.05 gives 1000
            // per repair, so 4500 missing gives 4.
            m_repairAllCost = m_repairAllHp / (ulong)m_eachRepair;
            m_costAllText.text = m_repairAllCost.ToString();
        }
        else
        {
            // At full HP nothing is left to repair, so the all-repair cost shows 0.
            m_costAllText.text = "" + 0;
        }
    }
    /// <summary>
    /// 点击关闭按钮关闭窗口
    /// </summary>
    /// <param name="go"></param>
    private void OnClick_Close(GameObject go)
    {
        // Uses the same lookup as Close and closes whichever instance the manager holds.
        KingAttributePanel tmpObj = UIManager.Instance.FindUISceneByType<KingAttributePanel>(false);
        if (tmpObj != null)
        {
            UIManager.Instance.CloseScene(tmpObj);
        }
    }

    /// <summary>
    /// 点击观看选手玩家
    /// </summary>
    /// <param name="go"></param>
    private void OnClick_Refer(GameObject go)
    {
        U2GS_LookRPInfo_Request request = new U2GS_LookRPInfo_Request();
        // The looked-at role ID is stored before the request goes out, then this panel closes.
        Singleton<LookInfoRPAttribute>.Instance.SetLookRoleID(m_tmpMsg.m_roleID);
        request.m_roleID = m_tmpMsg.m_roleID;
        Networker.Instance.SendMessage(request);
        Close();
    }

    /// <summary>
    /// 点击添加好友
    /// </summary>
    /// <param name="go"></param>
    private void OnClick_AddFriend(GameObject go)
    {
        // A role ID of 0 sends no friend request.
        if (m_tmpMsg.m_roleID != 0)
        {
            Singleton<FriendsManager>.Instance.RequestAddFriend(m_tmpMsg.m_roleID);
        }
    }

    /// <summary>
    /// 点击私聊
    /// </summary>
    /// <param name="go"></param>
    private void OnClick_ChatPrivate(GameObject go)
    {
        // Starts a private chat with the guardian and closes this panel.
        Singleton<FriendsManager>.Instance.RequestChatWithOther(m_tmpMsg.m_roleID);
        Close();
    }

    /// <summary>
    /// 点击修复镜子
    /// </summary>
    private void OnClick_RepairMirror(GameObject go)
    {
        bool isRepairAll;
        // Both repair buttons share this handler and are told apart by the object name. Any name
        // other than RepairAll counts as a single repair.
        if (go.name == "RepairAll")
        {
            isRepairAll = true;
        }
        else
        {
            isRepairAll = false;
        }
        ButtonInformation buttonConfirm = new ButtonInformation();
        ButtonInformation buttonCancle = new ButtonInformation();
        buttonConfirm.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
        // The request goes out only if the player confirms, and it carries only the repair-all
        // flag.
        buttonConfirm.buttonFunc = () =>
        {
            U2GS_KingBattleRepairMirror request = new U2GS_KingBattleRepairMirror();
            request.m_isRepairAll = isRepairAll;
            Network.Networker.Instance.SendMessage(request);
        };
        buttonCancle.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
        buttonCancle.buttonFunc = null;
        // The localized text receives the cost and the restored HP as its two format arguments.
        string text = Locale.TextManager.GetText_S(Locale.TextDef.world_guardian_1);
        if (isRepairAll)
        {
            text = string.Format(text, m_repairAllCost, UIData.FormatNumber(m_repairAllHp));
        }
        else
        {
            // A single repair shows m_costOne as the cost, and m_eachRepair times m_costOne as the
            // HP, capped at the missing HP. For example, 1000 per repair, cost 2 and 1500 missing
            // shows 1500.
            text = string.Format(text, m_costOne, UIData.FormatNumber((ulong)Mathf.Min(m_eachRepair * m_costOne, m_repairAllHp)));
        }
        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, text, buttonConfirm, buttonCancle, 0, MsgPriority.Low);
    }

    /// <summary>
    /// 点击送花
    /// </summary>
    /// <param name="go"></param>
    void OnClick_GiveFlower(GameObject go)
    {
        // No fields are set on this request, and it is sent on every click.
        U2GS_GiveMarrorFlower request = new U2GS_GiveMarrorFlower();
        Network.Networker.Instance.SendMessage(request);
    }
    /// <summary>
    /// 取消修改宣言
    /// </summary>
    /// <param name="go"></param>
    private void OnClick_CancelChange(GameObject go)
    {
        // Restores the message's declaration, drops focus and the collider so the input can't be
        // clicked, hides the cancel button, and switches the change button back to starting an
        // edit.
        m_declaration.value = m_tmpMsg.m_declaration;
        m_declaration.isSelected = false;
        m_declaration.transform.GetComponent<BoxCollider>().enabled=false;
        go.SetActive(false);
        UIEventListener.Get(m_changeButton).onClick = OnClick_SelectInput ;
    }

    /// <summary>
    /// 选中修改输入框
    /// </summary>
    /// <param name="go"></param>
    void OnClick_SelectInput(GameObject go)
    {
        // Enters edit mode: focus and collider on, the change button becomes the submit button,
        // and cancel appears.
        m_declaration.isSelected = true;
        m_declaration.transform.GetComponent<BoxCollider>().enabled = true;
        UIEventListener.Get(go).onClick = OnClick_ResetDeclaration;
        m_cancelButton.SetActive(true);
    }

    /// <summary>
    /// 重设宣言
    /// </summary>
    /// <param name="go"></param>
    void OnClick_ResetDeclaration(GameObject go)
    {
        // An empty declaration skips the word check and is sent as is.
        string warStr = m_declaration.value;
        if (!string.IsNullOrEmpty(warStr) &&
             Cfgoffstringingame.IsContainsSensitiveWord(warStr) == true)
        {
            // On a sensitive word the prompt shows and edit mode stays on, so the player can
            // correct the text or cancel.
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt,
                TextManager.GetText_S(TextDef.pet_rename_has_invalid_word), null, null, 0, MsgPriority.Low);
            return;
        }
        else
        {
            U2GS_GuardianDeclaration request = new U2GS_GuardianDeclaration();
            request.m_declaration = warStr;
            Networker.Instance.SendMessage(request);
            // After sending, edit mode ends locally without waiting for a reply.
            m_declaration.transform.GetComponent<BoxCollider>().enabled = false;
            UIEventListener.Get(go).onClick = OnClick_SelectInput;
            m_cancelButton.SetActive(false);
        }
    }
}
