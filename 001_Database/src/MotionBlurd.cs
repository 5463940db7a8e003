/*
 * Blurs motion by blending each new frame into a persistent full-size accumulation texture and
 * showing that texture. OnEnable creates the material and checks for a camera. Until that succeeds
 * the image passes through unchanged. OnDisable destroys the texture and material and clears the
 * ready flag, so the next enable rebuilds them.
 */
using UnityEngine;

/// MotionBlur filters accumulates an accumulation texture from the
/// *screen image*.
public class MotionBlurd : MonoBehaviour
{		
	public float blurAmount = 0.8f;
	public bool extraBlur = false;

    private bool m_inited = false;
    private RenderTexture accumTexture;
    private Material m_motionBlurMaterial;
    private Camera m_myCam;

	
	void OnEnable () 
	{
        CheckShaderAndCreateMaterial();
	}
	
    void OnDisable() 
    {
        // Destroyed objects compare equal to null in Unity, so after this the size check below and
        // the material check on enable both recreate them.
        if (accumTexture != null)
        {
            Destroy(accumTexture);
        }
        if ( m_motionBlurMaterial != null )
        {
            Destroy(m_motionBlurMaterial);
        }
        
        m_inited = false;
	}
	
	
	// Called by camera to apply image effect
    void OnRenderImage (RenderTexture source, RenderTexture destination)
    {
        if (!m_inited)
        {
            Graphics.Blit(source, destination);
            return;
        }

        // The texture is rebuilt whenever it is missing or the frame size changes, and it is
        // seeded with the current frame so the first blend does not mix in stale content.
        if (accumTexture == null || accumTexture.width != source.width || accumTexture.height != source.height) 
        {
            DestroyImmediate(accumTexture);

            accumTexture = new RenderTexture(source.width, source.height, 0);
			accumTexture.hideFlags = HideFlags.HideAndDontSave;
			Graphics.Blit( source, accumTexture );
        }

		if (extraBlur) 
		{
			// Extra blur shrinks the accumulated image to a quarter size and copies it back, so
			// bilinear filtering softens it. A 1920x1080 frame goes through a 480x270 buffer.
			RenderTexture blurbuffer = RenderTexture.GetTemporary (source.width / 4, source.height / 4, 0);
            accumTexture.MarkRestoreExpected();
			Graphics.Blit (accumTexture, blurbuffer);
			Graphics.Blit (blurbuffer, accumTexture);
			RenderTexture.ReleaseTemporary (blurbuffer);
		}

		// The clamp is written back into the public field. At 0.8 the shader receives _AccumOrig
		// 0.2.
		blurAmount = Mathf.Clamp( blurAmount, 0.0f, 0.92f );

        m_motionBlurMaterial.SetTexture("_MainTex", accumTexture);
        m_motionBlurMaterial.SetFloat("_AccumOrig", 1.0f - blurAmount);
        
        // We are accumulating motion over frames without clear/discard
        // by design, so silence any performance warnings from Unity
        accumTexture.MarkRestoreExpected();

		// The new frame is drawn into the accumulation texture with the blend material, and the
		// result is then copied to the output.
		Graphics.Blit (source, accumTexture, m_motionBlurMaterial);
		Graphics.Blit (accumTexture, destination);
    }

    private bool CheckShaderAndCreateMaterial()
    {
        if (m_motionBlurMaterial == null)
        {
            Shader shader = Shader.Find("Bramero/UI/MotionBlur");
            m_motionBlurMaterial = new Material(shader);
            m_motionBlurMaterial.hideFlags = HideFlags.DontSave;
        }

        m_myCam = ((Component)base.transform).GetComponent<Camera>();

        m_inited = m_motionBlurMaterial != null && m_myCam != null;
        return m_inited;
    }
}
