/*
 * Extends UISprite with a switchable gray material, click enabling, scale-based hiding and a copy
 * of the sprite's atlas region in its own render texture. SetGray builds a per-instance copy of a
 * shared template material, points it at the atlas texture and stores it in grayMaterial. The
 * material property returns that in preference to the atlas material, and SetNormal clears it.
 * Both then toggle the enclosing panel so the change shows, and OnFinish destroys the per-instance
 * material and render texture.
 */
using UnityEngine;

public class UISpriteEx : UISprite
{
    protected UIPanel panelObj;
    /// <summary>
    /// Shared by all instances and created by the first SetGray; only used as the source for each
    /// instance's copy.
    /// </summary>
    static protected Material grayMaterialNut;
    /// <summary>
    /// When set, the material property returns this instead of the atlas material; SetNormal sets
    /// it back to null.
    /// </summary>
    protected Material grayMaterial;
    /// <summary>
    /// The copy this instance creates and destroys; it is kept across SetNormal and reused by the
    /// next SetGray.
    /// </summary>
    private Material ownGrayMaterial;
    public override Material material
    {
        get
        {
            // With no gray material set, falls back from the base material to the atlas's sprite
            // material.
            Material mat = base.material;
            if (mat == null)
            {
                mat = (atlas != null) ? atlas.spriteMaterial : null;
            }
            if (grayMaterial != null)
            {
                return grayMaterial;
            }

            return mat;
        }
    }

    protected override void OnStart()
    {
        base.OnStart();

        onRender = OnRender;
    }

    protected override void OnFinish()
    {
        base.OnFinish();
        if (ownGrayMaterial != null)
        {
            // HideAndDontSave objects are not cleaned up with the scene, so the instance's own
            // material and render texture are destroyed here.
            Destroy(ownGrayMaterial);
        }
        if (divideSprite != null)
        {
            Destroy(divideSprite);
        }
    }

    /// <summary>
    /// 设置灰化
    /// </summary>
    public void SetGray()
    {
        // The shared gray material is a template; each instance keeps its own copy whose texture
        // follows this sprite's atlas.
        if (!grayMaterialNut)
        {
            grayMaterialNut = new Material(Shader.Find("Unlit/NGUI_TintColor"));

            grayMaterialNut.hideFlags = HideFlags.HideAndDontSave;

            // Each instance copy's texture is overwritten below, so the template's texture is not
            // what gets drawn.
            grayMaterialNut.mainTexture = this.material.mainTexture;
        }

        Material atlasMat = base.material;
        if (atlasMat == null)
        {
            atlasMat = (atlas != null) ? atlas.spriteMaterial : null;
        }
        if (ownGrayMaterial == null)
        {
            ownGrayMaterial = new Material(grayMaterialNut);
            ownGrayMaterial.hideFlags = HideFlags.HideAndDontSave;
        }
        // The atlas texture is copied on every call, so graying again after an atlas change
        // follows the new atlas.
        ownGrayMaterial.mainTexture = (atlasMat != null) ? atlasMat.mainTexture : null;

        grayMaterial = ownGrayMaterial;

        RefreshPanel(gameObject);
    }

    //增加上色功能
    public void TintColor(Color color)
    {
        // Tinting goes through the gray material, so a tinted sprite also takes its own gray
        // material.
        SetGray();

        this.color = color;
    }

    public void SetVisible(bool isVisible)
    {
        // Zero scale hides the sprite while the object stays active and its components keep
        // running.
        if (isVisible)
        {
            this.transform.localScale = new Vector3(1f, 1f, 1f);
        }
        else
        {
            this.transform.localScale = new Vector3(0f, 0f, 0f);
        }
    }

    /// <summary>
    /// 让一个按钮能够点击或者不能点击
    /// </summary>
    /// <param name="isEnabled"></param>
    public void SetEnabled(bool isEnabled)
    {
        // Enabling turns the BoxCollider on, if there is one, and restores the normal material;
        // disabling turns it off and grays the sprite. Objects without a BoxCollider only change
        // appearance.
        if (isEnabled)
        {
            BoxCollider boxCollider = gameObject.GetComponent<BoxCollider>();
            if (boxCollider)
            {
                boxCollider.enabled = true;
            }

            SetNormal();
        }
        else
        {
            BoxCollider boxCollider = gameObject.GetComponent<BoxCollider>();
            if (boxCollider)
            {
                boxCollider.enabled = false;
            }

            SetGray();
        }
    }   

    /// <summary>
    /// 恢复正常
    /// </summary>
    public void SetNormal()
    {
        // Only the override is cleared; ownGrayMaterial stays for the next SetGray.
        grayMaterial = null;
        RefreshPanel(gameObject);
    }

