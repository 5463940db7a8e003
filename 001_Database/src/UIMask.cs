/*
 * A single full-screen NGUI mask under the UI root, shown or hidden by moving it rather than
 * deactivating it. Opening and closing panels adjust a shared counter through Show, except for
 * panel types on an exclusion list. The mask sits at the origin while the counter is positive and
 * at a far off-screen point otherwise, and forceHide overrides both. Initialize must run after
 * UIManager exists and before UpdateShow or forceHide is used.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PelroTo;
using Common;

public class UIMask : MonoBehaviour
{
    static UIMask uiMask;
    Transform transMask;
    Vector3 vctrOutPos = new Vector3(999999, 999999);

    static List<string> listExclusivePanelTypeName = new List<string>();
    /// <summary>
    /// Reference count of masking panels. Each Show(true) must be matched by a Show(false) for a
    /// scene of the same type, or the mask stays up or stays hidden.
    /// </summary>
    static int showCount = 0;

    public static bool IsMask
    {
        get 
        {
            return showCount > 0;    
        }
    }

    //初始化遮罩
    public static void Initialize()
    {
        // Returns early if the mask already exists, so repeated calls build only one mask.
        if (uiMask != null || UIManager.Instance == null) return;
        GameObject go = new GameObject("UIMask");
        go.layer = LayerUtils.UI;
        uiMask = go.AddComponent<UIMask>();
        uiMask.transMask = go.transform;
        uiMask.transMask.parent = UIManager.Instance.root.transform;
        uiMask.transMask.localScale = Vector3.one;

        UIPanel panel = go.AddComponent<UIPanel>();
        panel.depth = 4;

        GameObject goTexture = new GameObject("MaskTexture");
        goTexture.layer = LayerUtils.UI;
        UITexture uiTexture = goTexture.AddComponent<UITexture>();
        Texture2D texture = new Texture2D(2, 2);
        uiTexture.mainTexture = texture;
        uiTexture.shader = Shader.Find("Bramero/UIMask");
        goTexture.transform.parent = uiMask.transMask;
        goTexture.transform.localScale = Vector3.one;

        uiMask.transMask.localPosition = uiMask.vctrOutPos;

        float pixelSizeAdjustment = UIRoot.GetPixelSizeAdjustment(goTexture);
        // Adds 20 pixels so the edges stay covered. Width and height are both scaled: with height 720 and
        // an adjustment of 1.5 it becomes 1100.
        uiTexture.width = (int)(ScreenTool.width * pixelSizeAdjustment + 20);
        uiTexture.height = (int)(ScreenTool.height * pixelSizeAdjustment + 20);


        // Entries are compared with the scene's short type name, so panels of these types never
        // change the counter.
        listExclusivePanelTypeName.Clear();
        listExclusivePanelTypeName.Add("WaitingPanel");
        listExclusivePanelTypeName.Add("ChatPanel");
        listExclusivePanelTypeName.Add("MessageBoxPanel");
        listExclusivePanelTypeName.Add("MainMenuPanel");
        listExclusivePanelTypeName.Add("ServerListPanel");
        listExclusivePanelTypeName.Add("NewSystemGuidePanel");
        listExclusivePanelTypeName.Add("NpcShowOnePanel");
        listExclusivePanelTypeName.Add("NewAchievementPanel");
        listExclusivePanelTypeName.Add("BlockedGuidePanel");
        listExclusivePanelTypeName.Add("NpcShowTwoPanel");
        listExclusivePanelTypeName.Add("SkipBtnPanel");
        listExclusivePanelTypeName.Add("RoleLookInfo");
        listExclusivePanelTypeName.Add("StartGameNoticePanel");
        listExclusivePanelTypeName.Add("ChannelPanel");
        listExclusivePanelTypeName.Add("AudioRecordPanel");
        listExclusivePanelTypeName.Add("HistoryPanel");
        listExclusivePanelTypeName.Add("ServerListLittlePanel");
        listExclusivePanelTypeName.Add("GuildActivityResourcePanel");
        listExclusivePanelTypeName.Add("GuildActivityRankPanel");
        listExclusivePanelTypeName.Add("ItemTips");
        listExclusivePanelTypeName.Add("EquipTips");
        listExclusivePanelTypeName.Add("GuildInvitationPanel");
        listExclusivePanelTypeName.Add("FloatCountdownPanel");
        listExclusivePanelTypeName.Add("NpcShowOnePanel");
    }

    public static void Show(bool show, UIScene scene)
    {
        if (uiMask == null)
            return;
        //检查对方是否是该类型的窗口，如果是则跳过
        if (scene == null)
            return;
        if (!listExclusivePanelTypeName.Contains(scene.GetType().Name))
        {
            // Example: two open masking panels give a count of 2; closing one leaves 1, and the
            // mask stays up.
            showCount += show ? 1 : -1;
        }
        UpdateShow();
      
    }

    public static void UpdateShow()
    {
        //显示与隐藏背景
        UIManager.Instance.ShowScene(showCount <= 0, 3);
        // forceHide takes priority. Otherwise a positive count places the mask at the origin, and
        // any other count moves it off screen.
        uiMask.transMask.localPosition = _forceHide ? uiMask.vctrOutPos : showCount > 0 ? Vector3.zero : uiMask.vctrOutPos;
    }
    /// <summary>
    /// Only the static references are dropped. After this, Show returns at once because uiMask is
    /// null.
    /// </summary>
    public static void Destroy()
    {
        uiMask = null;
        listExclusivePanelTypeName.Clear();
        listExclusivePanelTypeName = null;
    }

    static bool _forceHide = false;
    public static bool forceHide
    {
        get { return _forceHide; }
        set
        {
            // The position is recomputed only when the value changes, using the same rule as
            // UpdateShow.
            if (_forceHide != value)
            {
                _forceHide = value;
                uiMask.transMask.localPosition = _forceHide ? uiMask.vctrOutPos : showCount > 0 ? Vector3.zero : uiMask.vctrOutPos;
            }
        }
    }
}
