/*
 * Extends the NGUI texture widget with a gray (tint) mode and a Gaussian blur mode. Gray swaps in
 * a shared tint material, which the material property returns ahead of the base material. Blur
 * copies the current texture into a temporary render texture, runs downsampled passes through a
 * shared blur material and shows the result; the original texture is kept so CloseBlur can restore
 * it. The IsGray and IsBlur setters act only while playing, and OnStart applies the serialized
 * flags. The static CombineTexture blends two textures into a new render texture through a combine
 * shader.
 */
using UnityEngine;

/// <summary>
/// 可以实现模糊及灰度效果的图片控件
/// </summary>
public class UITextureEx : UITexture
{
    #region vars
    /// <summary>
    /// Shared by all instances; it is created on the first CombineTexture call, with its
    /// mainTexture set to that call's self texture.
    /// </summary>
    private static Material combineTextureMaterial = null;//材质

    [SerializeField]
    protected bool isGray = false;//灰度

    protected UIPanel panelObj;

    /// <summary>
    /// One tint material shared by every instance; grayMaterial points at it while gray is on and
    /// is null otherwise.
    /// </summary>
    protected static Material grayMaterialNut = null;
    protected Material grayMaterial = null;
    [SerializeField]
    protected bool isBlur = false;//模糊

    /// <summary>
    /// Shared blur material, created by the first OnAwake or SetBlur, whichever runs first.
    /// </summary>
    protected static Material blurMaterialNut = null;
    protected Material blurMaterial = null;

    /// <summary>
    /// Full-size temporary render texture that receives the blur result and is shown as
    /// mainTexture; CloseBlur releases it.
    /// </summary>
    protected RenderTexture blurRT;
    /// <summary>
    /// Copy of the unblurred texture. Every Blur reads from it, so repeated blurs do not compound.
    /// </summary>
    protected RenderTexture blurSource;
    /// <summary>
    /// Texture shown before blur; CloseBlur puts it back only when a blur render texture existed.
    /// </summary>
    protected Texture orignalTexture;//原始图标
    //模糊程度
    [SerializeField]
    [HideInInspector]
    public int DownSampleNum = 2;
    //模糊范围
    [SerializeField]
    [HideInInspector]
    public float BlurSpreadSize = 3.0f;
    //迭代次数
    [SerializeField]
    [HideInInspector]
    public int BlurIterations = 3;

    #endregion vars

    #region properties
    public bool IsGray
    {
        set
        {
            // Outside play mode only the flag changes; OnStart applies it when the widget starts.
            if (Application.isPlaying)
            {
                if (isGray != value)
                {
                    if (value)
                    {
                        SetGray();
                    }
                    else
                    {
                        CloseGray();
                        // SetGray refreshes the panel itself, so only the off path needs the
                        // explicit refresh.
                        RefreshPanel(gameObject);
                    }
                }
            }
            isGray = value;
        }
        get
        {
            return isGray;
        }
    }

    public bool IsBlur
    {
        set
        {
            if (Application.isPlaying)
            {
                if (isBlur != value)
                {
                    if (value)
                    {
                        SetBlur();
                    }
                    else
                    {
                        CloseBlur();
                        // CloseBlur does not refresh the panel, so the setter does it here.
                        RefreshPanel(gameObject);
                    }
                }
            }
            isBlur = value;
        }
        get
        {
            return isBlur;
        }
    }

    #endregion
    #region function
    protected override void OnAwake()
    {
        base.OnAwake();
        //务必使用HideFlags.HideAndDontSave避免编辑器下使用模糊赋值导致材质丢失
        if (blurMaterialNut == null) blurMaterialNut = new Material(Shader.Find("Unlit/NGUI_GaussianBlur")) { hideFlags = HideFlags.HideAndDontSave, mainTexture = this.mainTexture };
    }

    protected override void OnStart()
    {
        base.OnStart();
        // Render callback is set to a handler with an empty body.
        mOnRender = OnRender;
        // Captured before any blur replaces mainTexture.
        orignalTexture = mainTexture;
        if (isGray) SetGray();
        if (isBlur) SetBlur();
    }
    public override Material material
    {
        get
        {
            // While gray is on, the tint material takes priority over whatever the base class
            // would return.
            if (grayMaterial != null) return grayMaterial;
            return base.material;
        }
    }
    /// <summary>
    /// 将图片设置为灰的
    /// </summary>
    public void SetGray()
    {
        // The shared material is created once, with its mainTexture set to the texture of the
        // first instance that turns gray.
        if (grayMaterialNut == null) grayMaterialNut = new Material(Shader.Find("Unlit/NGUI_TintColor")) { hideFlags = HideFlags.HideAndDontSave, mainTexture = this.mainTexture };
        this.grayMaterial = grayMaterialNut;

        this.material = grayMaterial;

        // The flag is set here as well, so direct calls keep IsGray consistent with the material.
        isGray = true;

        RefreshPanel(this.gameObject);
    }

