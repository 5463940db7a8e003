/*
 * Positions a tip in the top UI camera's screen space and converts back to world space. UI sizes
 * are scaled to screen pixels by 1 / activeScale. The tip is put above-left of the anchor by
 * default and moved when the two edge checks find it would leave the bottom or left of the screen.
 * With changePosObj, fixed local offsets replace the computed position for this tip and for the
 * EquipTips panel's "Anchor/Offset".
 */
using Common;
using UnityEngine;

public class TipsSet
{
    /// <summary>
    /// Places a tip panel beside posObj in screen space; with changePosObj both tips move to fixed
    /// offsets instead. Returns without moving anything when the top UI camera is missing.
    /// </summary>
    public static void SetPos(GameObject posObj, Transform setTrs, UIWidget widget, GameObject changePosObj = null)
    {
        Camera currUISceneCamera = Common.UIManager.Instance.CameraUITop;
        if (currUISceneCamera == null)
        {
            return;
        }
        float pixScale = 1.0f / Common.CommonHelper.UIHelps.activeScale;
        Vector3 screenPoint = new Vector3();
        float posHeight = 0.0f;
        float posWidth = 0.0f;
        if (posObj == null)
        {
            // Without an anchor object, the tip starts from 85% across and 70% up the viewport,
            // with zero anchor size.
            screenPoint = currUISceneCamera.ViewportToScreenPoint(new Vector3(0.85f, 0.7f, 0));
        }
        else
        {
            UIWidget posUIWidget = posObj.GetComponent<UIWidget>();
            if (posUIWidget)
            {
                screenPoint = currUISceneCamera.WorldToScreenPoint(posObj.transform.position);
                posHeight = posUIWidget.height * pixScale;
                posWidth = posUIWidget.width * pixScale;
            }
            else
            {
                screenPoint = currUISceneCamera.WorldToScreenPoint(posObj.transform.position);
            }
        }
        float height = widget.height * pixScale;
        // screenPoint.y is treated as the tip's top edge. Example: anchor y 100 and height 40 give
        // 80, and a tip height of 200 gives 80 - 200 < 0, so y becomes 200 and the bottom edge
        // sits at 0. Otherwise the top is aligned with the anchor's vertical centre.
        if (IsTipsPanelHeightOutOfScreen(screenPoint.y - posHeight / 2, height))
        {
            screenPoint.y = height;
        }
        else
        {
            screenPoint.y -= posHeight / 2;
        }
        // Ten UI units are taken off the widget width before scaling.
        float width = (widget.width - 10) * pixScale;

        // The tip normally sits left of the anchor. If its left edge would go below 0, it moves to
        // the right side. Example: x 100, anchor width 60 and tip width 300 give 100 - 30 - 300 <
        // 0, so x becomes 100 + 180 = 280.
        if (IsTipsPanelWidthOutOfScreen(screenPoint.x - posWidth / 2, width))
        {
            screenPoint.x += (width + posWidth)/ 2;
        }
        else
        {
            screenPoint.x -= (width + posWidth) / 2;
        }

        // This offset is the unscaled half height, used as a local y in the side-by-side layout.
        float heightOffset = widget.height / 2;
        setTrs.position = currUISceneCamera.ScreenToWorldPoint(screenPoint);
        // Only the local depth is set here, so the x and y just computed stay.
        setTrs.localPosition = new Vector3(setTrs.localPosition.x, setTrs.localPosition.y, -800);
        // Side-by-side layout: this tip goes to local x -278 and the equip tip's offset to x 150,
        // both at half this widget's height. Without an EquipTips component, only this tip has
        // moved.
        if (changePosObj != null)
        {
            setTrs.localPosition = new Vector3(-278, heightOffset, -800);
            var tips = changePosObj.GetComponent<EquipTips>();
            if (tips == null)
            {
                return;

            }
            tips.rootTransform.Find("Anchor/Offset").localPosition = new Vector3(150, heightOffset, -800);


        }
    }



    /// <summary>
    /// Both checks look only at the bottom and left edges; nothing here tests the top or right.
    /// </summary>
    static private bool IsTipsPanelHeightOutOfScreen(float tipsPosy, float tipsHeight)
    {
        return tipsPosy - tipsHeight < 0.0f;
    }

    static private bool IsTipsPanelWidthOutOfScreen(float tipsPosX, float tipsWidth)
    {
        return tipsPosX - tipsWidth < 0.0f;
    }
}
