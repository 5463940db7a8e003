/*
 * Shows a prompt panel whose frame fades in and closes when tapped. Open reactivates an existing
 * instance or opens a new one. Close, and SetPowerSavingState(false), close it, and the static
 * flag holds the on/off state.
 */
using Common;
using UnityEngine;
using PelroTo;
//非战斗场景余电不足提示界面
class PowerSavingTips : UIScene
{
    public static bool m_isOpenPowerSaving = true;
    public override UISceneType sceneType { get { return UISceneType.Normal; } }

    UISprite m_frame;

    public static PowerSavingTips Open()
    {
        PowerSavingTips ui = UIManager.Instance.FindUISceneByType<PowerSavingTips>();
        if (ui == null)
        {
            ui = UIManager.Instance.OpenScene<PowerSavingTips>("UI/Panel/MainPanel/PowerSavingTips");            
        }
        else
        {
            ui.rootGameObject.SetActive(true);
        }
        return ui;
    }

    public static void SetPowerSavingState(bool state)
    {
        m_isOpenPowerSaving = state;
        if(!m_isOpenPowerSaving)
        {
            Close();
        }
    }

    public static void Close()
    {
        PowerSavingTips ui = UIManager.Instance.FindUISceneByType<PowerSavingTips>();
        if (ui != null)
        {
            ui.OnClose();
        }
    }


    protected override void OnUIResLoaded()
    {
        //全文本
        Transform tran = rootTransform.FindChild("Anchor/Bg/Label");
        UILabel lab = tran == null ? null :tran.GetComponent<UILabel>();
        if (lab)
        {
            lab.text = Locale.TextManager.GetText_S(Locale.TextDef.system_power_saving_mode);
        }
        tran = rootTransform.FindChild("Anchor/Frame");
        //透明度修改
        if (tran)
        {
            m_frame = tran.GetComponent<UISprite>();
            // The frame starts transparent, and OnUpdate raises its alpha by 0.001 per frame. It
            // takes about 1000 frames to reach 1, around 17 seconds at 60 frames per second.
            if (m_frame) { m_frame.alpha = 0; }
            // Tapping the frame closes the panel.
            UIEventListener.Get(tran.gameObject).onClick += OnClose;
        }
    }

    public override void OnUpdate()
    {
        if(m_frame != null)
        {
            int fram = Application.targetFrameRate;
            if (m_frame.alpha < 1)
            {
                m_frame.alpha += 0.001f;
            }

        }
    }

    void OnClose()
    {
        UIManager.Instance.CloseScene(this);
    }
    void OnClose(GameObject go)
    {
        OnClose();
    }
}
