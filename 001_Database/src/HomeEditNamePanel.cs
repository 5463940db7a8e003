/*
 * Rename dialog for the player's own home, prefilled with the current name and showing a cost
 * taken from the "home_namefix" global setup. OK runs CheckLabel, which rejects an empty name or
 * one containing a sensitive word with a prompt. A name that passes is sent in a change-name
 * request and the panel closes; cancel just closes.
 */
using Common;
using Locale;
using UnityEngine;
using Database;
using Network;
using Network.Messages;

public class HomeEditNamePanel : UIScene
{
    GameObject okBtn;
    GameObject cancelBtn;
    UISprite costIcon;
    UILabel costLabel;
    UILabel inputName;

    /// <summary>
    /// 替代Instantiate(Resources.Load(path) as GameObject);
    /// </summary>
    /// <returns>The create Execute UI</returns>

    public static HomeEditNamePanel Open()
    {
        HomeEditNamePanel uiPanel = UIManager.Instance.FindUISceneByType<HomeEditNamePanel>();
        if (uiPanel == null)
        {
            uiPanel = UIManager.Instance.OpenScene<HomeEditNamePanel>("UI/Panel/Home/HomeEditNamePanel", true);
        }
        else
        {
            uiPanel.gameObject.SetActive(true);
        }

        return uiPanel;
    }
    protected override void OnUIResLoaded()
    {
        okBtn = rootTransform.Find("okBtn").gameObject;
        UIEventListener.Get(okBtn).onClick = new UIEventListener.VoidDelegate(ClickOk);
        cancelBtn = rootTransform.Find("cancelBtn").gameObject;
        UIEventListener.Get(cancelBtn).onClick = new UIEventListener.VoidDelegate(ClickCancel);

        costIcon = rootTransform.Find("cost/icon").GetComponent<UISprite>();
        costLabel = rootTransform.Find("cost/value").GetComponent<UILabel>();

        inputName = rootTransform.Find("InputName/Label").GetComponent<UILabel>();
        // Unlike ClickOk, this does not check GetMyHomeInfo for null.
        inputName.text = Singleton<HomeManager>.Instance.GetMyHomeInfo().m_homeName;
        var cost = Cfgglobalsetup.GetIntArray("home_namefix");
        // Shows element 1 of the setup array, which must therefore have at least two entries.
        costLabel.text = cost[1].ToString();
    }


    protected override void OnPreDestroy()
    {
    }

    void OnClick_Close(GameObject go)
    {
        UIManager.Instance.CloseScene(this);
    }

    bool CheckLabel()
    {
        // Validates the label text shown in the input, the same text that is sent in ClickOk.
        string newName = inputName.text;
        if (newName.Length == 0)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.common_inputName_Message));
            return false;
        }

        if (Cfgoffstringingame.IsContainsSensitiveWord(newName))
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.pet_rename_has_invalid_word));
            return false;
        }
        return true;
    }
    void ClickOk(GameObject obj)
    {
        if (CheckLabel())
        {
            HomeManager localScene = Singleton<HomeManager>.Instance;
            // When the manager or home info is missing, the click returns silently and the panel
            // stays open.
            if (null == localScene || localScene.GetMyHomeInfo() == null)
            {
                return;
            }
            var homeInfo = localScene.GetMyHomeInfo();
            U2GS_ChangeHomeName req = new U2GS_ChangeHomeName();
            req.m_homeID = homeInfo.m_homeID;
            req.m_homeName = inputName.text;
            Networker.Instance.SendMessage(req);

            // Closes right after sending, without waiting for the server's reply.
            UIManager.Instance.CloseScene(this);
        }
    }

    void ClickCancel(GameObject obj)
    {
        UIManager.Instance.CloseScene(this);
    }
}
