/*
 * Shows a mask panel over a teleport trigger area and closes it after about eight seconds. While
 * loaded, it sets UIMask.forceHide and moves the shared canvas to z -999999. OnPreDestroy clears
 * the flag and sets z back to 0. Open reuses or opens the scene; Close closes any open instance.
 */
using UnityEngine;
/// <summary>
/// 传送触发区域的遮罩面板
/// </summary>
public class TransferTriggerMaskPanel : UIScene
{
    float time = 0;

    public static TransferTriggerMaskPanel Open()
    {
        var panel = Common.UIManager.Instance.FindUISceneByType<TransferTriggerMaskPanel>();
        if (panel == null)
        {
            panel = Common.UIManager.Instance.OpenScene<TransferTriggerMaskPanel>("UI/Panel/UIToos/TransferTriggerMaskPanel",true, true);
        }
        else
        {
            panel.gameObject.SetActive(true);
        }

        return panel;
    }

    /// <summary>
    /// 更新
    /// </summary>
    public override void OnUpdate()
    {
        base.OnUpdate();
        // The timer starts at 0 for each instance, and Open does not reset it, so a reused panel
        // keeps its elapsed time.
        if (time >= 8)
        {
            Close();
        }

        time += Time.deltaTime;
    }

    protected override void OnUIResLoaded()
    {
        base.OnUIResLoaded();
        UIMask.forceHide = true;

        var canvas = Common.UIManager.Instance.sharedCanvas;
        if (canvas != null)
        {
            // Only z changes; x and y are kept.
            canvas.transform.localPosition = new Vector3(canvas.transform.localPosition.x, canvas.transform.localPosition.y,-999999);
        }
    }
    protected override void OnPreDestroy()
    {
        base.OnPreDestroy();
        UIMask.forceHide = false;

        var canvas = Common.UIManager.Instance.sharedCanvas;
        if (canvas != null)
        {
            // Sets z back to 0, keeping x and y.
            canvas.transform.localPosition = new Vector3(canvas.transform.localPosition.x, canvas.transform.localPosition.y, 0);
        }
    }

    public static void Close()
    {
        TransferTriggerMaskPanel panel = Common.UIManager.Instance.FindUISceneByType<TransferTriggerMaskPanel>();

        if (panel != null)
            Common.UIManager.Instance.CloseScene(panel, true);
    }
}
