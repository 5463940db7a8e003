using System;
using UnityEngine;
using Common;
using Locale;
using Network;
using Network.Messages;


/// <summary>
/// Confirmation dialog that deletes a character only when the typed name exactly matches the
/// character's name.
/// </summary>
public class DeletePlayerPanel : UIScene
{
    UserPlayerData m_selectPlayInfo;
    const float m_topY = -135.2f;
    const int delectPlayerNameMaxNum = 15;
    UIInput m_deletePlayerName;
    GameObject m_deletePanelPoint = null;
    Transform m_reNamePanelPoint = null;

    EventDelegate NameSubmit;


    UILabel m_playerName;
    UILabel m_playerLevel;
    UILabel m_confirmName;

    bool isInInputing = false;

    /// <summary>
    /// Reuses an existing instance if one is found, only reactivating it, so the shown character is
    /// always refreshed through SetData.
    /// </summary>
    public static DeletePlayerPanel Open(UserPlayerData info)
    {
        DeletePlayerPanel scene = UIManager.Instance.FindUISceneByType<DeletePlayerPanel>();
        if (scene == null)
        {
            scene = UIManager.Instance.OpenScene<DeletePlayerPanel>("UI/Panel/LoginProccessPanel/DeletePlayerPanel",open_action_mask:false);
        }
        else
        {
            scene.gameObject.SetActive(true);
        }

        scene.SetData(info);

        return scene;
    }

    public static void Close()
    {
        DeletePlayerPanel scene = UIManager.Instance.FindUISceneByType<DeletePlayerPanel>();
        if (scene != null)
        {
            UIManager.Instance.CloseScene(scene);
        }
    }

    protected override void OnUIResLoaded()
    {
        base.OnUIResLoaded();
        Transform offset = _rootTransform.FindChild("Anchor/Offset");
        UIButton confirmButton = offset.FindChild("Confirm_Button").GetComponent<UIButton>();
        UIButton cancleButton = offset.FindChild("Cancel_Button").GetComponent<UIButton>();
        m_playerName = offset.FindChild("Delete_Content/Name_Label").GetComponent<UILabel>();
        m_playerLevel = offset.FindChild("Delete_Content/Level_Label").GetComponent<UILabel>();
        m_confirmName = offset.FindChild("Delete_Content/ConfirmName_Label").GetComponent<UILabel>();
        m_deletePlayerName = offset.FindChild("Delete_Content/Input").GetComponent<UIInput>();
        UIEventListener.Get(confirmButton.gameObject).onClick += OnClick_ConfirmDelete;
        UIEventListener.Get(cancleButton.gameObject).onClick += OnClick_Close;
        UIEventListener.Get(offset.Find("Close").gameObject).onClick += OnClick_Close;
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
    }

    protected override void OnPreDestroy()
    {
        base.OnPreDestroy();
    }

    private void SetData(UserPlayerData info)
    {
        // Before the UI has loaded the labels are unassigned, so the data is dropped rather than
        // stored; the dialog then has no selected character.
        if (!hasLoaded)
            return;

        m_selectPlayInfo = info;
        m_playerName.text = m_selectPlayInfo.m_name;
        m_confirmName.text = m_selectPlayInfo.m_name;
        m_playerLevel.text = String.Format(TextManager.GetText_S(TextDef.selectPlayer_level),
            m_selectPlayInfo.m_level);
    }

    private void SendDeleteRoleMessage()
    {
        if (m_selectPlayInfo != null)
        {
            U2GS_RequestDeletePlayer send = new U2GS_RequestDeletePlayer();
            send.m_roleID = m_selectPlayInfo.m_roleID;
            Networker.Instance.SendMessage(send);
        }
    }

    private void OnClick_ConfirmDelete(GameObject go)
    {
        // Comparison is exact and case-sensitive; any mismatch only shows a prompt and keeps the
        // dialog open.
        if (m_selectPlayInfo.m_name == m_deletePlayerName.value)
        {
            SendDeleteRoleMessage();
            // The dialog closes right after sending, without waiting for the server reply.
            Close();
        }
        else
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt,
                TextManager.GetText_S(TextDef.login_deteleRoleNameWrong), null, null, 0, MsgPriority.Low, true, true);
        }
    }

    private void OnClick_Close(GameObject go)
    {
        Close();
    }
}
