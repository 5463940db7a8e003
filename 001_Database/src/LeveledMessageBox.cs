/*
 * Manages stacked message boxes keyed by level; each box has one or two buttons, optional
 * dragging, and a switch that hides the text and disables the box's colliders. Get opens a new box
 * or reuses the one registered for that level, configures it through Reset and records it in a
 * static dictionary. Every button click first runs ClosePanel, which unregisters and closes the
 * box before the caller's callback runs. A level becomes depth level*2+5000, and id is half of
 * that; CloseLeveledMessageBox doubles id back into the key. CloseAllLeveledMessageBox closes
 * boxes not marked constant, or every box when forced.
 */
using static Common.CommonHelper.ContainerUtils;
using System.Collections.Generic;
using System;
using UnityEngine;

using Common;
using Common.CommonHelper;

public class LeveledMessageBox : UIScene
{
    #region Variables
    /// <summary>
    /// Keyed by depth (level*2+5000). Values may be null, which CloseLeveledMessageBox and the
    /// removal predicate both handle.
    /// </summary>
    private static DictionaryOptimised<int, LeveledMessageBox> ms_allLeveledMessageBox = new DictionaryOptimised<int, LeveledMessageBox>();
    /// <summary>
    /// Predicate for CloseAllLeveledMessageBox; DictForEachFunc builds it lazily, and it reads
    /// ms_forceToClose.
    /// </summary>
    private static Func<int, LeveledMessageBox, bool> ms_allLeveledMessageBoxRemoveFunc_closeAllLeveledMessageBox = null;
    /// <summary>
    /// Per-level step for boxes that cannot be moved, so stacked boxes sit slightly apart; Reset
    /// multiplies it by a value from -2 to 2.
    /// </summary>
    private static Vector3 ms_offsetInLevels = new Vector3(8, -5, 0);
    private static Vector3 ms_depthPos = new Vector3(0, 0, -100);
    private static Vector2 ms_switchOrginSize = new Vector2(30, 10);
    private static Vector2 ms_switchLargeSize = new Vector2(30, 20);
    /// <summary>
    /// Half of the usable screen in UI units. Reset recomputes it from the screen size and active
    /// scale, and it bounds both dragging and the text clip height.
    /// </summary>
    private static int activeHeight_half = 1000;
    private static int activeWidth_half = 1000;
    /// <summary>
    /// Half the background size, overwritten in OnStart from the background sprite. It is static,
    /// so the box that started last sets it for all boxes.
    /// </summary>
    private static float ms_panelBaseWidth_half = 150f;
    private static float ms_panelBaseHeight_half = 450f;
    /// <summary>
    /// Read by the removal predicate, so CloseAllLeveledMessageBox must set it before calling
    /// Remove.
    /// </summary>
    private static bool ms_forceToClose = false;
    private const int ms_levelBasedOffset = 5;
    private const int ms_basedLevel = 2;
    private const int ms_offsetPos_Center = 18;

    private UIWidget m_buttonOneWidget;
    private UILabel m_messageText;

    public UIPanel mainPanel;
    public UIPanel informationTextPanel;
    public GameObject offset;
    public GameObject background;
    public GameObject buttonOne;
    public GameObject buttonTwo;
    public GameObject buttonSwitch;

    public UILabel buttonOneText;
    public UILabel buttonTwoText;

    public BoxCollider switchBoxCollider;

    /// <summary>
    /// Set to depth / 2, i.e. level + 2500, which CloseLeveledMessageBox doubles back into the
    /// dictionary key.
    /// </summary>
    public int id;

    public string messageTextStr
    {
        get
        {
            if (m_messageText != null)
                return m_messageText.text;

            return string.Empty;
        }
        set
        {
            if (m_messageText != null)
                m_messageText.text = value;
        }
    }

    private bool m_constant;

    /// <summary>
    /// Boxes with this flag set survive a CloseAllLeveledMessageBox call that is not forced.
    /// </summary>
    public bool constantMark
    {
        get
        {
            return m_constant;
        }
        set
        {
            m_constant = value;
        }
    }
    #endregion

    /// <summary>
    /// Widgets are looked up only while offset is still null, so a reused box keeps its cached
    /// references. The switch starts hidden with no click handler until InitObjs enables it for
    /// movable boxes.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        var rootTrans = rootTransform;

        // Main panel
        if (mainPanel == null)
        {
            mainPanel = rootTrans.GetComponent<UIPanel>();
        }

