/*
 * Remaps colour channels through a 256x4 lookup texture, the first three rows holding red, green
 * and blue. In Start it tries to load a texture named after the active map's settings and uses
 * that directly. If none loads, the texture is baked from the three curves on the first rendered
 * frame. OnRenderImage then sends the texture and saturation to the shader.
 */
using UnityEngine;
using Database;

public class ColorGradingByCurve : MonoBehaviour
{
    /// <summary>
    /// Each curve defaults to a straight line from (0,0) to (1,1) with slope 1, which leaves its
    /// channel unchanged.
    /// </summary>
    public AnimationCurve m_redChannelCurve = new AnimationCurve(new Keyframe[2]
    {
        new Keyframe(0f, 0f, 1f, 1f),
        new Keyframe(1f, 1f, 1f, 1f)
    });
    public AnimationCurve m_greenChannelCurve = new AnimationCurve(new Keyframe[2]
    {
        new Keyframe(0f, 0f, 1f, 1f),
        new Keyframe(1f, 1f, 1f, 1f)
    });
    public AnimationCurve m_blueChannelCurve = new AnimationCurve(new Keyframe[2]
    {
        new Keyframe(0f, 0f, 1f, 1f),
        new Keyframe(1f, 1f, 1f, 1f)
    });
    public float m_saturation = 1f;
    public bool m_updateTextures = true;

    private Material m_material;
    private Shader m_shader;
    private Texture2D m_rgbTexture;
    private bool m_updateTextureOnStartup = false;

    private Texture2D m_texture2d;

    void OnDestroy()
    {
        TextureLoader.UnloadTexture(ref m_texture2d);
    }
    void Start()
    {
        // When the map texture loads, it replaces the lookup texture and the curves are never
        // baked unless UpdateParameters is called. Otherwise the bake is deferred to the first
        // render.
        Cfgmapsetting mapsetting = Cfgmapsetting.Get(WorldState.activeScene.mapId);
        string name = mapsetting == null ? "" : mapsetting.name;
        m_texture2d = TextureLoader.SyncloadTexture("ColorGrading/" + name);
        if (m_texture2d != null)
        {
            m_rgbTexture = m_texture2d;
            m_rgbTexture.wrapMode = TextureWrapMode.Clamp;
            m_updateTextureOnStartup = false;
            CheckResources();
            return;
        }
        m_updateTextureOnStartup = true;
    }

    void Awake()
    {
        
    }

    void CheckResources()
    {
        if (m_shader == null)
            m_shader = Shader.Find("Bramero/ColorGrading/ColorGradingByCurve");

        if (m_material == null)
            m_material = new Material(m_shader);
        if (m_rgbTexture == null)
        {
            // The texture is 256 wide, one column per input level. It is created as linear so the
            // stored values are not colour-converted. Row 3 is never written.
            m_rgbTexture = new Texture2D(256, 4, TextureFormat.RGBA32, false, true);
            m_rgbTexture.hideFlags = HideFlags.DontSave;
            m_rgbTexture.wrapMode = TextureWrapMode.Clamp;
        }
    }

    public void UpdateParameters()
    {
        CheckResources();

        if (m_redChannelCurve == null || m_blueChannelCurve == null || m_greenChannelCurve == null)
            return;

    
        // The input level is stepped in 1/255 increments and each output is clamped to 0..1. The
        // column is floor(step*255), so step 0.5 writes column 127 and each level's grey goes to
        // one column per row.
        for (float step = 0.0f; step <= 1.0f; step += 1.0f / 255.0f)
        {
            float red = Mathf.Clamp(m_redChannelCurve.Evaluate(step), 0.0f, 1.0f);
            float green = Mathf.Clamp(m_greenChannelCurve.Evaluate(step), 0.0f, 1.0f);
            float blue = Mathf.Clamp(m_blueChannelCurve.Evaluate(step), 0.0f, 1.0f);
            m_rgbTexture.SetPixel((int)Mathf.Floor(step * 255.0f), 0, new Color(red, red, red));
            m_rgbTexture.SetPixel((int)Mathf.Floor(step * 255.0f), 1, new Color(green, green, green));
            m_rgbTexture.SetPixel((int)Mathf.Floor(step * 255.0f), 2, new Color(blue, blue, blue));
        }
        
        m_rgbTexture.Apply();
    }

    void UpdateTexture()
    {
        UpdateParameters();
    }

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        // The material exists only once CheckResources has run, either from Start's loaded-texture
        // path or from this UpdateParameters call, so this block must precede the material use
        // below.
        if (m_updateTextureOnStartup) 
        {
            UpdateParameters();
            m_updateTextureOnStartup = false;
        }

        m_material.SetTexture("_RGBTex", m_rgbTexture);
        m_material.SetFloat("_Saturation", m_saturation);

        Graphics.Blit(source, destination, m_material);
	}

	public Texture2D GetRGBTexture()
	{
		return m_rgbTexture;
	}
}
