/*
 * Full-screen dance panel for the timed square-dance activity. Four colored buttons pass clicks to
 * TimelimitedSquareDancing, a quit button leaves the activity, and a progress bar shows the day's
 * dance experience. Open closes most other UI, hides parts of MainPanel and sets the button icons
 * from the server's four dance IDs. Close and OnPreDestroy both restore MainPanel. CurrentDance,
 * HideVfx and ShowVfx move one guide effect between the buttons as the server judges each choice.
 */
using System.Collections.Generic;
using Common;
using Locale;
using UnityEngine;

public class TSDPanel : UIScene
{
    /// <summary>
    /// Button picked by the last CurrentDance call; ShowVfx puts the guide effect back on it.
    /// </summary>
    private Transform mTarget;
    /// <summary>
    /// The one guide effect, loaded on the first CurrentDance call and reused after that.
    /// </summary>
    private VFXffect mGuide;
    private UIButton mGreenBtn;
    private UIButton mYellowBtn;
    private UIButton mRedBtn;
    private UIButton mBlueBtn;
    private UIButton mQuitBtn;
    private UIProgressBar mBar;
    public static TSDPanel Open(List<uint> danceIDList)
    {
        Singleton<Guild.GuildManager>.Instance.RideSetDown();   //需要处理下马事件，因为如果job为其他玩家时会自动下马
        // Runs before the lookup, and TSDPanel is in the keep list, so a panel that is already
        // open survives and is reused instead of being stacked.
        TSDPanel.ClosePanel();
        TSDPanel panel = Common.UIManager.Instance.FindUISceneByType<TSDPanel>();
        if (panel == null)
        {
            panel = Common.UIManager.Instance.OpenScene<TSDPanel>("UI/Panel/TimelimitedSquareDancing/TimelimitedSquareDancing", false);
        }

        if (Common.UIManager.Instance.FindUISceneByType<CameraPanel>()) //如果拍照界面打开则关闭
        {
            CameraPanel.Close();
        }
        var mainPanel = Common.UIManager.Instance.FindUISceneByType<MainPanel>();
        if (mainPanel != null)
            mainPanel.ShowMainPanelByTSD(false);

        // Init runs on every Open, so a reused panel also gets the icons for the new ID list.
        panel.Init(danceIDList);
        return panel;
    }

    /// 关闭不在此显示的界面
    private static void ClosePanel()
    {
        List<string> di = new List<string>();

        di.Add(typeof(MainPanel).Name);
        di.Add(typeof(GuideSys.GuideSysPanel).Name);
        di.Add(typeof(HUDSys.HUDPanel).Name);
        di.Add(typeof(LoadingPanel).Name);
        di.Add(typeof(TaskSys.TaskTipsPanel).Name);
        di.Add(typeof(ForceChangePanel).Name);
        di.Add(typeof(TeamFasterPanel).Name);
        di.Add(typeof(CopyHintPanel).Name);
        di.Add(typeof(TSDPanel).Name);
        UIManager.Instance.CloseAllSceneButTypeOf(di);
    }

    protected override void OnPreDestroy()
    {
        var mainPanel = Common.UIManager.Instance.FindUISceneByType<MainPanel>();
        if (mainPanel != null)
            mainPanel.ShowMainPanelByTSD(true);
    }

    public override UISceneType sceneType
    {
        get
        {
            return UISceneType.Normal;
        }
    }

    public static void Close()
    {
        TSDPanel panel = Common.UIManager.Instance.FindUISceneByType<TSDPanel>();
        if (panel != null)
        {
            Common.UIManager.Instance.CloseScene(panel);
            var mainPanel = Common.UIManager.Instance.FindUISceneByType<MainPanel>();
            if (mainPanel != null)
                mainPanel.ShowMainPanelByTSD(true);
        }
    }

    protected override void OnUIResLoaded()
    {
        // The child paths must match the prefab; if a child is missing, FindChild returns null and
        // the GetComponent call throws.
        mQuitBtn = _rootTransform.FindChild("Anchor/QuitBtn").GetComponent<UIButton>();
        mGreenBtn = _rootTransform.FindChild("Anchor/greenBtn").GetComponent<UIButton>();
        mYellowBtn = _rootTransform.FindChild("Anchor/yellowBtn").GetComponent<UIButton>();
        mRedBtn = _rootTransform.FindChild("Anchor/redBtn").GetComponent<UIButton>();
        mBlueBtn = _rootTransform.FindChild("Anchor/blueBtn").GetComponent<UIButton>();
        mBar = _rootTransform.FindChild("Anchor/Bar").GetComponent<UIProgressBar>();

        // Each color stands for one eDanceType, and TimelimitedSquareDancing turns it into a dance
        // ID through the list given to Init.
        UIEventListener.Get(mGreenBtn.gameObject).onClick = (go) =>
        {
            TimelimitedSquareDancing.Instance.Dance(eDanceType.Green);
        };

        UIEventListener.Get(mYellowBtn.gameObject).onClick = (go) =>
        {
            TimelimitedSquareDancing.Instance.Dance(eDanceType.Yellow);
        };

        UIEventListener.Get(mRedBtn.gameObject).onClick = (go) =>
        {
            TimelimitedSquareDancing.Instance.Dance(eDanceType.Red);
        };

        UIEventListener.Get(mBlueBtn.gameObject).onClick = (go) =>
        {
            TimelimitedSquareDancing.Instance.Dance(eDanceType.Blue);
        };

        UIEventListener.Get(mQuitBtn.gameObject).onClick = (go) =>
        {
            TimelimitedSquareDancing.Instance.Quit();
        };
    }

