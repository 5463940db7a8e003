/// <summary>
/// One queued message box of MessageBoxManager: its kind, text, buttons, depth, priority, and
/// whether it closes on a click and shows the mask.
/// </summary>
public class MsgInfo
{
    public MsgType msgType;
    public string str;
    public ButtonInformation btnOne;
    public ButtonInformation btnTwo;
    public int depth;
    public MsgPriority messageBoxPriority;
    public bool isNeedClose;
    public bool isMask;
}
