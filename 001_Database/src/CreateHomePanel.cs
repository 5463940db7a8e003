/*
 * Lets the player name a new home and pick an admin area from a popup filled from the Cfghome
 * entries, then sends a create-home request. OnUIResLoaded preselects the first entry, and
 * SelectLevelHandle updates the label and the chosen id when the popup changes. Create rejects an
 * empty name or one containing a sensitive word, then sends the request and closes. Close also
 * closes an open HomeInfoPanel.
 */
using System.Collections.Generic;
using UnityEngine;
using Network;
using Network.Messages;
using Common;
using Locale;
using Database;
using Goods;


public class CreateHomePanel : UIScene
{

    UILabel lblName;
    UILabel lblArea;
    /// <summary>
    /// Replaced in OnUIResLoaded by the first config entry's id, so the initial 1 only lasts until
    /// the resource loads.
    /// </summary>
    int currAreaId = 1;

    public static CreateHomePanel Open()
    {
        CreateHomePanel uiPanel = UIManager.Instance.FindUISceneByType<CreateHomePanel>();
        if (uiPanel == null)
        {
            uiPanel = UIManager.Instance.OpenScene<CreateHomePanel>("UI/Panel/Home/CreateHomePanel");
        }
        else
        {
            uiPanel.gameObject.SetActive(true);
        }

        return uiPanel;
    }

    protected override void OnUIResLoaded()
    {
        UIEventListener.Get(rootTransform.Find("BtnClose").gameObject).onClick = ClickCloseHandler;
        UIEventListener.Get(rootTransform.Find("BtnCreate").gameObject).onClick = ClickCreateHandler;
        lblName = rootTransform.Find("LblName").GetComponent<UILabel>();

        lblArea = rootTransform.Find("PopupList/Text").GetComponent<UILabel>();

        var cfgAreaArr = Cfghome.GetAll();
        // Indexing [0] requires at least one Cfghome entry; an empty array would throw here.
        lblArea.text = cfgAreaArr[0].name;
        currAreaId = cfgAreaArr[0].id;

        var popupList = UnityUtils.RequireComponent<PopupListEx>(rootTransform.Find("PopupList").gameObject);
        List<PopupListEx.PopupData> datas = new List<PopupListEx.PopupData>();
        for (int i = 0; i < cfgAreaArr.Length; i++)
        {
            // Each entry carries its name and id; SelectLevelHandle reads the id back from
            // _data[0].
            datas.Add(new PopupListEx.PopupData(cfgAreaArr[i].name, cfgAreaArr[i].id));
        }
        popupList.items = datas;
        popupList.onSelectedDelegate = SelectLevelHandle;
    }

    protected override void OnPreDestroy()
    {

    }

    void SelectLevelHandle(PopupListEx.PopupData data, int index)
    {
        lblArea.text = data._name;
        currAreaId = (int)data._data[0];
    }

    void ClickCloseHandler(GameObject obj)
    {
        UIManager.Instance.CloseScene(this);
        // Closing creation also closes HomeInfoPanel when it is open, so cancelling leaves neither
        // panel on screen.
        HomeInfoPanel panel = UIManager.Instance.FindUISceneByType<HomeInfoPanel>();
        if (panel != null)
        {
            UIManager.Instance.CloseScene(panel);
        }
    }

    void ClickCreateHandler(GameObject obj)
    {
        // On an invalid name a low-priority prompt is shown and the panel stays open so the name
        // can be corrected.
        if (string.IsNullOrEmpty(lblName.text)
            || (Database.Cfgoffstringingame.IsContainsSensitiveWord(lblName.text)))
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt,
                TextManager.GetText_S(TextDef.home_illegalname),
                null, null, 0, MsgPriority.Low);

            return;
        }

        U2GS_CreateHome msg = new U2GS_CreateHome();
        // The chosen area id is cast to uint for the message field.
        msg.m_adminAreaID = (uint)currAreaId;
        msg.m_homeName = lblName.text;
        Networker.Instance.SendMessage(msg);
        UIManager.Instance.CloseScene(this);
    }
}
