/*
 * Camera post effect that fades the rendered image through a shader parameter moving between 1 and
 * 0 over a set lifetime. Get finds or adds the component on a camera and sets the blink type,
 * which decides, through the switchedFunc callback, what happens each time a fade reaches an end.
 * StartBlink builds the material if needed, resets the timers and starts the effect. Until it
 * starts, or while the waiting delay runs, frames are copied through unchanged.
 */
using UnityEngine;

public class Blink : MonoBehaviour
{
    public delegate void VoidDeleGate();
    /// <summary>
    /// Invoked whenever the parameter reaches 0 or 1; the blinkType setter rebuilds it.
    /// </summary>
    public VoidDeleGate switchedFunc;

    public enum BlinkType
    {
        Once,
        Keep,
        PingPong,
        PingPong_Once,
    }
    
    public enum BlinkTransType
    {
        Default,
        Hide_To_Show,
        Show_To_hide,
    }

    private Material m_material;
    private float m_parameter = 1.0f;
    private BlinkType m_blinkType = BlinkType.Once;
    private bool m_start = false;
    private bool m_plus = false;
    private float m_blinkwattingTime = 0;
    private float m_blinkLifeTime = 1;
    private float m_blinkElapsedTime = 0;
    public BlinkType blinkType
    {
        set
        {
            // Cleared first because every case adds with +=, so handlers from an earlier type
            // would otherwise stack.
            if (switchedFunc != null) switchedFunc = null;
            m_blinkType = value;
            switch (m_blinkType)
            {
                case BlinkType.Once:
                    switchedFunc += delegate { m_start = false; this.enabled = false; };
                    break;
                case BlinkType.Keep:
                    // Toggling here undoes the direction flip OnRenderImage has just made, so the
                    // parameter stays at the end it reached.
                    switchedFunc += delegate { m_plus = !m_plus; };
                    break;
                case BlinkType.PingPong:
                    // Resetting elapsed time lets the reversed fade run a full lifetime.
                    switchedFunc += delegate { m_blinkElapsedTime = 0; };
                    break;
                case BlinkType.PingPong_Once:
                    switchedFunc += delegate
                    {
                        m_blinkElapsedTime = 0;
                        // After the first end is reached the type becomes Once, so the reversed
                        // fade runs and the next end stops and disables the component.
                        this.blinkType = BlinkType.Once;
                    };
                    break;
                default:
                    break;
            }
        }
    }

    void OnDisable()
    {
        ReleaseMat();
    }

    bool CheckResource()
    {
        if (m_material == null)
        {
            Shader shader = Shader.Find("Bramero/UI/Blink");
            if (shader == null)
            {
                this.enabled = false;
                return false;
            }
            m_material = new Material(shader);
        }

        return true;
    }

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        if (!m_start || m_material == null)
        {
            Graphics.Blit(source, destination);
            return;
        }
        float deltaTime = Time.deltaTime;
        // The delay counts down while frames pass through untouched; fading starts only after it
        // ends.
        if (m_blinkwattingTime > 0)
        {
            m_blinkwattingTime -= deltaTime;
            Graphics.Blit(source, destination);
            return;
        }
        m_blinkElapsedTime += deltaTime;

        if (m_plus)
        {
            if (m_parameter < 1)
            {
                // Lerp clamps its fraction, so once elapsed time passes the lifetime the parameter
                // sits at 1, and the next frame takes the switch branch.
                m_parameter = Mathf.Lerp(0.0f, 1.0f, m_blinkElapsedTime / m_blinkLifeTime);
            }
            else
            {
                m_plus = false;
                if (switchedFunc != null) switchedFunc();
            }
        }
        else
        {
            if (m_parameter > 0)
            {
                m_parameter = Mathf.Lerp(1.0f, 0.0f, m_blinkElapsedTime / m_blinkLifeTime);
            }
            else
            {
                m_plus = true;
                if (switchedFunc != null) switchedFunc();
            }
        }
        if (m_material != null)
        {
            m_material.SetFloat("_Parameter", m_parameter);
            Graphics.Blit(source, destination, m_material);
        }
    }

    private void ResetData()
    {
        m_parameter = 1;
        m_start = false;
        m_plus = false;
        m_blinkLifeTime = 1;
        m_blinkElapsedTime = 0;
        m_blinkwattingTime = 0;
    }

    private void ReleaseMat()
    {
        if (m_material != null) GameObject.Destroy(m_material);
    }

    /// <summary>
    /// Returns null for a null camera; otherwise it reuses an existing Blink on the camera and
    /// reapplies the type each call.
    /// </summary>
    public static Blink Get(Camera camera , BlinkType type = BlinkType.PingPong)
    {
        if (camera != null)
        {
            Blink _blink = camera.GetComponent<Blink>();
            if (_blink == null)
            {
                _blink = camera.gameObject.AddComponent<Blink>();
            }
            if (_blink != null)
            {
                _blink.blinkType = type;
                return _blink;
            }
        }
        return null;
    }

    public void StartBlink(float lifeTime = 0.5f, float wattingTime = 0 , BlinkTransType transType = BlinkTransType.Default)
    {
        if (CheckResource())
        {
            // Default keeps ResetData's state: the parameter starts at 1 and fades down to 0. When
            // the shader is missing, CheckResource has already disabled the component and nothing
            // starts.
            ResetData();
            m_blinkLifeTime = lifeTime;
            m_blinkwattingTime = wattingTime;
            if (transType == BlinkTransType.Hide_To_Show)
            {
                m_parameter = 0;
                m_plus = true;
            }
            else if (transType == BlinkTransType.Show_To_hide)
            {
                m_parameter = 1;
                m_plus = false;
            }
            this.enabled = true;

            m_start = true;
        }
    }

    
}
