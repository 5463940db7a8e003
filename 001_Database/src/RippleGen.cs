/*
 * Camera image effect that runs a water-ripple simulation in three 64x64 render textures and uses
 * it to distort the camera image or a set source texture. StartWave, which also runs on enable,
 * sets up a timed fade-in, hold and fade-out. Each Update scales wave power and size by that
 * envelope and, after a random delay, stamps the drop texture at the buffer centre, up to
 * m_maxDrop times. Each FixedUpdate reads two buffers and writes the third, advancing the rotation
 * index. OnRenderImage then draws the image through the buffer chosen by that index. Awake builds
 * the shaders, materials and buffers, and OnDestroy releases them.
 */
using UnityEngine;
using Common;

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
public class RippleGen : MonoBehaviour
{
    public enum Type
    {
        In,
        Out
    }


    /// <summary>
    /// Side length of every buffer in texels. TargetTexelSize is 1/64 = 0.015625 and is given to
    /// the shaders as the step between neighbouring texels.
    /// </summary>
    private const int TargetTextureSize = 64;
    private const float TargetTexelSize = 1.0f / (float)TargetTextureSize;

    /// <summary>
    /// Sent to the render shader as _WaveSize after scaling by the current envelope.
    /// </summary>
    public Vector2 m_waveSize = new Vector2(64, 64);
    /// <summary>
    /// Multiplies the drop texture's pixel size to give the stamped rectangle in buffer texels: In
    /// uses this one, Out uses the next. Example: a 16-pixel drop times 1.1 gives 17.6 texels.
    /// </summary>
    public Vector2 m_dropInTextureScale = new Vector2(1.1f,1.1f);
	public Vector2 m_dropOutTextureScale = new Vector2(3, 3);
    /// <summary>
    /// x and y are the minimum and maximum seconds between drops for Random.Range. Equal values
    /// give a fixed interval.
    /// </summary>
    public Vector2 DropTimeRange = new Vector2(0.1f, 0.1f);

    /// <summary>
    /// Base _Power for each stamp, multiplied by the envelope scale.
    /// </summary>
    public float m_wavePower = 2.0f;

    /// <summary>
    /// Hold time passed to StartWave when the component is enabled.
    /// </summary>
    public float m_impuseWaveTime = 1.0f;

    /// <summary>
    /// Sent to the compute shader as _Attenuate on every simulation step.
    /// </summary>
    public float m_waveAttenuate = 0.96f;

    /// <summary>
    /// Maximum number of centre drops per StartWave. Zero or below means no limit.
    /// </summary>
    public int m_maxDrop = 5;
    // Fade the effect on drop in and out
    private const float FadeInTime = 0.5f;
    private const float FadeOutTime = 1.0f;

    private Camera m_camera;

    /// <summary>
    /// Rotation counter. Buffer indices are this value mod 3, and each FixedUpdate adds 2.
    /// </summary>
    private int m_waveIndex = 0;

    public Texture2D m_dropTexture = null;

    public Texture2D m_sourceTexture = null;

    public Type m_type = Type.In;

    private RenderTexture[] m_renderTextures = null;
    private Shader m_renderShader = null;
    private Material m_renderMaterial = null;

    private Shader m_computeShader = null;
    private Material m_computeMaterial = null;

    private Shader m_copyShader = null;
    private Material m_copyMaterial = null;

    private Shader m_addWaveShader = null;
    private Material m_addWaveMaterial = null;

    /// <summary>
    /// Envelope scales between 0 and 1, applied to drop power and wave size.
    /// </summary>
    private float m_curWavePowerScale = 1.0f;
    private float m_curWaveSizeScale = 1.0f;

    /// <summary>
    /// Counts down from m_waveTotalTime to 0. It is then set to -1, which disables the component on
    /// the next Update.
    /// </summary>
    private float m_waveTime = 1.0f;
    private float m_waveTotalTime = 2.0f;

    /// <summary>
    /// Seconds left before another drop may be stamped.
    /// </summary>
    private float m_curWaveDelay = 0.0f;

    private int m_curDropNum = 0;