    #region private function
    /// <summary>
    /// 刷新Panel
    /// </summary>
    /// <param name="go"></param>
    private void RefreshPanel(GameObject go)
    {
        // The panel is looked up once and cached, so after reparenting under another panel the
        // first one is still the one refreshed.
        if (null == panelObj)
        {
            panelObj = NGUITools.FindInParents<UIPanel>(go);
        }
        if (null != panelObj)
        {
            // Switching the panel off and on again makes it redraw with the sprite's new material.
            panelObj.enabled = false;
            panelObj.enabled = true;
        }
    }

    /// <summary>
    /// 渲染事件
    /// </summary>
    /// <param name="material"></param>
    private void OnRender(Material material)
    {
    }

    //计算最终要显示的sprite的uv坐标；
    private Vector4 GetDrawingUV()
    {
        // Returns the sprite's rectangle in 0-to-1 texture coordinates as (x0, y0, x1, y1), or
        // zero when there is no texture or sprite. Flipping swaps the pair on that axis, so the
        // width or height computed from it turns negative.
        Texture tex = mainTexture;
        if (tex == null) return Vector4.zero;
        if (mSprite == null)
            mSprite = atlas.GetSprite(spriteName);
        if (mSprite == null) return Vector4.zero;

        Rect outer = new Rect(mSprite.x, mSprite.y, mSprite.width, mSprite.height);
        Rect inner = new Rect(mSprite.x + mSprite.borderLeft, mSprite.y + mSprite.borderTop,
            mSprite.width - mSprite.borderLeft - mSprite.borderRight,
            mSprite.height - mSprite.borderBottom - mSprite.borderTop);
        
        outer = NGUIMath.ConvertToTexCoords(outer, tex.width, tex.height);
        inner = NGUIMath.ConvertToTexCoords(inner, tex.width, tex.height);

        switch (flip)
        {
            case Flip.Horizontally:
                return new Vector4(outer.xMax, outer.yMin, outer.xMin, outer.yMax);
            case Flip.Vertically:
                return new Vector4(outer.xMin, outer.yMax, outer.xMax, outer.yMin);
            case Flip.Both:
                return new Vector4(outer.xMax, outer.yMax, outer.xMin, outer.yMin);
            default:
                return new Vector4(outer.xMin, outer.yMin, outer.xMax, outer.yMax);
        }
    }

    #endregion

    /// <summary>
    /// Shared across instances, created on the first GetDivideTexture and hidden from saving.
    /// </summary>
    static protected Material cutSpriteMaterial;
    RenderTexture divideSprite;   //换个名字，避免一些子类调用父类出现问题（赋值的地方有些是子类的）

    /// <summary>
    /// 显示的是eft的分割图
    /// </summary>
    /// <returns></returns>
    public Texture GetDivideTexture(bool isRefrash = false)
    {
        // With no texture the call returns null and keeps any render texture made earlier.
        if (mainTexture == null)
        {
            return null;
        }

        if (!cutSpriteMaterial)
        {
            cutSpriteMaterial = new Material(Shader.Find("Unlit/CutSprite"));

            cutSpriteMaterial.hideFlags = HideFlags.HideAndDontSave;
        }

        if (divideSprite == null || isRefrash)
        {
            UISpriteData sd = GetAtlasSprite();
            // The render texture is sized to the sprite in pixels. It is kept and reused until
            // isRefrash is passed, and a refresh destroys the previous one and makes a new one.
            if (divideSprite != null)
            {
                Destroy(divideSprite);
            }
            divideSprite = new RenderTexture(sd.width, sd.height, 0);
            divideSprite.filterMode = FilterMode.Point;
            divideSprite.name = sd.name + " divideSprite";
            
            Vector4 uv = GetDrawingUV();

            //这里存在一个unity4.5的转置：行列主序问题
            Matrix4x4 convertMatrix = new Matrix4x4();

            // The rows carry a scale of the sprite's UV width and height and an offset of its UV
            // origin, passed to the shader as _ConvertMatrix. For uv (0.25, 0.5, 0.5, 0.75) the
            // scales are 0.25 and 0.25 and the offset is (0.25, 0.5).
            convertMatrix.SetRow(0, new Vector4((uv.z - uv.x), 0.0f,    0.0f, 0.0f));
            convertMatrix.SetRow(1, new Vector4(0.0f,  (uv.w - uv.y),   0.0f, 0.0f));
            convertMatrix.SetRow(2, new Vector4(0.0f,   0.0f,           1.0f, 0.0f));
            convertMatrix.SetRow(3, new Vector4(uv.x,   uv.y,           0.0f, 1.0f));

            cutSpriteMaterial.SetMatrix("_ConvertMatrix", convertMatrix);

            // Blit draws the whole atlas texture through the cut material into the sprite-sized
            // render texture.
            Graphics.Blit(mainTexture, divideSprite, cutSpriteMaterial);
        }

        return divideSprite;
    }
}
