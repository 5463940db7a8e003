/*
 * Shows a rune tooltip. SetInfo fills the header from the Cfgrune config and the RuneInfo, then
 * lays out cloned rows for base, random and suite attributes by pushing the running panelY
 * downward. It then sizes the background to the result and places the panel near the clicked
 * object. Each row is a clone of the hidden Info template, which SetInfoValue fills before
 * cloning, and clones are listed so the next SetInfo destroys them. The action buttons forward the
 * stored runeUID to an open RunePanel and then close the tooltip, and casting is refused with a
 * message when the rune has no random attributes.
 */
using UnityEngine;
using Database;
using static Common.Utils;
using Rune;
using Locale;
using Common;
using Network.Messages;
using System.Collections.Generic;

public class RuneTips : UIScene
{
    #region Fields
    /// <summary>
    /// Vertical gap added after each attribute row.
    /// </summary>
    private const float SPACE = 1;
    //Sprite
    private UISprite spBg;
    private UILabel lblName;
    private UILabel lblType;
    private UILabel lblLevel;
    private UILabel lblTime;
    private UILabel lblForce;
    private UILabel lblDesc;
    private UISprite spIcon;
    private UISprite spQuality;
    /// <summary>
    /// Clones created by SetInfoValue, kept so the next SetInfo can destroy them.
    /// </summary>
    private List<GameObject> listGoAttInfoClone = new List<GameObject>();

    private GameObject goLock;
    private GameObject goIsDress;

    private Transform transAttribute;
    private Transform transTxtBasePage;
    private Transform transTxtRandomPage;
    private Transform transTxtSuitePage;
    private Transform transEquipForce;
    private Transform transBtnXQ;
    private Transform transBtnXX;
    private Transform transBtnMelt;
    private Transform transBtnCast;

    /// <summary>
    /// Hidden template. The lblInfo and spInfoSign fields point into this template, not into its
    /// clones.
    /// </summary>
    private GameObject goInfoPrefab;
    private UILabel lblInfoName;
    private UILabel lblInfoValue;
    private UISprite spInfoSign;

    /// <summary>
    /// Positive distance down from the top of the Attribute node; rows and headings are placed at
    /// -panelY.
    /// </summary>
    private float panelY;
    /// <summary>
    /// Kept so the button handlers can act on the rune that is shown.
    /// </summary>
    private ulong runeUID;
    #endregion //Fields

