/*
 * Keeps effect renderers drawn in step with an NGUI widget by copying the widget's draw call
 * render queue onto their materials. The static SetUIVFXRenderQueue adds or reuses one component
 * on the widget's GameObject. SetVFX merges the effect's renderers into that component's list and
 * applies the queue at once, and Update reapplies it whenever the draw call's queue changes.
 * ShowFroe places the effect one queue above the widget, and ShowBack at the same value.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ui层级越高，所依附的渲染队列所控制的renderer层级越高，就可以看到
/// </summary>
public class UIVFXRenderQueue : MonoBehaviour
{
    public enum UIVFXShowType
    {
        ShowBack = 0,
        ShowFroe = 1,
    }

    /// <summary>
    /// Queue last written to the materials; Update compares against it so materials are touched
    /// only when the draw call's queue moves.
    /// </summary>
    private int m_lastTargetRenderQueue = 0;
    private UIWidget m_targetUI = null;
    private List<Renderer> m_renderers = new List<Renderer>();
    private UIVFXShowType m_showType;

    /// <summary>
    /// ui要设置的ui,特效，正反面显示
    /// </summary>
    public static void SetUIVFXRenderQueue(VFXffect vfx, UIWidget ui, bool showFore = true)
    {
        if (vfx == null || ui == null)
        {
            return;
        }
        UIVFXRenderQueue uiQueue = ui.gameObject.GetComponent<UIVFXRenderQueue>();
        if (uiQueue == null)
        {
            // There is one component per widget: effects added later join the same renderer list,
            // and the show type from the latest call applies to all of them.
            uiQueue = ui.gameObject.AddComponent<UIVFXRenderQueue>();
        }
        uiQueue.SetVFX(vfx, ui, (showFore) ? (UIVFXShowType.ShowFroe) : (UIVFXShowType.ShowBack));
    }

    private void SetVFX(VFXffect vfx, UIWidget ui, UIVFXShowType type = UIVFXShowType.ShowBack)
    {
        m_targetUI = ui;
        m_showType = type;
        if (vfx.m_renderers != null && vfx.m_renderers.Length > 0)
        {
            for (int i = 0; i < vfx.m_renderers.Length; i++)
            {
                if (!m_renderers.Contains(vfx.m_renderers[i]))
                {
                    m_renderers.Add(vfx.m_renderers[i]);
                }
            }
        }

        // If the widget has no draw call yet, nothing is applied now. Update picks it up once a
        // draw call exists and its queue differs from the last value written.
        if (m_targetUI == null || m_targetUI.drawCall == null
            || m_renderers == null || m_renderers.Count == 0)
        {
            return;
        }

        int renderQueue = m_targetUI.drawCall.renderQueue;

        // 设置粒子renderQueue到比之大1即可
        {
            if (m_showType == UIVFXShowType.ShowFroe)
            {
                // For example, a draw call at queue 3000 gives 3001 for ShowFroe and 3000 for
                // ShowBack.
                renderQueue++;
            }
            m_lastTargetRenderQueue = renderQueue;

            //过滤掉不需要的
            if (m_renderers != null)
            {
                for (int i = 0; i < m_renderers.Count; )
                {
                    // Renderers that are destroyed, disabled or have no material are dropped from
                    // the list for good, so a renderer enabled again later is not updated unless
                    // SetVFX runs again. Reading material gives each renderer its own material
                    // instance, so the queue change does not reach the shared material.
                    if (m_renderers[i] != null && m_renderers[i].enabled && m_renderers[i].material != null)
                    {
                        m_renderers[i].material.renderQueue = m_lastTargetRenderQueue;
                        i++;
                    }
                    else
                    {
                        m_renderers.RemoveAt(i);
                    }
                }
            }
        }
    }

    void Update()
    {
        // Returns each frame until the widget has a draw call and at least one renderer remains.
        if (m_targetUI == null || m_targetUI.drawCall == null
            || m_renderers == null || m_renderers.Count == 0)
        {
            return;
        }
        int renderQueue = m_targetUI.drawCall.renderQueue;
        // 设置粒子renderQueue到比之大1即可
        {
            if (m_showType == UIVFXShowType.ShowFroe)
            {
                renderQueue++;
            }

            if (m_lastTargetRenderQueue != renderQueue)
            {
                m_lastTargetRenderQueue = renderQueue;
                //--- 设置特效渲染队列
                if (m_renderers != null)
                {
                    for (int i = 0; i < m_renderers.Count; )
                    {
                        if (m_renderers[i] != null && m_renderers[i].enabled && m_renderers[i].material != null)
                        {
                            m_renderers[i].material.renderQueue = m_lastTargetRenderQueue;
                            i++;
                        }
                        else
                        {
                            m_renderers.RemoveAt(i);
                        }
                    }
                }
            }
        }
    }

    void OnDestroy()
    {
        if (m_targetUI != null)
        {
            m_targetUI = null;
        }
        if (m_renderers != null)
        {
            // Only this component's references are released; the renderers and their materials are
            // left as they are.
            m_renderers.Clear();
        }
    }
}
