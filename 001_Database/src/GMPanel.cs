/*
 * A debug panel whose buttons send fixed command strings, or text typed into its input box, as
 * world chat messages through ChatManager. One button toggles the day/night state locally instead.
 * Open and Close are the static entry points. OnUIResLoaded finds every child object under the
 * loaded root and binds its click handler, so the handlers only work once the panel resources have
 * loaded. Every command button goes through SendToGM, which makes one chat send per string.
 */
using Common;
using UnityEngine;
using DayNightSwitch;

public class GMPanel : UIScene
{
    private GameObject addBinGoldBtn;
    private GameObject addBinDiamondBtn;
    private GameObject addGoldBtn;
    private GameObject addDiamondBtn;
    private GameObject ttBtn;
    private GameObject closeBtn;

    private GameObject changeDayNightBtn;
    private GameObject zhuangBeiDuiHuanBtn;

    private GameObject runeBtn;

    private GameObject gmInputPanel;
    private GameObject gmSendBtn;
    private UIInput gmInput;

    private GameObject openGmInput;
    private GameObject closeGmInput;

    public static GMPanel Open()
    {
        // Reuses an existing instance when one is found and only reactivates it, so repeated Open
        // calls never stack a second panel.
        GMPanel panel = UIManager.Instance.FindUISceneByType<GMPanel>();
        if (panel == null)
        {
            panel = UIManager.Instance.OpenScene<GMPanel>("UI/Panel/GMPanel/GMPanel", true);
        }
        else
        {
            panel.gameObject.SetActive(true);
        }
        return panel;
    }

    public static void Close()
    {
        GMPanel panel = UIManager.Instance.FindUISceneByType<GMPanel>();
        if (panel != null)
        {
            UIManager.Instance.CloseScene(panel);
        }
    }

    protected override void OnUIResLoaded()
    {
        closeBtn = _rootTransform.Find("Close_Btn").gameObject;

        // All buttons and the input panel are looked up under BtnGrid; a missing child name throws
        // here when .gameObject is read on null.
        Transform btns = _rootTransform.Find("BtnGrid");
        addBinGoldBtn = btns.Find("addBindGoldBtn").gameObject;
        addBinDiamondBtn = btns.Find("addBindDiamondBtn").gameObject;
        addGoldBtn = btns.Find("addGoldBtn").gameObject;
        addDiamondBtn = btns.Find("addDiamondBtn").gameObject;
        ttBtn = btns.Find("ttBtn").gameObject;
        changeDayNightBtn = btns.Find("changeDayNightBtn").gameObject;
        zhuangBeiDuiHuanBtn = btns.Find("zhuangBeiDuiHuanBtn").gameObject;
        runeBtn = btns.Find("runeBtn").gameObject;

        gmInputPanel = btns.Find("gmInputPanel").gameObject;
        gmInput = btns.Find("gmInputPanel/Input").GetComponent<UIInput>();
        gmSendBtn = btns.Find("gmInputPanel/sendBtn").gameObject;

        openGmInput = btns.Find("openBtn").gameObject;
        closeGmInput = btns.Find("gmInputPanel/close").gameObject;

        // Reposition runs after the lookups so the grid lays out its children in their current
        // state.
        btns.GetComponent<UIGrid>().Reposition();

        UIEventListener.Get(addBinGoldBtn).onClick = ClickAddBindGold;
        UIEventListener.Get(addBinDiamondBtn).onClick = ClickAddBindDiamond;
        UIEventListener.Get(addGoldBtn).onClick = ClickAddGold;
        UIEventListener.Get(addDiamondBtn).onClick = ClickAddDiamond;
        UIEventListener.Get(ttBtn).onClick = ClickTT;
        UIEventListener.Get(closeBtn).onClick = ClickClose;
        UIEventListener.Get(changeDayNightBtn).onClick = ChangeDayNight;
        UIEventListener.Get(zhuangBeiDuiHuanBtn).onClick = ZhuangBeiDuiHuan;
        UIEventListener.Get(runeBtn).onClick = AddRune;

        // The input panel is only shown or hidden, so its text is kept between openings.
        UIEventListener.Get(openGmInput).onClick = (go) =>
        {
            gmInputPanel.SetActive(true);
        };

        UIEventListener.Get(closeGmInput).onClick = (go) =>
        {
            gmInputPanel.SetActive(false);
        };

        UIEventListener.Get(gmSendBtn).onClick = ClickSendGM;
    }

    private void ClickAddGold(GameObject obj)
    {
        SendToGM("&addcoin 1 100000000");
    }

    private void ClickAddBindGold(GameObject obj)
    {
        SendToGM("&addcoin 2 100000000");
    }

    private void ClickAddBindDiamond(GameObject obj)
    {
        SendToGM("&addcoin 6 100000000");
    }

    private void ClickAddDiamond(GameObject obj)
    {
        SendToGM("&addcoin 3 100000000");
    }

    private void ClickTT(GameObject obj)
    {
        SendToGM("&tt");
    }

    //切换白天和黑夜
    private void ChangeDayNight(GameObject obj)
    {
        // The flag is flipped before BeginSwitch is called, so the switch starts with the new
        // value already set.
        Singleton<DayNightManager>.Instance.IsDuringDay = !Singleton<DayNightManager>.Instance.IsDuringDay;
        Singleton<DayNightManager>.Instance.BeginSwitch();
    }

    private void ZhuangBeiDuiHuan(GameObject obj)
    {
        // Four separate chat messages are sent, one per item id, each with the same count
        // argument.
        SendToGM("&additem 7000 999");
        SendToGM("&additem 7001 999");
        SendToGM("&additem 7002 999");
        SendToGM("&additem 7022 999");
    }

    private void AddRune(GameObject obj)
    {
        // Eight separate messages are sent, one per command string, in this order.
        SendToGM("&addrune 101001 2 0");
        SendToGM("&addrune 101008 2 0");
        SendToGM("&addrune 101011 2 1");
        SendToGM("&addrune 101013 2 1");
        SendToGM("&addrune 111001 2 1");
        SendToGM("&addrune 111014 2 1");
        SendToGM("&addrune 111006 2 0");
        SendToGM("&addrune 111008 2 0");
    }

    private void ClickClose(GameObject obj)
    {
        Close();
    }

    private void SendToGM(string gmStr)
    {
        // Every command uses the same channel and trailing arguments, so a change here affects all
        // buttons.
        Singleton<ChatManager>.Instance.SendTextChat(ChatChannel.WORLD, gmStr, 0ul, "");
    }

    private void ClickSendGM(GameObject obj)
    {
        // Typed text goes out as it is, with no prefix added. Empty input sends nothing, but
        // whitespace-only input is still sent.
        string str = gmInput.text;
        if(!string.IsNullOrEmpty(str))
        {
            Singleton<ChatManager>.Instance.SendTextChat(ChatChannel.WORLD, str, 0ul, "");
        }
    }
}