    public void TintColor(Color color)
    {
        // Gray mode is applied first so that the tint material is active when the widget color
        // changes.
        SetGray();
        this.color = color;
    }

    /// <summary>
    /// 设置模糊材质
    /// </summary>
    public void SetBlur()
    {
        // Records the texture being replaced so that CloseBlur can restore it.
        orignalTexture = mainTexture;
        if (blurMaterialNut == null)
            blurMaterialNut = new Material(Shader.Find("Unlit/NGUI_GaussianBlur")) { hideFlags = HideFlags.HideAndDontSave, mainTexture = this.mainTexture };
        blurMaterial = blurMaterialNut;
        if (mainTexture != null)
        {
            int rtW = mainTexture.width >> DownSampleNum;
            int rtH = mainTexture.height >> DownSampleNum;
            // Both temporaries are full size; downsampling happens inside Blur.
            blurRT = RenderTexture.GetTemporary(mainTexture.width, mainTexture.height, 0);
            blurRT.filterMode = FilterMode.Bilinear;
            blurSource = RenderTexture.GetTemporary(mainTexture.width, mainTexture.height, 0);
            blurSource.filterMode = FilterMode.Bilinear;
            // The unblurred pixels are copied into blurSource so that Blur and Refrash always
            // start from them.
            Graphics.Blit(mainTexture, blurSource);
            // The widget is pointed at blurRT before Blur fills it.
            mainTexture = blurRT;
            Blur();
        }

        // With no mainTexture the flag is still set, but nothing is rendered; Blur returns early
        // until blurSource exists.
        isBlur = true;
    }

    /// <summary>
    /// 设置可见性（控件只是隐藏，SetEnable是整个控件不可用）
    /// </summary>
    /// <param name="isVisible"></param>
    public void SetVisible(bool isVisible)
    {
        // Hides by scaling to zero rather than disabling, so the object and its components stay
        // active. Showing always restores scale 1, whatever the scale was before.
        if (isVisible)
        {
            transform.localScale = new Vector3(1, 1, 1);
        }
        else
        {
            transform.localScale = new Vector3(0, 0, 0);
        }
    }

    public void SetEnabled(bool isEnabled)
    {
        // Enabling re-enables the collider and calls SetNormal, which also removes any blur.
        // Disabling turns the collider off and applies gray.
        if (isEnabled)
        {
            BoxCollider collider = gameObject.GetComponent<BoxCollider>();
            if (collider)
            {
                collider.enabled = true;
            }
            SetNormal();
        }
        else
        {
            BoxCollider collider = gameObject.GetComponent<BoxCollider>();
            if (collider)
            {
                collider.enabled = false;
            }
            SetGray();
        }
    }

    /// <summary>
    /// 设置正常状态
    /// </summary>
    public void SetNormal()
    {
        CloseGray();
        // CloseGray leaves the flag alone, so it is cleared here.
        isGray = false;
        CloseBlur();
        RefreshPanel(this.gameObject);
    }

    private void CloseGray()
    {
        grayMaterial = null;
        // Clearing the material lets the material getter fall back to the base material.
        this.material = null;
    }

    private void CloseBlur()
    {
        blurMaterial = null;
        // Remembers whether blur was active so that the texture is restored only in that case.
        bool wasBlurred = blurRT != null;

        if (blurRT != null)
        {
            RenderTexture.ReleaseTemporary(blurRT);
            blurRT = null;
        }

        if (blurSource != null)
        {
            RenderTexture.ReleaseTemporary(blurSource);
            blurSource = null;
        }
        if (wasBlurred) this.mainTexture = orignalTexture;
    }

    private void OnRender(Material mat)
    {

    }

    private void Blur()
    {
        if (blurMaterial == null || blurSource == null) return;
        // Scale factor 1/(2^DownSampleNum): with DownSampleNum 2 it is 0.25, so the default spread
        // of 3 gives 0.75.
        float widthMod = 1.0f / (1.0f * (1 << DownSampleNum));
        blurMaterial.SetFloat("_DownSampleValue", BlurSpreadSize * widthMod);
        // Downsampled size: a 256-wide source with DownSampleNum 2 gives 64.
        int rtW = blurSource.width >> DownSampleNum;
        int rtH = blurSource.height >> DownSampleNum;

        RenderTexture bufRT = RenderTexture.GetTemporary(rtW, rtH, 0);
        bufRT.filterMode = FilterMode.Bilinear;
        // Shader pass 0 downsamples the source into the small buffer.
        Graphics.Blit(blurSource, bufRT, blurMaterial, 0);

        // Each iteration runs a vertical pass (1) and then a horizontal pass (2), ping-ponging
        // through fresh temporaries and releasing the previous one. The offset grows by 1 per
        // iteration, so the defaults give 0.75, 1.75 and 2.75.
        for (int i = 0; i < BlurIterations; i++)
        {
            float iterationOffs = (i * 1.0f);
            blurMaterial.SetFloat("_DownSampleValue", BlurSpreadSize * widthMod + iterationOffs);
            //vertical pass
            RenderTexture tempBufRT = RenderTexture.GetTemporary(rtW, rtH, 0);
            Graphics.Blit(bufRT, tempBufRT, blurMaterial, 1);
            RenderTexture.ReleaseTemporary(bufRT);
            bufRT = tempBufRT;

            //horizental pass
            tempBufRT = RenderTexture.GetTemporary(rtW, rtH, 0);
            Graphics.Blit(bufRT, tempBufRT, blurMaterial, 2);
            RenderTexture.ReleaseTemporary(bufRT);
            bufRT = tempBufRT;
        }
        // The small result is scaled back up into the full-size blurRT with bilinear filtering.
        Graphics.Blit(bufRT, blurRT);
        RenderTexture.ReleaseTemporary(bufRT);

        this.mainTexture = blurRT;
    }

