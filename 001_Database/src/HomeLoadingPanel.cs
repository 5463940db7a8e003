/*
 * Shows a loading screen with a randomly chosen background texture and a progress bar that fills
 * with time and closes the panel once full. Open reuses an existing instance by reactivating it.
 * OnUIResLoaded picks and loads the background and finds the bar that OnUpdate advances.
 */
using Common;
using UnityEngine;

public class HomeLoadingPanel : UIScene
{
    public static HomeLoadingPanel Open()
    {
        HomeLoadingPanel p = UIManager.Instance.FindUISceneByType<HomeLoadingPanel>(false);
        if (p == null)
        {
            p = UIManager.Instance.OpenScene<HomeLoadingPanel>("UI/Panel/Home/HomeLoadingPanel", true, true);
        }
        else
        {
            p.gameObject.SetActive(true);
        }

        return p;
    }

    private UIProgressBar process;

    private string m_bgAtlasCommonPath = "Textures/loading/Image_loading_";

    protected override void OnUIResLoaded()
    {
        int max = Database.Cfgglobalsetup.GetInt("loading_image_x");
        // The int overload of Random.Range excludes max, so for max 5 the index is 0..4 and the
        // path suffix is 1..5.
        int seed = Random.Range(0, max);
        int bgIndex = Mathf.Clamp(seed, 0, max - 1);
        string bgPath = m_bgAtlasCommonPath + (bgIndex + 1);


        LoadBGByPath(bgPath);
        process = rootTransform.Find("Bar").GetComponent<UIProgressBar>();
    }

    private void LoadBGByPath(string pathStr)
    {
        bool isLoaded = false;
        TextureLoader.AsyncLoadTexture(pathStr, (ret) =>
        {
            if (hasClosed)
            {
                return;
            }

            isLoaded = true;
            Texture2D bgTex = ret as Texture2D;
            SetTexture(bgTex, true);
        }, 255);

        // The flag is true here only if the loader ran the callback before returning. Otherwise
        // the default texture is shown now and replaced when the async load finishes.
        if (isLoaded == false)
        {
            Texture2D bgTex = TextureLoader.SyncloadTexture("Default/Texture/defaultLoading");
            SetTexture(bgTex, true);
        }
    }

    /// <summary>
    /// 当fixWidth为true的时候（默认）会根据texture计算出适合宽度的高度，
    /// 当fixWidth为false的时候，会根据texture计算出适合高度的宽度
    /// </summary>
    private void SetTexture(Texture2D tex, bool fixWidth = true)
    {
        if (tex == null)
        {
            return;
        }

        UITexture bgSprite = UnityUtils.RequireComponent<UITexture>(rootTransform.FindChild("BG").gameObject);
        bgSprite.mainTexture = tex;

        UIRoot uiRoot = UIManager.Instance.root.GetComponent<UIRoot>();
        float pixelSizeAdjustment = 1f;
        if (uiRoot != null)
        {
            // Only one dimension is set. For example, screen width 1280 with adjustment 1.0 gives
            // 1280 * 1.02 = 1305 after truncation. The other dimension keeps its current value.
            pixelSizeAdjustment = uiRoot.pixelSizeAdjustment + 0.02f;
        }

        if (fixWidth == true)
        {
            bgSprite.width = (int)(ScreenTool.width * pixelSizeAdjustment);

        }
        else
        {

            bgSprite.height = (int)(ScreenTool.height * pixelSizeAdjustment); ;

        }
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        if (process.value >= 1)
        {
            UIManager.Instance.CloseScene(this, true);
            return;
        }

        // Adding half the frame time fills the bar in about two seconds. The close check then
        // fires on the next update.
        deltTime += Time.deltaTime / 2;
        process.value = deltTime;
    }

    private float deltTime = 0;
}