    protected override void OnStart()
    {
        mBar.gameObject.SetActive(true);
        SetPrograss();
        // InvokeRepeating finds the method by its name string, so renaming SetPrograss stops the
        // refresh without any error; the first update happens just above, then one per second.
        InvokeRepeating("SetPrograss", 1.0f, 1.0f);
    }

    private void SetPrograss()
    {
        // GetExpRate writes the current/total text into the label as a side effect and returns a
        // ratio that is already clamped to 0..1.
        float value = TimelimitedSquareDancing.Instance.GetExpRate(mBar.transform.FindChild("Label").GetComponent<UILabel>());
        this.mBar.value = value;
        // At the cap the label gets a fixed text; when the rate is exactly 1, GetExpRate leaves
        // the old text, so this line is what changes it.
        if (value >= 1.0f)
        {
            mBar.transform.FindChild("Label").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.square_dancing_string_11);
        }
    }

    /// 初始化按钮
    void Init(List<uint> idList)
    {
        // Any count other than exactly four leaves the icons as they were.
        if (idList == null) { return; }
        if (idList.Count != 4) { return; }
        // The order green, yellow, red, blue must agree with GetID, which indexes the same list by
        // the numeric eDanceType value.
        SetBtnSprite(idList[0],mGreenBtn);
        SetBtnSprite(idList[1], mYellowBtn);
        SetBtnSprite(idList[2], mRedBtn);
        SetBtnSprite(idList[3], mBlueBtn);    
    }

    private void SetBtnSprite(uint id,UIButton btn)
    {
        var ac = Database.CfgBubbleExpression.Get((int)id);
        if (ac != null)
        {
            // An ID with no config row leaves the old sprite in place.
            btn.transform.FindChild("dance").GetComponent<UISprite>().spriteName = ac.Icon;
        }
    }

    public void CurrentDance(eDanceType dance)
    {
        Transform target = null;
        // This default path is used only if dance matches no case, and then target stays null.
        string vfx = "VFX/ui/vfx_25_101";
        switch (dance)
        {
            case eDanceType.Blue:
                target = mBlueBtn.transform;
                vfx = "VFX/ui/vfx_25_119";
                break;
            case eDanceType.Red:
                target = mRedBtn.transform;
                vfx = "VFX/ui/vfx_25_118";
                break;
            case eDanceType.Yellow:
                target = mYellowBtn.transform;
                vfx = "VFX/ui/vfx_25_101";
                break;
            case eDanceType.Green:
                target = mGreenBtn.transform;
                vfx = "VFX/ui/vfx_25_120";
                break;
        }

        mTarget = target;
        // Only the first call loads an effect, so the path picked above matters only then; later
        // calls move the existing effect to the new button and replay it.
        if (mGuide == null)
        {
            // Loading is asynchronous: mGuide stays null until the callback runs, and the callback
            // uses the target captured by this call.
            PelroTo.VFXManager.Instance.LoadVFX<VFXffect>(vfx,
                false,
                (_vfx, arrObj) =>
                {
                if (_vfx == null) { return; }
                // Parented next to the buttons, placed at the target button's local position, and
                // moved with all its children to the UI layer.
                _vfx.transform.parent = mQuitBtn.transform.parent;
                _vfx.transform.localPosition = target.localPosition;
                _vfx.transform.localScale = Vector3.one * 100;
                mGuide = _vfx;
                Common.UnityUtils.SetLayerRecursively(_vfx.transform, PelroTo.LayerUtils.UI, true);
                mGuide.Play(true, true, true);
            });
        }
        else
        {
            mGuide.transform.localPosition = target.localPosition;
            mGuide.gameObject.SetActive(true);
            mGuide.Play(true, true, true);
        }
    }

    public void HideVfx()
    {
        if (mGuide != null)
        {
            mGuide.gameObject.SetActive(false);
        }
    }

    public void ShowVfx()
    {
        if (mGuide != null)
        {
            mGuide.gameObject.SetActive(true);
            // Parent and scale are reset along with position, the same setup as in CurrentDance's
            // load callback; the position comes from the button of the last CurrentDance call.
            mGuide.transform.parent = mQuitBtn.transform.parent;
            mGuide.transform.localPosition = mTarget.localPosition;
            mGuide.transform.localScale = Vector3.one * 100;
        }
    }
}