    /// <summary>
    /// 高斯模糊刷新
    /// </summary>
    public void Refrash()
    {
        // Re-runs the passes from the stored copy, so new DownSampleNum, BlurSpreadSize or
        // BlurIterations values take effect; later changes to the original texture do not.
        if (isBlur) Blur();
    }

    private void RefreshPanel(GameObject go)
    {
        // The parent panel is found once and cached for later calls.
        if (panelObj == null) panelObj = NGUITools.FindInParents<UIPanel>(go);
        if (panelObj != null)
        {
            // Disabling and then re-enabling the panel runs its disable and enable handlers, which
            // pushes the material or texture change through to it.
            panelObj.enabled = false;
            panelObj.enabled = true;
        }
    }
    #endregion

    #region static function
    //混合两张图片
    public static Texture CombineTexture(Texture self, Texture other, eTextureCombineType combineType,
                                            eTextureAdaptiveType adaptiveType = eTextureAdaptiveType.FitTarget, Vector2 normalizeLocation = default(Vector2))
    {
        // Returns null if either texture is missing.
        if (self == null || other == null) return null;
        if (combineTextureMaterial == null) combineTextureMaterial = new Material(Shader.Find("Unlit/CombineTexture")) { hideFlags = HideFlags.HideAndDontSave, mainTexture = self };

        Vector4 uvArea = Vector4.zero;

        // FitTarget stretches the other texture across the whole of self, covering UV 0 to 1.
        if (adaptiveType == eTextureAdaptiveType.FitTarget)
        {
            uvArea.z = 1;
            uvArea.w = 1;
        }
        else if (adaptiveType == eTextureAdaptiveType.NativeSize)
        {
            // NativeSize keeps the other texture's pixel size relative to self: 128 over 512 gives
            // 0.25, so a location of (0.5, 0.5) yields the area (0.5, 0.5, 0.75, 0.75).
            float widthScale = (float)other.width / (float)self.width;
            float heightScale = (float)other.height / (float)self.height;

            uvArea.x = normalizeLocation.x;
            uvArea.y = normalizeLocation.y;

            uvArea.z = uvArea.x + widthScale;
            uvArea.w = uvArea.y + heightScale;
        }

        switch (combineType)
        {
            case eTextureCombineType.Cover:
                {
                    return CombineTexture_Cover(self, other, uvArea);
                }
            case eTextureCombineType.Cutdown:
                {
                    return CombineTexture_Cutdown(self, other, uvArea);
                }
        }
        // Combine types other than Cover and Cutdown produce null.
        return null;
    }

    private static Texture CombineTexture_Cover(Texture self, Texture coverTexture, Vector4 uvArea = default(Vector4))
    {
        if (self == null || coverTexture == null) return null;

        // A new render texture is created on each call and is not kept by this class; releasing it
        // is left to the caller.
        RenderTexture result = new RenderTexture(self.width, self.height, 0);
        result.name = "CombineTexture";

        combineTextureMaterial.SetVector("_UVArea", uvArea);
        combineTextureMaterial.SetTexture("_ParamTexture", coverTexture);
        // Pass 0 of the combine shader is the cover blend; the cutdown function below uses pass 1.
        Graphics.Blit(self, result, combineTextureMaterial, 0);

        return result;
    }

    private static Texture CombineTexture_Cutdown(Texture self, Texture cutdownTexture, Vector4 uvArea = default(Vector4))
    {
        if (self == null || cutdownTexture == null) return null;

        RenderTexture result = new RenderTexture(self.width, self.height, 0);
        result.name = "CombineTexture";

        combineTextureMaterial.SetVector("_UVArea", uvArea);
        combineTextureMaterial.SetTexture("_ParamTexture", cutdownTexture);
        Graphics.Blit(self, result, combineTextureMaterial, 1);

        return result;
    }
    #endregion
}