    /// <summary>
    /// Creates only what is missing, so repeated calls create nothing once all are present.
    /// Materials are built from the Shader.Find results.
    /// </summary>
    private void CheckResource()
    {
        if (m_renderShader == null)
        {
            m_renderShader = Shader.Find("Bramero/Ripple/RippleRender");
        }

        if (m_renderMaterial == null)
        {
            m_renderMaterial = new Material(m_renderShader);
        }

        if (m_computeShader == null)
        {
            m_computeShader = Shader.Find("Bramero/Ripple/RippleComputer");
        }

        if (m_computeMaterial == null)
        {
            m_computeMaterial = new Material(m_computeShader);
        }

        if (m_copyShader == null)
        {
            m_copyShader = Shader.Find("Bramero/Ripple/CopyTexture");
        }

        if (m_copyMaterial == null)
        {
            m_copyMaterial = new Material(m_copyShader);
        }

        if (m_addWaveShader == null)
        {
            m_addWaveShader = Shader.Find("Bramero/Ripple/AddWave");
        }

        if (m_addWaveMaterial == null)
        {
            m_addWaveMaterial = new Material(m_addWaveShader);
        }

        if (m_dropTexture == null)
        {
            m_dropTexture = Resources.Load("Default/Texture/drop") as Texture2D;
        }
    }

    /// <summary>
    /// The three buffers are allocated only while the array is null. Point filtering and clamp wrap
    /// keep each texel read exact at the edges.
    /// </summary>
    public void Preload()
    {
        CheckResource();

        if (m_renderTextures == null)
        {
            m_renderTextures = new RenderTexture[3];

            for (int i = 0; i < 3; ++i)
            {
                m_renderTextures[i] = new RenderTexture(TargetTextureSize, TargetTextureSize, 0, RenderTextureFormat.ARGB32);
                m_renderTextures[i].filterMode = FilterMode.Point;
                m_renderTextures[i].wrapMode = TextureWrapMode.Clamp;
                m_renderTextures[i].Create();
            }
        }
    }

    void Awake()
    {
        Preload();
    }

    void OnDestroy()
    {
        if (m_renderMaterial != null)
        {
            DestroyImmediate(m_renderMaterial);
            m_renderMaterial = null;
        }

        if (m_computeMaterial != null)
        {
            DestroyImmediate(m_computeMaterial);
        }

        if (m_copyMaterial != null)
        {
            DestroyImmediate(m_copyMaterial);
            m_copyMaterial = null;
        }

        if (m_addWaveMaterial != null)
        {
            DestroyImmediate(m_addWaveMaterial);
            m_addWaveMaterial = null;
        }

        if (m_renderTextures != null)
        {
            for (int i = 0; i < 3; ++i)
            {
                DestroyImmediate(m_renderTextures[i]);
            }
        }

        if (m_dropTexture != null)
        {
            Resources.UnloadAsset(m_dropTexture);
            m_dropTexture = null;
        }

        m_renderTextures = null;
    }

	void Start ()
	{
        // Adds a CameraViewPortRect on every Start.
        m_camera = UnityUtils.RequireComponent<Camera>(gameObject);
        gameObject.AddComponent<CameraViewPortRect>();
    }

    void OnEnable()
    {
        StartWave(m_impuseWaveTime);
    }

	void OnDisable ()
	{
	}

    /// <summary>
    /// If the component is disabled, setting enabled fires OnEnable, which runs StartWave with
    /// m_impuseWaveTime. This call then overwrites those values with its own time. Example: time 1
    /// gives 0.5 + 1 + 1 = 2.5 seconds in total.
    /// </summary>
    public void StartWave(float time = 0.0f)
    {
        if(!enabled)
        {
            enabled = true;
        }
        
        m_waveTotalTime = FadeInTime + time + FadeOutTime;
        m_waveTime = m_waveTotalTime;
        m_curWavePowerScale = 1.0f;
        m_curWaveSizeScale = 1.0f;
        m_curWaveDelay = 0.0f;
        m_curDropNum = 0;
        // Clears only buffers 0 and 1. The third is fully overwritten by the next FixedUpdate.
        Reset();
    }

