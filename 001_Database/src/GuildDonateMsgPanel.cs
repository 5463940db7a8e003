/*
 * Tells the player that an item for a guild task is lacking and offers two actions. One asks
 * GuildManager for the item through the task, and the other jumps to a way of getting it. Open
 * stores the task, item id and needed count in static fields that OnUIResLoaded reads.
 * OnUIResLoaded looks up the item or equipment config by id, wires the buttons and builds the
 * message. The close button and the mask both close the panel.
 */
using Common;
using Database;
using Goods;
using UnityEngine;

/// <summary>
/// 帮派采集 物品不足面板
/// </summary>
public class GuildDonateMsgPanel : UIScene
{
    //关闭按钮
    private GameObject closeBtn;
    //获取按钮
    private GameObject getBtn;
    //获取途径按钮
    private GameObject getWayBtn;

    private UILabel text;

    private GameObject maskBtn;

    /// <summary>
    /// Static fields hold the values from the last Open call, so a reused panel sees the latest
    /// request.
    /// </summary>
    private static Cfgtask cfgTask;
    /// <summary>
    /// 不足物品
    /// </summary>
    private static int itemID;
    private static int needCount;

    private Cfgitem cfgItem;
    private Cfgequipment cfgEquip;

    /// <summary>
    /// 加载面板
    /// </summary>
    public static GuildDonateMsgPanel Open(Cfgtask task, int _itemID, int _needCount)
    {
        cfgTask = task;
        itemID = _itemID;
        needCount = _needCount;
        GuildDonateMsgPanel ui = UIManager.Instance.FindUISceneByType<GuildDonateMsgPanel>();
        if (ui == null)
        {
            ui =
                UIManager.Instance.OpenScene<GuildDonateMsgPanel>("UI/Panel/Guild/GuildDonateMsgPanel", false, true);
        }
        else
        {
            ui.gameObject.SetActive(true);
        }

        return ui;
    }

    /// <summary>
    /// 关闭面板
    /// </summary>
    public static void Close()
    {
        GuildDonateMsgPanel ui = UIManager.Instance.FindUISceneByType<GuildDonateMsgPanel>();
        if (ui != null)
        {
            UIManager.Instance.CloseScene(ui);
        }
    }

    public override UISceneType sceneType
    {
        get { return UISceneType.Debug; }
    }

    protected override void OnUIResLoaded()
    {
        if (itemID < 30000)//不足物品id小于30000，为普通道具
        {
            // Only one of cfgItem and cfgEquip is looked up here, and the other stays null. Init
            // and ClickGetWayBtn branch on which one is set.
            cfgItem = Cfgitem.GetFromDict(itemID);
        }
        else
        {
            cfgEquip = Cfgequipment.Get(itemID);
        }
        closeBtn = rootTransform.Find("panel/Close").gameObject;
        getBtn = rootTransform.Find("panel/ButtonOne").gameObject;
        getWayBtn = rootTransform.Find("panel/ButtonTwo").gameObject;
        text = rootTransform.Find("panel/InformationText/Text").GetComponent<UILabel>();
        maskBtn = rootTransform.Find("panel/Mask").gameObject;

        UIEventListener.Get(closeBtn).onClick = (o => { Close(); });
        UIEventListener.Get(maskBtn).onClick = (o => { Close(); });
        UIEventListener.Get(getBtn).onClick = ClickGetBtn;
        UIEventListener.Get(getWayBtn).onClick = ClickGetWayBtn;
        Init();
    }

    /// <summary>
    /// 加载声明格式，物品，我的数量，需求数量
    /// </summary>
    private void Init()
    {
        string name = "";
        if (cfgItem != null)
        {
            // Wraps the name in its quality color, ended by [-]. If neither config is found, the
            // name stays empty.
            name = "[" + GoodsValue.GetRGBColor(cfgItem.quality) + "]" + cfgItem.name + "[-]";
        }
        else if (cfgEquip != null)
        {
            name = "[" + GoodsValue.GetRGBColor(cfgEquip.QualityType) + "]" + cfgEquip.Name + "[-]";
        }
        // When cfgItem is null, the equipment bag count is used, even if the equipment lookup also
        // failed.
        var count = cfgItem != null
            ? BackpackInfoManager.Instance.GetItemCountInBag(itemID)
            : BackpackInfoManager.Instance.GetEquipCountInBag(itemID);
        string str = "[A6A6A6FF]" +
                     Locale.TextManager.GetText_S(Locale.TextDef.guild_claim_string4) + "[-]";
        // The localized text receives the colored name, the bag count and the needed count, in
        // that order.
        text.text = string.Format(str, name, count, needCount);
    }

    /// <summary>
    /// 点击帮派捐赠按钮
    /// </summary>
    /// <param name="obj"></param>
    private void ClickGetBtn(GameObject obj)
    {       
        // The request goes out only if the count check passes. Otherwise a system prompt is shown.
        // The task id is cast to ushort, so ids above 65535 wrap.
        if (Guild.GuildManager.Instance.LoopTaskGetCountEngouh())
        {
            Guild.GuildManager.Instance.GuildLoopTask_WantGet_Request((ushort)cfgTask.id);
        }
        else
        {
            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.guild_donation_string11), null);
        }
    }

    /// <summary>
    /// 点击道具获取途径
    /// </summary>
    /// <param name="obj"></param>
    private void ClickGetWayBtn(GameObject obj)
    {
        // Closes first. With neither config found, the button only closes the panel.
        Close();
        if (cfgItem != null)
        {
            ItemJumpPanel.JumpFunc(cfgItem.ItemJump);
        }
        else if(cfgEquip != null)
        {
            ItemJumpPanel.JumpFunc(cfgEquip.ItemJump);
        }
    }
}
