/*
 * Rename dialog for a role. Open finds or loads the scene and records the role ID. Both the
 * confirm button and submitting the input field run OnClick_ConfirmReName. That handler validates
 * the text through CreatePlayerPanel.CheckPlayerName, sends a change-name message for the stored
 * ID, and destroys the parent of the object it was given. The cancel button closes the dialog
 * through UIManager instead.
 */
using UnityEngine;
using Common;
using Network.Messages;
using Network;
using Locale;

public class ReNamePanel : UIScene
{
    ulong m_selectRoleID;
    public static ReNamePanel Open(ulong roleID)
    {
        ReNamePanel scene = UIManager.Instance.FindUISceneByType<ReNamePanel>();
        if (scene == null)
        {
            scene = UIManager.Instance.OpenScene<ReNamePanel>("UI/Panel/LoginProccessPanel/Rename", needMask:false, addToBackStack:true);
        }
        else
        {
            scene.gameObject.SetActive(true);
        }
        // The ID is set on every Open, including when an instance is reused, so a reopened dialog
        // acts on the latest role.
        scene.m_selectRoleID = roleID;
        return scene;
    }

    public static void Close()
    {
        ReNamePanel scene = UIManager.Instance.FindUISceneByType<ReNamePanel>();
        if (scene != null)
        {
            UIManager.Instance.CloseScene(scene);
        }
    }

    protected override void OnUIResLoaded()
    {
        base.OnUIResLoaded();

        Transform confrimBtn = _rootTransform.FindChild("Confirm");
        Transform cancleBtn = _rootTransform.FindChild("Cancel");
        UILabel descLabel = _rootTransform.FindChild("Text1").GetComponent<UILabel>();
        UILabel confirmLabel = _rootTransform.FindChild("Text2").GetComponent<UILabel>();
        UIInput input = _rootTransform.FindChild("Input").GetComponent<UIInput>();
        descLabel.text = TextManager.GetText_S(TextDef.rename_desc);
        confirmLabel.text = TextManager.GetText_S(TextDef.rename_confirm);
        confrimBtn.FindChild("text").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.modify);
        cancleBtn.FindChild("text").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.D_4);
        UIEventListener.Get(confrimBtn.gameObject).onClick += OnClick_ConfirmReName;
        UIEventListener.Get(cancleBtn.gameObject).onClick += OnClick_Close;
        // The delegate is bound by method name. Its single parameter is fixed to the input's
        // GameObject so the handler receives an object whose parent holds the "Input" child, just
        // as it does for the confirm button.
        EventDelegate NameSubmit = new EventDelegate(this, "OnClick_ConfirmReName");
        NameSubmit.parameters[0] = new EventDelegate.Parameter(input.gameObject);
        input.onSubmit.Add(NameSubmit);
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
    }

    protected override void OnPreDestroy()
    {
        base.OnPreDestroy();
    }

    private void OnClick_ConfirmReName(GameObject go)
    {
        // A zero ID means no role was set, and the click does nothing. A name that CheckPlayerName
        // rejects also leaves the dialog open, with no message raised here.
        if (m_selectRoleID != 0)
        {
            UIInput input = go.transform.parent.FindChild("Input").GetComponent<UIInput>();
            string error = null;
            if (CreatePlayerPanel.CheckPlayerName(input.value, out error))
            {
                U2GS_ChangeName send = new U2GS_ChangeName();
                send.m_roleID = m_selectRoleID;
                send.m_name = error;
                Networker.Instance.SendMessage(send);
                // The dialog hierarchy is removed directly with Destroy rather than through
                // UIManager.CloseScene.
                Destroy(go.transform.parent.gameObject);
            }
        }
    }

    private void OnClick_Close(GameObject go)
    {
        Close();
    }
}