    private void Rain()
    {
        if (m_curWaveDelay > 0.0f)
        {
            return;
        }

        m_curWaveDelay = Random.Range(DropTimeRange.x, DropTimeRange.y);

        if (m_dropTexture == null)
        {
            return;
        }

        int currentIndex = m_waveIndex % 3;

        m_addWaveMaterial.SetTexture ("_MainTex", m_dropTexture);
        m_addWaveMaterial.SetFloat ("_Power", m_wavePower * m_curWavePowerScale);
        Graphics.SetRenderTarget(m_renderTextures[currentIndex]);

        if(m_renderTextures[currentIndex] != null)
        {
            m_renderTextures[currentIndex].MarkRestoreExpected();
        }

        float width = 0;
        float height = 0;

        if (m_type == Type.In)
        {
            width = m_dropTexture.width * m_dropInTextureScale.x;
            height = m_dropTexture.height * m_dropInTextureScale.y;
        }
        else
        {
            width = m_dropTexture.width * m_dropOutTextureScale.x;
            height = m_dropTexture.height * m_dropOutTextureScale.y;
        }

        float x = Random.Range(0, TargetTextureSize - width);
        float y = Random.Range(0, TargetTextureSize - height);
        Rect dropRect = new Rect(x, y, width, height);
        Rect globeRect = new Rect(0, 0, TargetTextureSize, TargetTextureSize);

        GraphicsUtils.RenderQuad(m_addWaveMaterial, dropRect, globeRect);
    }
    
    private void CenterWave()
    {
        // The cap is checked before the delay, so once it is reached no further stamps happen
        // until the next StartWave.
        if (m_maxDrop > 0 && m_curDropNum >= m_maxDrop)
        {
            return;
        }

        if (m_curWaveDelay > 0.0f)
        {
            return;
        }
        
        // The delay restarts even when no drop texture exists, so the checks below still happen
        // only once per interval.
        m_curWaveDelay = Random.Range(DropTimeRange.x, DropTimeRange.y);

        if (m_dropTexture == null)
        {
            return;
        }

        // Stamps into buffer m_waveIndex mod 3, which the next FixedUpdate reads as _From.
        int currentIndex = m_waveIndex % 3;
        m_curDropNum++;
        m_addWaveMaterial.SetTexture ("_MainTex", m_dropTexture);
        m_addWaveMaterial.SetFloat ("_Power", m_wavePower * m_curWavePowerScale);
        Graphics.SetRenderTarget(m_renderTextures[currentIndex]);

        if(m_renderTextures[currentIndex] != null)
        {
            m_renderTextures[currentIndex].MarkRestoreExpected();
        }

        float width = 0;
        float height = 0;

        if (m_type == Type.In)
        {
            width = m_dropTexture.width * m_dropInTextureScale.x;
            height = m_dropTexture.height * m_dropInTextureScale.y;

            // In and Out send opposite _A and _B pairs to the add-wave shader, along with their
            // own scale.
            m_addWaveMaterial.SetFloat ("_A", 1.0f);
            m_addWaveMaterial.SetFloat ("_B", 0.0f);
        }
        else
        {
            width = m_dropTexture.width * m_dropOutTextureScale.x;
            height = m_dropTexture.height * m_dropOutTextureScale.y;

            m_addWaveMaterial.SetFloat ("_A", -1.0f);
            m_addWaveMaterial.SetFloat ("_B", 1.0f);
        }
        
        
        // Centres the stamp. Example: 17.6 texels wide gives x = (64 - 17.6) * 0.5 = 23.2.
        float x = (TargetTextureSize - width) * 0.5f;
        float y = (TargetTextureSize - height) * 0.5f;
        Rect dropRect = new Rect(x, y, width, height);
        Rect globeRect = new Rect(0, 0, TargetTextureSize, TargetTextureSize);

        GraphicsUtils.RenderQuad(m_addWaveMaterial, dropRect, globeRect);
    }

	void Update ()
	{
        // With a 2.5-second total: from 2.5 to 2.0 it fades in, so at 2.25 the scale is 1 -
        // 0.25/0.5 = 0.5. From 2.0 down to 1.0 the scale is 1. At or below 1.0 the scale equals
        // m_waveTime, reaching 0 at the end.
        if(m_waveTime >= 0.0f)
        {
            if(m_waveTime <= FadeOutTime)
            {
                float scale = m_waveTime / FadeOutTime;
                m_curWavePowerScale = scale;
                m_curWaveSizeScale = scale;
            }
            else
            {
                float temp = m_waveTotalTime - FadeInTime;

                if(m_waveTime >= temp)
                {
                    float scale = 1.0f - (m_waveTime - temp) / FadeInTime;
                    m_curWavePowerScale = scale;
                    m_curWaveSizeScale = scale;
                }
                else
                {
                    m_curWavePowerScale = 1.0f;
                    m_curWaveSizeScale = 1.0f;
                }
            }

            // When deltaTime is 0, a fixed 0.015 step still runs the drop timer down.
            if(Time.deltaTime > 0)
            {
                m_curWaveDelay -= Time.deltaTime;
            }
            else
            {
                m_curWaveDelay -= 0.015f;
            }

            CenterWave();

            if(m_waveTime > 0.0f)
            {
                m_waveTime -= Time.deltaTime;

                // Clamped to 0 so the final frame uses a scale of exactly 0. The next frame sets
                // -1, and the one after disables the component.
                if(m_waveTime < 0.0f)
                {
                    m_waveTime = 0.0f;
                }
            }
            else
            {
                m_waveTime = -1.0f;
            }
        }
        else
        {
            enabled = false;
        }
	}

