/*
 * Drives an on-screen joystick that turns touch drags into direction events in degrees.
 * OnFirstDrag moves the background to the touch start, shows the knob and registers a Move input
 * on the shared blackboard. OnDragging then places the knob and raises the drag callbacks, with
 * begin fired once per drag. OnFirstDrop, or disabling the component, puts the background back at
 * its rest position, reports the end and cancels the Move input. Positions from the caller are
 * multiplied by uiScale before they are compared with the UI transforms.
 */
using PelnoTra.PlayerBT;
using System;

public class ControlPadInput : UIScene
{
    public delegate void JoystickEventHandle(int degree);
    public delegate void ActionButtonHandle(int action, bool isPress);

    public JoystickEventHandle onJoystickDragBegin;    //发送微操
    public JoystickEventHandle onJoystickDrag;
    public JoystickEventHandle onJoystickDragEnd;
    public ActionButtonHandle onActionButton;

    private UnityEngine.Transform transBg;
    private UnityEngine.Transform transPoint;
    private int m_degree = -1;
    private float uiScale = 1f;
    /// <summary>
    /// Example: after 90, a new angle of 93 differs by 3 and is ignored. A new angle of 96 is sent.
    /// The difference is taken without wrapping, so 358 then 2 counts as 356 apart.
    /// </summary>
    const int m_minDegreeToDrag = 5;  //第一次触发微操后 方向changed后要大于 才会再次触发微操
    private Blackboard blackBoard
    {
        get
        {
            return PelnoTra.LPersistentData.backboard;
        }
    }

    protected override void OnUIResLoaded()
    {
        UnityEngine.Input.simulateMouseWithTouches = true;
        transBg = rootTransform.FindChild("SpBg");
        transPoint = transBg.FindChild("Point");

        // Turns screen pixels into UI units. For example, an active height of 720 on a 1080-pixel
        // screen gives about 0.667.
        uiScale = Common.UIManager.Instance.root.GetComponent<UIRoot>().activeHeight / (float)ScreenTool.height;
        transBg.localPosition = new UnityEngine.Vector3(145f, 145f, 0);
        transPoint.gameObject.SetActive(false);
    }

    void OnDisable()
    {
        // The end callback receives 0 here, since OnReset has already cleared the stored angle.
        OnReset();
        if(onJoystickDragEnd != null)
        {
            onJoystickDragEnd(0);
        }
    }

    public void isHideControl(bool hide)
    {
        transBg.gameObject.SetActive(hide);
        // Passing true shows and enables the control. Passing false hides it, and disabling runs
        // OnDisable, which ends any drag in progress.
        enabled = hide;
    }

    public void OnDragging(UnityEngine.Vector3 hitPos)
    {
        ResetPos(hitPos);
        // Atan2 gives -180 to 180 degrees. Adding 360 and taking modulo maps this to 0–359, so -90
        // becomes 270.
        float y = UnityEngine.Mathf.Atan2(transPoint.localPosition.y, transPoint.localPosition.x);
        int degree = (int)UnityEngine.Mathf.Round(UnityEngine.Mathf.Rad2Deg * y);
        degree = (degree + 360) % 360;
        if (degree == m_degree || (m_degree != -1 && System.Math.Abs(m_degree - degree) < m_minDegreeToDrag))
            return;
        //发送第一次拖动
        if (m_degree == -1)
        {
            // The stored angle is -1 only right after a reset, so begin fires on the first angle
            // that passes the check.
            onJoystickDragBegin(degree);
        }
        m_degree = degree;
        onJoystickDrag(m_degree);
    }

    public void OnFirstDrag(UnityEngine.Vector3 startPos,UnityEngine.Vector3 nowPos)
    {
        Blackboard board = blackBoard;

        if (board != null)
            board.InsertInput(Blackboard.InputPriorityType.Move);

        transBg.localPosition = startPos * uiScale;
        if (!transPoint.gameObject.activeSelf)
        {
            transPoint.gameObject.SetActive(true);
        }
        ResetPos(nowPos);
        TaskManager.GetInstance().ClearTaskRunningData();
    }

    private void ResetPos(UnityEngine.Vector3 targetPos)
    {
        targetPos *= uiScale;
        // Keeps the knob inside the pad. An offset of (160, 0) is past 80, so the knob is drawn at
        // (79, 0) in the same direction.
        if (UnityEngine.Vector3.Distance(targetPos, transBg.localPosition) > 80)
        {
            UnityEngine.Vector3 dir = transBg.localPosition - targetPos;
            transPoint.localPosition = -dir.normalized * 79;
        }
        else
            transPoint.localPosition = targetPos - transBg.localPosition;
    }

    public void OnFirstDrop()
    {
        if (transBg == null)
        {
            return;
        }

        transBg.localPosition = new UnityEngine.Vector3(145f, 145f, 0);
        if (transPoint.gameObject.activeSelf)
        {
            transPoint.gameObject.SetActive(false);
        }

        // The end event is sent only if at least one angle was reported during this drag.
        if (m_degree != -1 && onJoystickDragEnd != null)
        {
            onJoystickDragEnd(m_degree);
        }
        OnReset();
    }

    void OnReset()
    {
        // -1 marks "no angle sent yet", which OnDragging relies on to fire the begin event.
        m_degree = -1; 
        Blackboard board = blackBoard;
        if (board != null)
            board.CancelInput(Blackboard.InputPriorityType.Move);
    }

    void LateUpdate()
    {
        if (!hasLoaded)
        {
            return;
        }
        if (onJoystickDragBegin == null || onJoystickDrag == null || onJoystickDragEnd == null)
            return;
        if (UICamera.mainCamera == null)
            return;
    }
}