        // Child objs
        if (offset == null)
        {
            offset = UIHelps.GetGameObject(rootTrans, "Anchor/Offset");
            if (offset != null)
            {
                var offsetTrans = offset.transform;

                // Module switch
                buttonSwitch = UIHelps.GetGameObject(offsetTrans, "ButtonSwitch");
                if (buttonSwitch != null)
                {
                    UIEventListener.Get(buttonSwitch).onClick = null;
                    buttonSwitch.SetActive(false);
                }

                // Background
                background = UIHelps.GetGameObject(offsetTrans, "Background");

                // Buttons
                buttonOne = UIHelps.GetGameObject(offsetTrans, "ButtonOne");
                if (buttonOne != null)
                {
                    buttonOneText = UIHelps.GetComponentInChild<UILabel>(buttonOne.transform, "Text");
                    m_buttonOneWidget = buttonOne.GetComponent<UIWidget>();
                }

                buttonTwo = UIHelps.GetGameObject(offsetTrans, "ButtonTwo");
                if (buttonTwo != null)
                {
                    buttonTwoText = UIHelps.GetComponentInChild<UILabel>(buttonTwo.transform, "Text");
                }

                informationTextPanel = UIHelps.GetComponentInChild<UIPanel>(offsetTrans, "InformationText");

                // Message
                m_messageText = UIHelps.GetComponentInChild<UILabel>(offsetTrans, "InformationText/Text");
                if (m_messageText != null)
                {
                    // ResizeHeight lets the label grow to fit its text, so OnStart can read the
                    // height the text needs.
                    m_messageText.overflowMethod = UILabel.Overflow.ResizeHeight;
                }
            }
        }
    }

    /// <summary>
    /// Turns the measured text height into a clip region. The label is clamped and made 8 units
    /// taller. The text panel then clips at activeHeight_half / 2 when the text is taller than
    /// that, otherwise at the text height plus 30. Example with activeHeight_half 1000: text 620
    /// tall clips at 500, and text 200 tall clips at 230.
    /// </summary>
    protected override void OnStart()
    {
        if (m_messageText != null)
        {
            m_messageText.overflowMethod = UILabel.Overflow.ClampContent;
            m_messageText.height += 8;
        }
        if (m_messageText != null && informationTextPanel != null)
        {
            if (m_messageText.height > activeHeight_half / 2)
            {
                if (informationTextPanel != null)
                    informationTextPanel.baseClipRegion = new Vector4(0, 0, m_messageText.width, activeHeight_half / 2);
            }
            else
            {
                informationTextPanel.baseClipRegion = new Vector4(0, 0, m_messageText.width, m_messageText.height + 30);
            }
        }
        if (background != null)
        {
            var backgroundSprite = background.GetComponent<UISprite>();
            if (backgroundSprite != null)
            {
                // Integer halves of the sprite size; they set the drag clamp.
                ms_panelBaseWidth_half = backgroundSprite.width / 2;
                ms_panelBaseHeight_half = backgroundSprite.height / 2;
            }
        }
    }

    /// <summary>
    /// Movable boxes get the switch button and drag handlers on the background and switch. Other
    /// boxes get a mask collider on the background and no switch. onDrag is cleared before adding
    /// so that rebuilding does not stack drag handlers.
    /// </summary>
    private void InitObjs(bool movable = true)
    {
        if (movable)
        {
            if (buttonSwitch != null)
            {
                buttonSwitch.SetActive(true);
                UIHelps.UISpriteSizeChange(buttonSwitch, ms_switchOrginSize);
                switchBoxCollider = buttonSwitch.GetComponent<BoxCollider>();
                UIEventListener.Get(buttonSwitch).onClick += SwitchPanels;
            }
        }
        else
        {
            if (buttonSwitch != null)
            {
                buttonSwitch.SetActive(movable);
                UIEventListener.Get(buttonSwitch).onClick = null;
            }
        }


        //
        // Background for drag
        //
        if (movable)
        {
            if (background != null)
            {
                UIEventListener.Get(background).onDrag = null;
                var allWidgets = background.GetComponents<UIWidget>();
                if (allWidgets != null)
                {
                    for (int i = 0; i < allWidgets.Length; ++i)
                    {
                        // Automatic collider resizing is turned off so the widget's own size does
                        // not replace the collider set by AdjustColliderToMatch or
                        // CreateMaskCollider.
                        allWidgets[i].autoResizeBoxCollider = false;
                    }
                }
                UIHelps.AdjustColliderToMatch(background);
                UIEventListener.Get(background).onDrag += DragableFunc;
            }
            if (buttonSwitch != null)
            {
                UIEventListener.Get(buttonSwitch).onDrag = null;
                UIEventListener.Get(buttonSwitch).onDrag += DragableFunc;
            }
        }
        else
        {
            if (background != null)
            {
                UIEventListener.Get(background).onDrag = null;
                var allWidgets = background.GetComponents<UIWidget>();
                if (allWidgets != null)
                {
                    for (int i = 0; i < allWidgets.Length; ++i)
                    {
                        allWidgets[i].autoResizeBoxCollider = false;
                    }
                }
                UIHelps.CreateMaskCollider(background);
            }
            if (buttonSwitch != null)
            {
                UIEventListener.Get(buttonSwitch).onDrag = null;
            }
        }
    }

    /// <summary>
    /// Uses the widgets cached in OnUIResLoaded. Get calls it each time a box is handed out,
    /// including reused boxes.
    /// </summary>
    public void Reset(int depth, string msg, string btnOneStr,
              UIEventListener.VoidDelegate btnOneFunc, 
              string btnTwoStr = null, UIEventListener.VoidDelegate btnTwoFunc = null, bool movable = true)
    {
        InitObjs(movable);
        
        // Set depth
        if (mainPanel != null)
        {
            mainPanel.depth = depth;
            if (informationTextPanel != null)
                informationTextPanel.depth = depth + 2;
        }

        id = depth / 2;

        transform.localPosition = ms_depthPos;

        if (offset != null && movable == false)
        {
            // Example: level 3 gives depth 5006, and 5006 % 5 - 2 = -1, so the offset is (-8, 5,
            // 0). Successive levels step through -2 to 2 and then repeat.
            int offsetBaseLevel = depth % ms_levelBasedOffset - ms_basedLevel;
            offset.transform.localPosition = ms_offsetInLevels * offsetBaseLevel;
        }

        UIEventListener.Get(buttonOne).onClick = null;
        // ClosePanel is added before the caller's delegate, so on each click the box is
        // unregistered first.
        UIEventListener.Get(buttonOne).onClick += ClosePanel;
        UIEventListener.Get(buttonTwo).onClick = null;
        UIEventListener.Get(buttonTwo).onClick += ClosePanel;

        if (btnOneFunc != null)
        {
            UIEventListener.Get(buttonOne).onClick += btnOneFunc;
        }

        if (btnTwoFunc != null)
        {
            UIEventListener.Get(buttonTwo).onClick += btnTwoFunc;
        }

        if (m_messageText != null)
        {
            messageTextStr = msg;
            m_messageText.overflowMethod = UILabel.Overflow.ResizeHeight;
        }
        if (buttonOneText != null)
        {
            // Button one shows "OK" when no text is given.
            buttonOneText.text = string.IsNullOrEmpty(btnOneStr) ? "OK" : btnOneStr;
        }

        Vector3 messageTextOrginPos = offset.transform.FindChild("InformationText/Text").localPosition;
        UIPanel messageTextPanel = offset.transform.FindChild("InformationText").GetComponent<UIPanel>();

        // A single button is centred; two buttons sit 130 units either side of centre.
        if (string.IsNullOrEmpty(btnTwoStr))
        {
            buttonOne.transform.localPosition = new Vector3(0, -146f, 0);
            buttonTwo.gameObject.SetActive(false);
        }
        else
        {
            buttonOne.transform.localPosition = new Vector3(-130, -146f, 0);
            buttonTwo.transform.localPosition = new Vector3(130f, -146f, 0);
            buttonTwo.gameObject.SetActive(true);
            buttonTwoText.text = btnTwoStr;
        }

        float preActiveScale = UIHelps.activeScale;
        // Example: active scale 1 on a 1280 by 720 screen gives activeWidth_half 640 and
        // activeHeight_half 360.
        activeHeight_half = (int)(preActiveScale * ScreenTool.height / 2f);
        activeWidth_half = (int)(preActiveScale * ScreenTool.width / 2f);
    }

    /// <summary>
    /// Toggles the panel's enabled flag and returns the new state; returns false when there is no
    /// panel.
    /// </summary>
    private bool SwitchPanel(UIPanel panel)
    {
        if (panel != null)
        {
            bool boolResult = !panel.enabled;
            panel.enabled = boolResult;
            return boolResult;
        }

        return false;
    }

    /// <summary>
    /// Both panels flip together, and the main panel's new state decides whether the box's
    /// colliders stay clickable.
    /// </summary>
    private void SwitchPanels(GameObject go)
    {
        if (informationTextPanel != null)
            SwitchPanel(informationTextPanel);
        if (mainPanel != null)
            SwitchMainPanelClickable(SwitchPanel(mainPanel));
    }

    /// <summary>
    /// Moves the box by the drag delta, clamped so its centre stays inside the usable area inset by
    /// half the panel size. Example: a width half of 640 and a panel half of 150 limit x to
    /// -490..490.
    /// </summary>
    void DragableFunc(GameObject go, Vector2 delta)
    {
        if (offset != null)
        {
            var deltaPos = offset.transform.localPosition;
            deltaPos = new Vector3(Mathf.Clamp(delta.x + deltaPos.x, -activeWidth_half + ms_panelBaseWidth_half, activeWidth_half - ms_panelBaseWidth_half),
                                   Mathf.Clamp(delta.y + deltaPos.y, -activeHeight_half + ms_panelBaseHeight_half, activeHeight_half - ms_panelBaseHeight_half),
                                   deltaPos.z);
            offset.transform.localPosition = deltaPos;
        }
    }

    /// <summary>
    /// Every collider under the root follows switchOn, then the switch's own collider is turned
    /// back on so the box can be restored. The switch sprite is enlarged to 30 by 20 while the box
    /// is hidden.
    /// </summary>
    private void SwitchMainPanelClickable(bool switchOn)
    {
        var boxColliders = rootGameObject.GetComponentsInChildren<BoxCollider>();
        if (boxColliders != null)
        {
            for (int i = 0, length = boxColliders.Length; i < length; ++i)
                boxColliders[i].enabled = switchOn;
        }

        if (switchBoxCollider != null)
        {
            switchBoxCollider.enabled = true;
        }

        if (switchOn == true)
            UIHelps.UISpriteSizeChange(buttonSwitch, ms_switchOrginSize);
        else
            UIHelps.UISpriteSizeChange(buttonSwitch, ms_switchLargeSize);
    }

    void ClosePanel(GameObject go)
    {
        // Passes id, which CloseLeveledMessageBox doubles back to the key this box was stored
        // under.
        LeveledMessageBox.CloseLeveledMessageBox(id);
    }

    /// <summary>
    /// Gets the leveled message box.
    /// </summary>
    /// <returns>The leveled message box.</returns>
    /// <param name="level">Level.</param>
    /// <param name="msg">Message.</param>
    /// <param name="btnOneStr">Button one string.</param>
    /// <param name="btnOneFunc">Button one func.</param>
    /// <param name="btnTwoStr">Button two string.</param>
    /// <param name="btnTwoFunc">Button two func.</param>
    /// <param name="movable">If set to <c>true</c> movable.</param>
    /// <param name="forceToGet">If set to <c>true</c> force to get.</param>
    public static LeveledMessageBox Get(int level, string msg, string btnOneStr,
              UIEventListener.VoidDelegate btnOneFunc,
              string btnTwoStr = null, UIEventListener.VoidDelegate btnTwoFunc = null,
              bool movable = false, bool forceToGet = false)
    {
        // Example: level 3 gives depth 5006 and id 2503, and the box is stored under key 5006.
        var finalLevel = level * ms_basedLevel + 5000;
        LeveledMessageBox messageBox = null;
        // forceToGet closes and unregisters any box already at this level, so a fresh box is
        // opened instead of the old one being reused.
        if (forceToGet)
            CloseLeveledMessageBox(finalLevel / ms_basedLevel);
        if (ms_allLeveledMessageBox != null)
            ms_allLeveledMessageBox.Trim();
        // A fresh scene is opened only when no entry exists; an existing box is reused and
        // reconfigured by Reset.
        if (ms_allLeveledMessageBox.TryGetValue(finalLevel, out messageBox) == false)
        {
            messageBox = UIManager.Instance.OpenScene<LeveledMessageBox>("UI/Panel/SystemMessagePanel/LeveledMessageBox", false);
        }

        if (messageBox != null)
        {
            messageBox.Reset(finalLevel, msg, btnOneStr, btnOneFunc, btnTwoStr, btnTwoFunc, movable);
            ms_allLeveledMessageBox.Add(finalLevel, messageBox);
        }

        return messageBox;
    }

    /// <summary>
    /// Takes the id form (level + 2500) and doubles it to find the key. Returns null when no entry
    /// exists, true when a box was closed, and false when the entry held null. In both found cases
    /// the entry is removed.
    /// </summary>
    public static bool? CloseLeveledMessageBox(int level)
    {
        var key = level * ms_basedLevel;
        bool? closeResult = null;
        LeveledMessageBox messageBox = null;
        if (ms_allLeveledMessageBox != null && ms_allLeveledMessageBox.TryGetValue(key, out messageBox))
        {
            if (messageBox != null)
            {
                UIManager.Instance.CloseScene(messageBox, false);
                closeResult = true;
            }
            else
            {
                closeResult = false;
            }
            ms_allLeveledMessageBox.Remove(key);
        }
        return closeResult;
    }

    /// <summary>
    /// Trim runs first, then the force flag is set before Remove applies the predicate to the
    /// entries.
    /// </summary>
    public static void CloseAllLeveledMessageBox(bool forceCloseAll = false)
    {
        if (ms_allLeveledMessageBox != null)
        {
            ms_allLeveledMessageBox.Trim();
            ms_forceToClose = forceCloseAll;
            ms_allLeveledMessageBox.Remove(ms_allLeveledMessageBoxRemoveFunc_closeAllLeveledMessageBox);
        }
    }

    /// <summary>
    /// A disabled button loses its collider and turns gray; an enabled one gets its collider back
    /// and turns white.
    /// </summary>
    public void SetButtonClickable(bool btnOneClickable, bool btnTwoClickable)
    {
        if (buttonOne != null)
        {
            var buttonOneCollider = buttonOne.GetComponent<BoxCollider>();
            var buttonOneSprite = buttonOne.GetComponent <UISprite>();
            if (buttonOneCollider != null)
                buttonOneCollider.enabled = btnOneClickable;
            if (buttonOneSprite != null)
            {
                if (btnOneClickable)
                    buttonOneSprite.color = Color.white;
                else if (!btnOneClickable)
                    buttonOneSprite.color = Color.gray;
            }
        }

        if (buttonTwo != null)
        {
            var buttonTwoCollider = buttonTwo.GetComponent<BoxCollider>();
            var buttonTwoSprite = buttonTwo.GetComponent <UISprite>();
            if (buttonTwoCollider != null)
                buttonTwoCollider.enabled = btnTwoClickable;
            if (buttonTwoSprite != null)
            {
                if (btnTwoClickable)
                    buttonTwoSprite.color = Color.white;
                else if (!btnTwoClickable)
                    buttonTwoSprite.color = Color.gray;
            }
        }
    }

    // test func
    public static void LogMessageBox(string msg)
    {
        // Runs only when the developer flag is set. Level 588 maps to depth 6176, and an exception
        // while building the box is logged, not thrown.
        if (Singleton<LocalVersion>.Instance.developer)
        {
            try
            {
                LeveledMessageBox.Get(588, string.Format("LoginLog : {0}", msg), "OK", null, null, null, true);
            }

            catch (Exception e)
            {
                ULogFile.sharedInstance.LogError(e.ToString());
            }
        }
    }

    /// <summary>
    /// Builds the removal predicate once. With ms_forceToClose set, every box is closed and
    /// removed; otherwise boxes marked constant are kept. Null entries are dropped without a close
    /// call.
    /// </summary>
    void DictForEachFunc()
    {
        if (ms_allLeveledMessageBoxRemoveFunc_closeAllLeveledMessageBox == null)
        {
            ms_allLeveledMessageBoxRemoveFunc_closeAllLeveledMessageBox = (_k, _v) =>
            {
                bool shouldClose = true;
                bool toRemove = true;
                var messageBox = _v;
                if (messageBox != null)
                {
                    if (ms_forceToClose == true)
                    {
                        shouldClose = true;
                        toRemove = true;
                    }
                    else if (messageBox.constantMark == true)
                    {
                        shouldClose = false;
                        toRemove = false;
                    }
                    else
                    {
                        shouldClose = true;
                        toRemove = true;
                    }
                }
                else
                {
                    // A null entry has nothing to close, but its stale key is still removed.
                    shouldClose = false;
                    toRemove = true;
                }

                if (shouldClose)
                    UIManager.Instance.CloseScene(messageBox, false);

                return toRemove;
            };
        }
    }
}