    protected override void OnUIResLoaded()
    {
        Transform trans = this.rootTransform;

        spBg = trans.FindChild("Background").GetComponent<UISprite>();
        lblName = trans.FindChild("Top/Name").GetComponent<UILabel>();
        lblType = trans.FindChild("Top/Type").GetComponent<UILabel>();
        lblLevel = trans.FindChild("Top/Level").GetComponent<UILabel>();
        lblTime = trans.FindChild("Top/Time").GetComponent<UILabel>();
        lblForce = trans.FindChild("EquipForce/Force").GetComponent<UILabel>();
        lblDesc = trans.FindChild("Desc").GetComponent<UILabel>();
        spIcon = trans.FindChild("Top/ItemPic").GetComponent<UISprite>();
        spQuality = trans.FindChild("Top/ItemPic/SpQuality").GetComponent<UISprite>();

        goLock = trans.FindChild("Top/Lock").gameObject;
        goIsDress = trans.FindChild("Top/IsDress").gameObject;

        transAttribute = trans.FindChild("Attribute");
        transTxtBasePage = trans.FindChild("Attribute/TxtBasePage");
        transTxtBasePage.GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.tips_baseAttribute);
        transTxtRandomPage = trans.FindChild("Attribute/TxtRandomPage");
        transTxtRandomPage.GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.randomattribute);
        transTxtSuitePage = trans.FindChild("Attribute/TxtSuitePage");
        transTxtSuitePage.GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.tips_suitAttribute);
        transEquipForce = trans.FindChild("EquipForce");

        goInfoPrefab = trans.FindChild("Attribute/Info").gameObject;
        goInfoPrefab.SetActive(false);
        lblInfoName = trans.FindChild("Attribute/Info").GetComponent<UILabel>();
        lblInfoValue = trans.FindChild("Attribute/Info/Value").GetComponent<UILabel>();
        spInfoSign = trans.FindChild("Attribute/Info/Sign").GetComponent<UISprite>();

        transBtnXQ = trans.FindChild("BtnXQ");
        transBtnXX = trans.FindChild("BtnXX");
        transBtnMelt = trans.FindChild("BtnMelt");
        transBtnCast = trans.FindChild("BtnCast");

        UIEventListener.Get(trans.Find("ButtonClose").gameObject).onClick += this.OnClose;
        UIEventListener.Get(transBtnXQ.gameObject).onClick += OnBtnXQClick;
        UIEventListener.Get(transBtnXX.gameObject).onClick += OnBtnXXClick;
        UIEventListener.Get(transBtnMelt.gameObject).onClick += OnBtnMeltClick;
        UIEventListener.Get(transBtnCast.gameObject).onClick += OnBtnCastClick;

        // Clicking the root, as well as the close button, closes the tooltip.
        UIEventListener.Get(rootGameObject).onClick += this.OnClose;
    }

    /// <summary>
    /// 设置信息
    /// </summary>
    /// <param name="ri">符文信息</param>
    /// <param name="showBtn">是否显示按钮</param>
    /// <param name="showXQ">是否显示详情按钮  1显示   2显示小箭头</param>
    public void SetInfo(GameObject clickObj, RuneInfo ri, bool showBtn, int showXQ)
    {
        // Any showXQ value other than 1 or 2 hides both buttons.
        transBtnXQ.gameObject.SetActive(showXQ == 1);
        transBtnXX.gameObject.SetActive(showXQ == 2);
        transBtnMelt.gameObject.SetActive(showBtn);
        transBtnCast.gameObject.SetActive(showBtn);

        this.runeUID = ri.m_runeUID;

        Cfgrune cfgRune = Cfgrune.Get((int)ri.m_runeID);
        Color color = Goods.GoodsValue.GetTipsNameColor(cfgRune.quality);
        lblName.text = cfgRune.Name;
        lblName.color = color;

        lblType.text = RuneManager.GetRuneSubTypeTex(cfgRune.Subtype);
        lblLevel.text = ri.m_level.ToString();

        UIResourPath.SetAllIcon(ResourceType.Rune, spIcon, cfgRune.Icon.ToString());
        if (cfgRune.quality == (int)QualityType.Invalid)
            spQuality.spriteName = "";
        else
            UIResourPath.SetQualityBgGrid(spQuality, cfgRune.quality);

        goLock.SetActive(ri.m_isBind);
        goIsDress.SetActive(ri.m_pos != 0);

        lblDesc.text = cfgRune.Description;
        if (!string.IsNullOrEmpty(lblDesc.text))
            panelY += lblDesc.height;

        // 战力
        lblForce.text = Rune.RuneManager.Instance.GetRuneInfoPower(ri).ToString();
        Vector3 vec = transEquipForce.localPosition;
        transEquipForce.localPosition = new Vector3(vec.x, vec.y - panelY, vec.z);

        // 属性信息
        // 删除之前的信息
        for (int i = 0; i < listGoAttInfoClone.Count; i++)
            DestroyImmediate(listGoAttInfoClone[i]);
        listGoAttInfoClone.Clear();

        // Restarts the cursor 25 px below the base heading; for example, a heading at y -40 gives
        // 65.
        panelY = -transTxtBasePage.localPosition.y + 25;

        // 基础属性
        if (ri.m_baseProps != null)
        {
            for (int i = 0; i < ri.m_baseProps.Count; i++)
            {
                CfgbattlePropInfo cfgbattlePropInfo = CfgbattlePropInfo.Get((int)ri.m_baseProps[i].m_prop);
                string tex = UIData.GetAttributrInfo(cfgbattlePropInfo.display, ri.m_baseProps[i].m_value, ri.m_baseProps[i].m_calcType == (int)Enums.AttributCalc.Percent);
                this.SetInfoValue(cfgbattlePropInfo.desc, tex, Color.white, false);
            }
            // The extra 5 px after the base block is added only when base attributes exist.
            panelY += 5;
        }

        // 随机属性
        vec = transTxtRandomPage.localPosition;
        // The random heading is placed at the cursor before checking whether it will be shown, and
        // the 25 px for the heading is added only when it is shown.
        transTxtRandomPage.localPosition = new Vector3(vec.x, -panelY, vec.z);
        if (ri.m_randProps != null)
        {
            transTxtRandomPage.gameObject.SetActive(true);
            panelY += 25;

            for (int i = 0; i < ri.m_randProps.Count; i++)
            {
                CfgbattlePropInfo cfgbattlePropInfo = CfgbattlePropInfo.Get(ri.m_randProps[i].m_prop.m_prop);
                string tex = UIData.GetAttributrInfo(cfgbattlePropInfo.display, ri.m_randProps[i].m_prop.m_value, ri.m_randProps[i].m_prop.m_calcType == (int)Enums.AttributCalc.Percent);
                this.SetInfoValue(cfgbattlePropInfo.desc, tex, Color.white, false);
            }
        }
        else
            transTxtRandomPage.gameObject.SetActive(false);

        // 套装属性
        ShowSuiteInfo(cfgRune, ri);

        // panelY is measured inside Attribute, so subtracting Attribute's negative local y adds
        // its offset. For example, Attribute at -150 with panelY 200 gives 350 and a background
        // height of 360.
        panelY -= transAttribute.localPosition.y;
        spBg.height = (int)panelY + 10;

        TipsSet.SetPos(clickObj, base.rootTransform, spBg);
        // Sets the root collider's centre back to the parent's origin, wherever TipsSet moved the
        // root (assuming unit scale).
        rootGameObject.GetComponent<BoxCollider>().center = -base.rootTransform.localPosition;
    }

    /// <summary>
    /// 展示套装属性
    /// </summary>
    private void ShowSuiteInfo(Cfgrune r, RuneInfo ri)
    {
        // With no suite entries the heading is hidden. Otherwise there is a 5 px gap only after a
        // random block, a 25 px heading, and then, for each tier, a green count line followed by
        // one white row per property. Each property is read as [prop id, value, calc type].
        List<Cfgrune_suite> lstSuiteAttributes = Cfgrune_suite.GetById(r.property_suite_id);
        if (lstSuiteAttributes == null || lstSuiteAttributes.Count == 0)
        {
            transTxtSuitePage.gameObject.SetActive(false);
            return;
        }

        if (ri.m_randProps != null)
            panelY += 5;
        Vector3 vec = transTxtSuitePage.localPosition;
        transTxtSuitePage.localPosition = new Vector3(vec.x, -panelY, vec.z);
        transTxtSuitePage.gameObject.SetActive(true);
        panelY += 25;

        for (int i = 0; i < lstSuiteAttributes.Count; i++)
        {
            this.SetInfoValue(string.Format("{0}件", lstSuiteAttributes[i].num.ToString()), "", Color.green, false);
            for (int j = 0; j < lstSuiteAttributes[i].property.Length; j++)
            {
                CfgbattlePropInfo cfgbattlePropInfo = CfgbattlePropInfo.Get(lstSuiteAttributes[i].property[j][0]);
                string tex = UIData.GetAttributrInfo(cfgbattlePropInfo.display, lstSuiteAttributes[i].property[j][1], lstSuiteAttributes[i].property[j][2] == (int)Enums.AttributCalc.Percent);
                this.SetInfoValue(cfgbattlePropInfo.desc, tex, Color.white, false);
            }
        }
    }

    /// <summary>
    /// The text is written into the template before cloning, so each clone keeps that text. The
    /// cursor advances by the template label's height plus SPACE, so wrapped names take more room.
    /// Every call shown passes isRecast false.
    /// </summary>
    private void SetInfoValue(string name, string value, Color color, bool isRecast)
    {
        lblInfoName.text = name;
        lblInfoName.color = color;
        lblInfoValue.text = value;
        lblInfoValue.color = color;
        UIResourPath.SetAllSprite(ResourceType.Public, spInfoSign, isRecast ? "Tg" : "abi_point");

        GameObject temp = NGUITools.AddChild(transAttribute.gameObject, goInfoPrefab);
        listGoAttInfoClone.Add(temp);
        temp.SetActive(true);
        temp.transform.localPosition = new Vector3(0, -panelY, 0);
        panelY += lblInfoName.height + SPACE;
    }

    private void OnClose(GameObject go)
    {
        UIManager.Instance.CloseScene(this, true);
    }

    // 【详情】调用背包item里面【详细】方法
    private void OnBtnXQClick(GameObject go)
    {
        // When no RunePanel is open, the button only closes the tooltip.
        RunePanel rp = UIManager.Instance.FindUISceneByType<RunePanel>();
        if (rp)
            rp.BtnXQHandler(go);
        this.OnClose(null);
    }

    // 【穿戴】调用背包穿戴方法
    private void OnBtnXXClick(GameObject go)
    {
        RunePanel rp = UIManager.Instance.FindUISceneByType<RunePanel>();
        if (rp)
            rp.BtnXXHandler(go);
        this.OnClose(null);
    }

    // 【熔炼】调用【打造界面】的【熔炼】方法
    private void OnBtnMeltClick(GameObject go)
    {
        RunePanel rp = UIManager.Instance.FindUISceneByType<RunePanel>();
        // Passes 2 here, while OnBtnCastClick passes 3.
        if (rp)
            rp.SwitchToMeltOrCast(2, this.runeUID);
        this.OnClose(null);
    }

    // 【重铸】符文可重铸时调用【打造界面】的【重铸】方法，其他情况给出提醒
    private void OnBtnCastClick(GameObject go)
    {
        // Reads the current rune by uid rather than the RuneInfo given to SetInfo.
        RuneInfo ri = Rune.RuneManager.Instance.GetRuneInfo(this.runeUID);
        if (ri == null || ri.m_randProps == null)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.rune_noRandProp), null);
            this.OnClose(null);
            return;
        }

        RunePanel rp = UIManager.Instance.FindUISceneByType<RunePanel>();
        if (rp)
            rp.SwitchToMeltOrCast(3, this.runeUID);
        this.OnClose(null);
    }
}