    private void Reset()
    {
        m_waveIndex = 0;
        m_curWavePowerScale = 1.0f;
        m_curWaveSizeScale = 1.0f;

        //Clear buffer

        Graphics.SetRenderTarget(m_renderTextures[0]);
        // Clears colour only, not depth, to black.
        GL.Clear(false, true, Color.black);

        Graphics.SetRenderTarget(m_renderTextures[1]);
        GL.Clear(false, true, Color.black);

        // Restores the default target so later drawing is not sent into a simulation buffer.
        Graphics.SetRenderTarget(null);
    }

    /// <summary>
    /// Runs one simulation step per fixed tick, so ripple speed follows the fixed timestep, not the
    /// frame rate. Example: index 0 reads 0 and 1 and writes 2; index 2 reads 2 and 0 and writes 1.
    /// </summary>
    void FixedUpdate()
    {
        int from = m_waveIndex % 3;
        int to = (m_waveIndex + 1) % 3;
        int next = (m_waveIndex + 2) % 3;

        m_waveIndex += 2;

        // OnRenderImage switches the displayed buffer to Bilinear, so Point filtering is set again
        // here for exact texel reads.
        m_renderTextures[from].filterMode = FilterMode.Point;
        m_renderTextures[to].filterMode = FilterMode.Point;

        m_computeMaterial.SetTexture("_From", m_renderTextures[from]);
        m_computeMaterial.SetTexture("_To", m_renderTextures[to]);
        m_computeMaterial.SetFloat("_TexelSize", TargetTexelSize);
        m_computeMaterial.SetFloat("_Attenuate", m_waveAttenuate);

        Graphics.SetRenderTarget(m_renderTextures[next]);

        if(m_renderTextures[next] != null)
        {
            // Suppresses Unity's warning about drawing into a render texture without clearing or
            // discarding it first.
            m_renderTextures[next].MarkRestoreExpected();
        }

        GraphicsUtils.RenderQuad(m_computeMaterial);
    }

	void OnRenderImage (RenderTexture src, RenderTexture dest)
	{
        Texture source = null;

        //需要在编辑器模式下使用源图
        if (src != null)
        {
            source = src;
        }

        //有源图优先使用源图
        if (m_sourceTexture != null)
        {
            // A set source texture takes priority over the camera image. With neither, _MainTex is
            // left as it was and the texel size stays (1,1).
            source = m_sourceTexture;
        }

        Vector2 imageTexelSize = Vector2.one;

        if (source != null)
        {
            m_renderMaterial.SetTexture("_MainTex", source);
            imageTexelSize = new Vector2(1.0f / (float)source.width, 1.0f / (float)source.height);
        }

        // Uses the buffer the next FixedUpdate will overwrite. Example: index 2 gives buffer 1,
        // which matches that step's next.
        int index = (m_waveIndex + 2) % 3;

        //当深度修改时考虑使用 Point，但记得修改 Compute 代码保证计算的精度性
        m_renderTextures[index].filterMode = FilterMode.Bilinear;

        m_renderMaterial.SetTexture("_Wave", m_renderTextures[index]);
        m_renderMaterial.SetFloat("_WaveTexelSize", TargetTexelSize);
        // At full hold the size is m_waveSize. Halfway through the fade-out, the default becomes
        // 32 by 32.
        m_renderMaterial.SetVector("_WaveSize", m_waveSize * m_curWaveSizeScale);
        m_renderMaterial.SetVector("_ImageTexelSize", imageTexelSize);

        // A null dest means drawing to the screen, which is why MarkRestoreExpected is skipped
        // then.
        Graphics.SetRenderTarget(dest);

        if (dest != null)
        {
            dest.MarkRestoreExpected();
        }

        GraphicsUtils.RenderQuad(m_renderMaterial);
    }
}
