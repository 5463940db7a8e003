using Common;
using Common.CommonHelper;
using Locale;

/// <summary>
/// The system message box with an OK and a Cancel button; OK runs the given handler, Cancel only
/// closes the box.
/// </summary>
public static class MessageBox
{
    public static void ShowOKCancelBox(string text, UIEventListener.VoidDelegate onOK)
    {
        ButtonInformation ok = null;
        ButtonInformation cancel = null;
        UIHelps.ShowConfirmMessageBox(ref ok, TextManager.GetText_S(TextDef.C_4), onOK, ref cancel, TextManager.GetText_S(TextDef.D_4), null);
        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, text, ok, cancel);
    }
}
