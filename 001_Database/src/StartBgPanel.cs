/*
 * Shows the login background and plays two intro videos through a MobileMovieTexture.
 * OnUIResLoaded finds the background and the tip label, and InitCG sets up the movie with a YCbCr
 * shader material. The first clip plays with LoopCount 1, and its finish event switches to the
 * second clip with LoopCount -1. OnUpdate replays the movie after a 0.2 s pause whenever it is not
 * playing and m_playMovie is set. It also disables the camera of the background object that
 * PanelTool finds, and OnPreDestroy turns that camera back on.
 */
using UnityEngine;

/// <summary>
///  开场背景 + 开场视频
/// </summary>
public class StartBgPanel : UIScene
{
    Transform m_bg;

    MMT.MobileMovieTexture m_mobileMovieTexture;

    // 场景摄像机
    private Camera sceneCamera = null;
    /// <summary>
    /// Keeps OnUpdate looking for the background object each frame until it is found; its camera is
    /// then switched off once.
    /// </summary>
    private bool hasDisableCamera = false;

    //开场视频
    private string CG_1 = "Video/loginMovie_1.ogv";
    private string CG_2 = "Video/loginMovie_2.ogv";
    
    /// <summary>
    /// Public switch; clearing it stops OnUpdate from replaying a stopped movie.
    /// </summary>
    public bool m_playMovie = true;
    
    /// <summary>
    /// Seconds the movie has been seen not playing; a replay fires after 0.2.
    /// </summary>
    private float replayDelta = 0f;
    

    public static StartBgPanel Open()
    {
        StartBgPanel panel = null;
        panel = Common.UIManager.Instance.FindUISceneByType<StartBgPanel>();
        if (panel == null)
        {
            panel = Common.UIManager.Instance.OpenScene<StartBgPanel>("Default/UI/LoadingPage/StartBgPanel", false, true);
        }
        else
        {
            // An existing instance is reused by reactivating its root.
            panel.rootGameObject.SetActive(true);
        }

        return panel;
    }

    public static void Close()
    {
        StartBgPanel panel = Common.UIManager.Instance.FindUISceneByType<StartBgPanel>();

        if (panel != null)
            Common.UIManager.Instance.CloseScene(panel, true);
    }

    protected override void OnUIResLoaded()
    {
        this.m_bg = this._rootTransform.FindChild("Anchor/CGBG");

        this.m_showTips = this._rootTransform.FindChild("Anchor/Center/ShowTips").GetComponent<UILabel>();

        InitCG();
    }

    /// <summary>
    /// 播放下一个视频
    /// </summary>
    /// <param name="mobile"></param>
    private void NextMovie(MMT.MobileMovieTexture mobile)
    {
        if(mobile != null)
        {
            mobile.Path = CG_2;
            // Unsubscribes so this runs once, then replaces the LoopCount of 1 set in InitCG with
            // -1 for the second clip.
            mobile.onFinished -= NextMovie;
            mobile.LoopCount = -1;
        }
    }
    
    public override void OnUpdate()
    {
		if(this.m_playMovie && this.m_mobileMovieTexture != null && 
		   this.m_mobileMovieTexture.Path != null && !this.m_mobileMovieTexture.IsPlaying)
		{
			// Time is counted only while the movie reports not playing, so playback is retried
			// every 0.2 s until it runs.
			this.replayDelta += Time.deltaTime;
			if(this.replayDelta > 0.2f)
			{
				this.replayDelta = 0f;
				this.m_mobileMovieTexture.Play();
			}
		}

        if (!hasDisableCamera)
        {
            var bgGo = PanelTool.FindCreatAndSelectBg(false);

            if (bgGo != null)
            {
                hasDisableCamera = true;
                sceneCamera = bgGo.transform.FindChild("BgCamera").GetComponent<Camera>();
                sceneCamera.enabled = false;
            }
        }
    }

    protected override void OnPreDestroy()
    {
        // 开启场景摄像机
        if (sceneCamera != null)
        {
            // Turns back on the camera that OnUpdate disabled.
            sceneCamera.enabled = true;
        }
    }


    // 初始化开场视频
    private void InitCG()
    {
        // Added at runtime to the CGBG node, which must have a child named Plane with a
        // MeshRenderer.
        m_mobileMovieTexture = m_bg.gameObject.AddComponent<MMT.MobileMovieTexture>();

        Shader yv12_shader = Shader.Find("Bramero/UI/YCbCrtoRGB");
        MeshRenderer renderer = m_mobileMovieTexture.transform.Find("Plane").GetComponent<MeshRenderer>();
        // The same material array is given to the renderer and to MovieMaterial.
        Material[] mat = new Material[] { new Material(yv12_shader) };
        renderer.materials = mat;
        m_mobileMovieTexture.MovieMaterial = mat;
        m_mobileMovieTexture.Path = this.CG_1;
        m_mobileMovieTexture.LoopCount = 1;
        m_mobileMovieTexture.onFinished += NextMovie;

        // 视频缩放
        renderer.transform.localScale = new Vector3((ScreenTool.width / 10f) + 0.1f, 0, (ScreenTool.height / 10f) + 0.1f) * UIRoot.GetPixelSizeAdjustment(gameObject);
    }

    private UILabel m_showTips;
    
    public void SetShowTips(string str)
    {
        // Ignored before the resources load or after close, since m_showTips is assigned in
        // OnUIResLoaded. A null or empty string hides the label.
        if(!base.hasLoaded || base.hasClosed)
        {
            return;
        }

        if (this.m_showTips != null)
        {
            this.m_showTips.gameObject.SetActive(!string.IsNullOrEmpty(str));
            this.m_showTips.text = str;
        }
    }
}
