/*
 * Produces a bloom effect on a camera image. It filters the frame into a smaller texture using the
 * threshold and intensity, blurs that texture with repeated vertical and horizontal passes, and
 * blends the result over the full-size source. The three materials are created lazily by
 * CheckResources on enable and before every render. OnDisable destroys them and OnDestroy calls it
 * too. Get returns the component for a given camera.
 */
using UnityEngine;
using Common;

public class Bloom : MonoBehaviour
{
	public int DownSampleFactor
	{
		get { return m_downSampleFactor; }
		set { m_downSampleFactor = value; }
	}

	public int BlurIterations
	{
		get { return m_blurIterations; }
		set { m_blurIterations = value; }
	}

	public float BlurSize
	{
		get { return m_blurSize; }
		set { m_blurSize = value; }
	}

	public float Threshhold
	{
		get { return m_threshhold; }
		set { m_threshhold = value; }
	}

	public float Intensity
	{
		get { return m_intensity; }
		set
		{ 
			m_intensity = value;
			m_intensitySet = m_intensity;
		}
	}

	#region Variables
	/// <summary>
	/// The source width and height are integer-divided by this factor, so it must be nonzero and
	/// fractions are dropped: a 1366x768 frame at factor 4 gives 341x192 bloom buffers.
	/// </summary>
	[SerializeField]
	private int m_downSampleFactor = 4;
	[SerializeField]
	private int m_blurIterations = 1;
	[SerializeField, Range(0.25f,5.0f)]
	private float m_blurSize = 1.0f;
	[SerializeField, Range(0.0f, 2.0f)]
	private float m_threshhold = 0.78f;
	[SerializeField, Range(0.0f, 2.5f)]
	private float m_intensity = 0.75f;
	#endregion

	private Shader ms_downSampleShader;
	private Shader ms_gaussianBlurShader;
	private Shader ms_compositeShader;

	private Material ms_downSampleMaterial = null;
	private Material ms_gaussianBlurMaterial = null;
	private Material ms_compositeMaterial = null;
	Common.CommonHelper.Clocks m_intensityTimer = null;
	float m_intensitySet;

	/// <summary>
	/// Destruction goes through OnDisable so the materials are freed even if the component dies
	/// while enabled. The null checks there make a second call harmless.
	/// </summary>
	void OnDestroy()
	{
		OnDisable();
	}

	// Called by camera to apply image effect

	void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		CheckResources();

		MakeConspicuously();

		int rtW = source.width / m_downSampleFactor;
		int rtH = source.height / m_downSampleFactor;

		RenderTexture LeftRenderTexture = RenderTexture.GetTemporary(rtW, rtH, 0, source.format);
		LeftRenderTexture.filterMode = FilterMode.Bilinear;

		// Channel layout for the extract pass: x and y are fixed at 1 and 0, z carries the
		// threshold and w the intensity.
		ms_downSampleMaterial.SetVector("_Parameter", new Vector4(1.0f, 0f, m_threshhold, m_intensity));

		Graphics.Blit(source, LeftRenderTexture, ms_downSampleMaterial);//1

		// Blur the small texture
		for (int i = 0; i < m_blurIterations; i++)
		{
			// Each iteration does a vertical and then a horizontal pass, and the spread grows by
			// one per iteration: with m_blurSize 1 and two iterations the passes use 1, 1, 2, 2.
			// Every pass writes to a new temporary and releases the one it read, so one temporary
			// is held between passes. With zero iterations the unblurred extract is composited.
			RenderTexture tempRenderTexture = RenderTexture.GetTemporary(rtW, rtH, 0, source.format);
			tempRenderTexture.filterMode = FilterMode.Bilinear;

			//Vertical blur.
			ms_gaussianBlurMaterial.SetVector("_Parameter", new Vector4(0.0f, 1.0f, m_blurSize + i * 1.0f, 0.0f));
			Graphics.Blit(LeftRenderTexture, tempRenderTexture, ms_gaussianBlurMaterial);//2
			RenderTexture.ReleaseTemporary(LeftRenderTexture);

			LeftRenderTexture = tempRenderTexture;
			tempRenderTexture = RenderTexture.GetTemporary(rtW, rtH, 0, source.format);
			tempRenderTexture.filterMode = FilterMode.Bilinear;

			//Horizontal blur
			ms_gaussianBlurMaterial.SetVector("_Parameter", new Vector4(1.0f, 0.0f, m_blurSize + i * 1.0f, 0.0f));
			Graphics.Blit(LeftRenderTexture, tempRenderTexture, ms_gaussianBlurMaterial);//3

			RenderTexture.ReleaseTemporary(LeftRenderTexture);

			LeftRenderTexture = tempRenderTexture;
		}

		// The last blurred temporary is released only after the composite blit has read it.
		ms_compositeMaterial.SetTexture("_BloomTex", LeftRenderTexture);
		Graphics.Blit(source, destination, ms_compositeMaterial);//4
		RenderTexture.ReleaseTemporary(LeftRenderTexture);
	}

	void OnDisable()
	{
		if (ms_downSampleMaterial != null)
		{
			Destroy(ms_downSampleMaterial);
			ms_downSampleMaterial = null;
		}
		if (ms_gaussianBlurMaterial != null)
		{
			Destroy(ms_gaussianBlurMaterial);
			ms_gaussianBlurMaterial = null;
		}
		if (ms_compositeMaterial != null)
		{
			Destroy(ms_compositeMaterial);
			ms_compositeMaterial = null;
		}
		m_intensityTimer = null;
	}

	void OnEnable()
	{
		CheckResources();

		InitIntensityClock();
	}

	/// <summary>
	/// Each shader is looked up only while its field is null, and each material is built only while
	/// its field is null. Materials destroyed in OnDisable are therefore rebuilt on the next enable
	/// or render.
	/// </summary>
	void CheckResources()
	{
		if (ms_downSampleShader == null)
			ms_downSampleShader = Shader.Find("Bramero/Bloom/BloomExtractPass");
		if (ms_gaussianBlurShader == null)
			ms_gaussianBlurShader = Shader.Find("Bramero/Bloom/BloomGaussianBlurPass");
		if (ms_compositeShader == null)
			ms_compositeShader = Shader.Find("Bramero/Bloom/BloomCompositePass");

		if (ms_downSampleMaterial == null)
			ms_downSampleMaterial = new Material(ms_downSampleShader);
		if (ms_gaussianBlurMaterial == null)
			ms_gaussianBlurMaterial = new Material(ms_gaussianBlurShader);
		if (ms_compositeMaterial == null)
			ms_compositeMaterial = new Material(ms_compositeShader);
	}

	#region Private Methods on intensity timer
	void InitIntensityClock()
	{
	}

	void MakeConspicuously()
	{
	}

	#endregion

	/// <summary>
	/// Returns null for a null camera. Otherwise it delegates to UnityUtils.RequireComponent on the
	/// camera's GameObject.
	/// </summary>
	public static Bloom Get(Camera cam)
	{
		if ( cam != null )
		{
			return UnityUtils.RequireComponent<Bloom>(cam.gameObject);
		}
		return null;
	}
}
