/*
 * Fades the camera image between colour and grey by animating the x and w parts of a shader
 * parameter at m_fadeSpeed units per second. SetEnable chooses the direction and resets the
 * starting values. The per-frame step then runs in OnRenderImage, which copies the image unchanged
 * until the fade has started.
 */
using UnityEngine;

public class GrayScale : MonoBehaviour
{
    private Vector4 m_parameter = new Vector4(1f, 1f, 1f, 2f);
    private float m_fadeSpeed = 2f;
    private Material m_material;
    private bool m_grayToColor = true;
    private float m_startTime;
    private float m_totalTime;
    private bool m_start;

    private void CheckResource()
    {
        if (m_material == null)
        {
            Shader shader = Shader.Find("Bramero/PostProcess/GrayScale");
            if (shader == null)
            {
                base.enabled = false;
                return;
            }
            m_material = new Material(shader);
        }
    }

    private void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        if (!m_start)
        {
            Graphics.Blit(source, destination);
        }
        else
        {
            CheckResource();
            if (!m_grayToColor)
            {
                // In this direction w rises from 0 to 1 while x falls from 2 to 1. At speed 2 both
                // reach their limits after 0.5 s.
                m_parameter.w += m_fadeSpeed * Time.deltaTime;
                if (m_parameter.w > 1f)
                {
                    m_parameter.w = 1f;
                }
                m_parameter.x -= m_fadeSpeed * Time.deltaTime;
                if (m_parameter.x < 1f)
                {
                    m_parameter.x = 1f;
                }
            }
            else
            {
                // In this direction only w moves, falling to 0 and stopping there; from 1 at speed
                // 2 this takes 0.5 s.
                m_parameter.w -= m_fadeSpeed * Time.deltaTime;
                if (m_parameter.w < 0f)
                {
                    m_parameter.w = 0f;
                }
            }
            m_material.SetVector("_Parameter", m_parameter);
            Graphics.Blit(source, destination, m_material);
        }
    }

    private void OnEnable()
    {
        // Unity calls OnEnable with enabled already true, so enabling the component starts the
        // effect with m_grayToColor set to true.
        m_start = base.enabled;
        m_grayToColor = true;
    }

    public void SetEnable(bool enable = true)
    {
        m_grayToColor = enable;
        m_start = true;
        m_startTime = UnityEngine.Time.time;
        m_totalTime = 1f / m_fadeSpeed;
        // The values jump to the start of the chosen direction, so switching mid-fade restarts
        // from that endpoint instead of the current value.
        if (!m_grayToColor)
        {
            m_parameter.x = 2f;
            m_parameter.w = 0f;
        }
        else
        {
            m_parameter.x = 1f;
            m_parameter.w = 1f;
        }
    }

    public void SwitchState()
    {
        // Flips the direction by calling SetEnable with the opposite of m_grayToColor, which also
        // resets the parameter.
        this.SetEnable(!m_grayToColor);
    }

}
