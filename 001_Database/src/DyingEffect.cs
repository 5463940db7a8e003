/*
 * Draws a tinted, masked overlay whose strength follows a curve from the global game config over a
 * countdown. OnEnable starts the timer and Update advances it, switching the component off when
 * time runs out. Each render loads the shader, material and mask on demand and then sets the
 * overlay alpha.
 */
using UnityEngine;
using Common;

public class DyingEffect : MonoBehaviour
{
    void OnDestroy()
    {
        TextureLoader.UnloadTexture(ref m_texture2d);
    }

	private Material m_material;

	//effectTime
	private float m_value;
	private float m_effectTime = -1.0f;
    static private string m_texturePath = "Default/Texture/dying";
    private Texture2D m_texture2d;
    private Color color;

	static AnimationCurve EffectCurve { get { return Common.UniSingleton<UGameConfig>.Instance.m_dyingEffectCurve; } }
	static float EffectTime { get { return Common.UniSingleton<UGameConfig>.Instance.m_dyingEffectTime; } }
	static float EffectPower { get { return Common.UniSingleton<UGameConfig>.Instance.m_dyingEffectPower; } }

	private float EffectCurveTime
	{ 
		get 
		{ 
			AnimationCurve curve = EffectCurve;
			// Length of the curve in its own time units: the last key's time, or 1 when the curve
			// has no keys.
			return curve.length > 0 ? curve.keys[curve.length - 1].time : 1.0f; 
		} 
	}

	private void CheckResources()
	{


        // Nothing more is loaded once the mask texture exists. While it is missing, the shader
        // lookup and material creation run again on each render.
        if (m_texture2d != null)
            return;

		Shader shader = Shader.Find("Bramero/PostProcess/Dying");

		if ( shader != null )
		{
			m_material = new Material(shader);
			m_material.SetColor("_TintColor", color);

            m_texture2d = TextureLoader.SyncloadTexture(m_texturePath);
            if (m_texture2d == null)
                return;
            m_material.SetTexture("_MaskTex", m_texture2d);
		}else 
		{
			// Without the shader, the component switches itself off.
			enabled = false;
		}
	}

	void OnEnable () 
	{
		// Each enable restarts the countdown at the configured duration, with the starting value
		// taken from the curve at time 0.
		m_effectTime = EffectTime;
		m_value = EffectCurve.Evaluate(0.0f);
	}

	public void ResetEffectTime( float _effectTime )
	{
		// Only sets the remaining time. It does not re-enable the component, so a disabled effect
		// stays off.
		m_effectTime = _effectTime;
	}

    public void ResetColorAndUseAlphaCurve(Color _color, bool _useAlphaCurve = true)
    {
        color = _color;
        useAlphaCurve = _useAlphaCurve;

        if (m_material != null)
        {
            // If the material does not exist yet, the colour is still kept and applied when
            // CheckResources creates the material.
            m_material.SetColor("_TintColor", color);
        }
    }

	void Update()
	{
		if (m_effectTime > 0.0f) 
		{
			m_effectTime -= Time.deltaTime;
			// Elapsed time is normalised and scaled to the curve's length. With a duration of 2,
			// after 0.5 s the remaining time is 1.5 and the fraction is 0.25; with a last key at 1
			// the curve is read at 0.25 and multiplied by the power.
			float clipedTime = Mathf.Clamp(EffectTime - m_effectTime, 0.0f, EffectTime);
			float curveTime = clipedTime / EffectTime;
			m_value = EffectCurve.Evaluate(curveTime * EffectCurveTime) * EffectPower;

        }
		#region [ disable effect ]
		
		if ( m_effectTime <= 0.0f )
		{
			enabled = false;
		}

		#endregion
	}

    private bool useAlphaCurve = true;
	void OnRenderImage (RenderTexture source, RenderTexture destination) 
	{
		CheckResources();

		if ( m_material != null )
		{
            if (m_texture2d == null)
            {
                m_material.SetFloat("_Alpha", 0);
            }
            else
            {
                // Alpha is 0 while the mask is missing. Otherwise it is the curve value, or a
                // constant 1 when the alpha curve is turned off.
                m_material.SetFloat("_Alpha", useAlphaCurve ? m_value : 1);
            }
        }
		
		Graphics.Blit(source, destination, m_material);	
	}
}
