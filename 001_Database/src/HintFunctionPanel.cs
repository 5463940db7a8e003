/*
 * Popup that announces a function, filling its icon, name, description and level text from the
 * hint held by MainPanel and attaching a UI effect. Open loads the prefab, and OnUIResLoaded wires
 * the close handlers and calls SetShow. The effect loads asynchronously and is stored in vfx,
 * which OnPreDestroy unloads. The load callback itself unloads an effect that arrives after the
 * panel has closed.
 */
using UnityEngine;
using Common;
using Game;
using PelroTo;
using Database;
using PelnoTra;

public class HintFunctionPanel : UIScene
{

    private GameObject m_closeBtn;

    private Transform m_offset;              //偏移量

    private UISprite m_funcIcon;                             //功能图片

    private UILabel m_funcmame;                              //功能名称

    private UILabel m_funcdescribe;                          //功能描述

    private UILabel m_funcLevel;                             //功能开启等级

    private Transform m_VFXtrans;

    private VFXBase vfx;

    public static void Open()
    {
        Common.UIManager.Instance.OpenScene<HintFunctionPanel>("UI/Panel/HintFunctionPanel/HintFunctionPanel", false, true);
    }
    protected override void OnUIResLoaded()
    {
        base.OnUIResLoaded();
        
        m_offset = _rootTransform.FindChild("Anchor/Offset");
        m_VFXtrans = m_offset.FindChild("VFX");
        m_funcIcon = m_offset.FindChild("Top/FuncIcon").GetComponent<UISprite>();
        m_funcmame = m_offset.FindChild("Top/FuncIcon/Funcname").GetComponent<UILabel>();
        m_funcdescribe = m_offset.FindChild("Describe").GetComponent<UILabel>();
        m_funcLevel = m_offset.FindChild("Level").GetComponent<UILabel>();
        m_closeBtn = _rootTransform.Find("Anchor/Offset/Background").gameObject;
        // A click on either the background or the offset root closes the panel.
        UIEventListener.Get(m_closeBtn).onClick += OnClose;
        UIEventListener.Get(m_offset.gameObject).onClick += OnClose;
        SetShow();
    }

    protected override void OnPreDestroy()
    {
        base.OnPreDestroy();
        // Releases the effect this panel holds; the field is then cleared so it is not unloaded
        // twice.
        if (vfx != null)
        {
            Singleton<PelroTo.VFXManager>.Instance.Unload(vfx);
        }
        vfx = null;
    }

    void OnClose(GameObject obj)
    {
        // Closes the HintFunctionPanel the UI manager finds by type, which is this one when only
        // one is open.
        HintFunctionPanel show = UIManager.Instance.FindUISceneByType<HintFunctionPanel>();
        if (show != null)
        {
            UIManager.Instance.CloseScene(show);
        }
    }

    void SetShow()
    {
        // Without MainPanel or its hint, the labels keep their prefab text and no effect is
        // loaded.
        MainPanel mainPanel = UIManager.Instance.FindUISceneByType<MainPanel>();
        if(mainPanel != null)
        {
            if(mainPanel.hint != null)
            {
                m_funcIcon.spriteName = mainPanel.hint.icon;
                m_funcmame.text = mainPanel.hint.name;
                m_funcdescribe.text = mainPanel.hint.describe;
                m_funcLevel.text = mainPanel.hint.namedescribe;

                Singleton<VFXManager>.Instance.LoadVFX<VFXffect>("VFX/ui/vfx_25_51", false, delegate (VFXffect _vfx, object[] arrObj)
                {
                    // The callback can run after the panel has closed; in that case the loaded
                    // effect is unloaded instead of attached.
                    if (_vfx == null)
                        return;

                    // 场景已关闭
                    if (this.hasClosed)
                    {
                        // 卸载效果并退出
                        Singleton<VFXManager>.Instance.Unload(_vfx);
                        return;
                    }
                    // 上一个末卸载
                    if (null != vfx)
                    {
                        Singleton<VFXManager>.Instance.Unload(vfx);
                    }
                    // Storing the instance lets OnPreDestroy unload it and lets a later load
                    // replace it.
                    vfx = _vfx;

                    // Parents the effect under the VFX node and moves it to the top UI layer so it
                    // renders with the panel. Local position and scale are reset so it sits at the
                    // node's origin.
                    _vfx.transform.parent = m_VFXtrans;
                    Common.UnityUtils.SetLayerRecursively(_vfx.transform, LayerUtils.UITop);
                    _vfx.transform.localPosition = new Vector3(0, 0, 0);
                    _vfx.transform.localScale = Vector3.one;

                }, new object[] { m_VFXtrans });
            }
        }
    }

    /// <summary>
    /// Static entry point for outside callers; does nothing when no panel is open.
    /// </summary>
    public static void Close()
    {
        HintFunctionPanel show = UIManager.Instance.FindUISceneByType<HintFunctionPanel>();
        if (show != null)
        {
            UIManager.Instance.CloseScene(show);
        }
    }
}
