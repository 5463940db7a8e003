/*
 * Shows a full-screen loading view. On start it picks a random background texture and announces
 * itself through the scene signal; once its UI resources load, it caches the label, spinner and
 * bar widgets and stretches the bar across the screen. FixedUpdate spins the spinner and eases the
 * bar toward targetPercent, which callers raise with SetProgressStepToPercentage.
 * SetClosePanelByEnterWorld subscribes to the scene-enter and quit-to-login signals so the panel
 * closes itself when a scene is entered, and ClearDelegate or OnPreDestroy removes those
 * subscriptions. On destruction it also turns the local player and pets toward a start waypoint on
 * one map.
 */
using System;
using System.Collections.Generic;
using Common;
using Game;
using PelnoTra;
using UnityEngine;
using Locale;
using Vector3 = UnityEngine.Vector3;
using MapElement;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class LoadingPanel : UIScene
{

    #region Private members


	
	/// <summary>
	/// True while ClosePanelByEnterScene and ClearDelegate are subscribed to the scene signals, so
	/// they are added once and removed once.
	/// </summary>
	private bool m_delegated = false;
	private float m_rotate_z = 0.0f;
    private int m_bgCount = 1;

    private float targetPercent = 0.0f;
	/// <summary>
	/// Prefix for background texture paths; ChangeBg appends a number from 1 to m_bgCount.
	/// </summary>
	private string m_bgAtlasCommonPath = "Textures/loading/Image_loading_";
    private UILabel lblDesc;
    private UILabel lblProgress;
	GameObject m_progressBarGo;
	UIProgressBar m_progressBar;
    UISprite m_rotate;

    protected override void OnStart()
    {
        base.OnStart();

        rootTransform.localPosition = Vector3.forward * 100f;
		ChangeBg();

        Sig.scene.emit_OpenLoadingPanel();
    }

    protected override void OnUIResLoaded()
    {
		lblDesc = rootGameObject.transform.FindChild("ProgressBar/Lable_Desc").GetComponent<UILabel>();
		lblProgress = rootGameObject.transform.FindChild("ProgressBar/Lable_Progress").GetComponent<UILabel>();
        m_rotate = rootGameObject.transform.FindChild("ProgressCircle/circle/Sprite").GetComponent<UISprite>();
		m_progressBarGo = rootGameObject.transform.FindChild("ProgressBar").gameObject;
		
		GameObject barGo = m_progressBarGo.transform.Find("Bar").gameObject;
		if(barGo != null)
		{
			barGo.SetActive(true);
			m_progressBar = barGo.GetComponent<UIProgressBar>();
			m_progressBar.value = 0.05f;
			// The bar is made 4 units wider than the screen in UI units, and the fill is shifted
			// left by half that width; for example, len 1284 puts the fill at x -642.
			int len = (int)(ScreenTool.width * UIRoot.GetPixelSizeAdjustment(gameObject)) + 4;
            UISprite bgSprite = barGo.transform.FindChild("Background").GetComponent<UISprite>();
            bgSprite.width = len;
			var sprite = barGo.transform.FindChild("Progress").GetComponent<UISprite>();
			sprite.transform.localPosition = new Vector3(-len*0.5f, 5, 0);
            sprite.width = len;
		}

        m_bgCount = Database.Cfgglobalsetup.GetInt("loading_image_x");
    }

    private void FixedUpdate()
    {
		if (hasClosed || !hasLoaded) 
			return;
        // Turns 5 degrees per fixed step; once the angle passes -359 (it reaches -360), it wraps
        // to 0.
        m_rotate.transform.localEulerAngles = new Vector3(0, 0, m_rotate_z);
		m_rotate_z -= 5;

		if(m_rotate_z <-359)
			m_rotate_z=0;

		// Advances 0.01 per fixed step while below the target, so going from 0.05 to a target of
		// 0.5 takes about 45 steps, with the label showing whole percent.
		if(m_progressBar.value < targetPercent)
		{
			m_progressBar.value += 0.01f;
			lblProgress.text = string.Format("{0}%",(int)(m_progressBar.value * 100));
		}
    }

    protected override void OnPreDestroy()
    {
		// Unsubscribes first, so a destroyed panel is not called back by later scene signals.
		if (m_delegated)
		{
			ClearDelegate();
			m_delegated = false;
		}

        AdjustLPFoward();
    }

	private void ChangeBg(string tagBGName = null)
	{
		if (string.IsNullOrEmpty(tagBGName))
		{
            // Random.Range on ints excludes its upper bound, so with m_bgCount 3, randomV is 0 to
            // 2 and the path ends in 1 to 3.
            int randomV = Mathf.Clamp(Random.Range(0,m_bgCount), 0, m_bgCount-1);
            tagBGName = m_bgAtlasCommonPath + (randomV + 1);
		}

		if (!string.IsNullOrEmpty(tagBGName))
		{
			LoadBGByPath(tagBGName);
		}
	}

	private void LoadBGByPath(string pathStr)
	{
		bool isLoaded = false;

        // If the callback has not run by the time AsyncLoadTexture returns, the default texture is
        // shown at once; a later callback replaces it unless the panel has closed.
        TextureLoader.AsyncLoadTexture(pathStr, ret =>
		{
			if (!hasClosed)
			{
				isLoaded = true;
				Texture2D tmpTexture2D = ret as Texture2D;
				SetTexture(tmpTexture2D);
			}
		}, 255);

		if (!isLoaded)
		{
            Texture2D tmpDefaultTex2D = TextureLoader.SyncloadTexture("Default/Texture/defaultLoading");
			SetTexture(tmpDefaultTex2D);
		}
	}

	private void SetTexture(Texture2D tex)
	{
		// A null texture leaves the current background in place; otherwise the BG widget is sized
		// to the full screen in UI units.
		if (tex == null)
			return;
        var bg = rootGameObject.transform.FindChild("Anchor_BottomRight/BG").gameObject;
        UITexture bgTexture = Common.UnityUtils.RequireComponent<UITexture>(bg);
        bgTexture.mainTexture = tex;

        float pixelSizeAdjustment = UIRoot.GetPixelSizeAdjustment(gameObject);
        bgTexture.width = (int)(ScreenTool.width * pixelSizeAdjustment);
        bgTexture.height = (int)(ScreenTool.height * pixelSizeAdjustment);
	}

	#endregion

	#region Public methods

	public void ShowProgressBar(bool toShow = true)
	{
		if (hasLoaded)
			m_progressBarGo.SetActive(toShow);
	}

	/// <summary>
	/// Snaps the bar up to the previous target before storing the new one, so each step finishes
	/// instantly. For example, with the bar at 0.2, a target of 0.3 and a new call of 0.6, the bar
	/// jumps to 0.3 (label 30%) and then eases to 0.6. The target is stored even before the panel
	/// has loaded.
	/// </summary>
	public void SetProgressStepToPercentage(float percent)
	{
		if(!hasClosed && hasLoaded)
		{
			if(m_progressBar.value < targetPercent)
			{
				m_progressBar.value = targetPercent;
				lblProgress.text = string.Format("{0}%",(int)(m_progressBar.value * 100));
			}
		}
		
		targetPercent = percent;
	}

	public void SetProgressInfoAutoMatically()
	{
        var configModel = Database.Cfgtalktoplayer.GetAll();
        if (null != configModel)
        {
            var _length = configModel.Length;
            Database.Cfgtalktoplayer model = null;
            // Picks a random number below the row count and passes it to Get; if that gives no row
            // or empty content, Get(1) is used instead.
            int currentValue = Mathf.Clamp(Random.Range(0, _length), 0, _length - 1);
            model = Database.Cfgtalktoplayer.Get(currentValue);

            if (null == model || string.IsNullOrEmpty(model.content))
            {
                model = Database.Cfgtalktoplayer.Get(1); 
            }

            if (null != model && null != lblDesc)
            {
                lblDesc.text = model.content;
            }
        }
	}

	public void SetClosePanelByEnterWorld()
	{
		if (!m_delegated)
		{
			Sig.scene.slot_EnterScene += ClosePanelByEnterScene;
			// Quitting to login only unsubscribes and leaves the panel open.
			Sig.scene.slot_QuitToLogin += ClearDelegate;
			m_delegated = true;
		}
	}

	public void ClosePanelByEnterScene(int mapid)
	{
		Common.CommonHelper.UIHelps.CloseOpenedUIPanel<LoadingPanel>();
		ClearDelegate();
		// The main camera is re-enabled after closing, but only when CameraControl and its camera
		// exist.
		if(CameraControl.Instance != null && CameraControl.Instance.mainCamera != null)
			CameraControl.Instance.mainCamera.enabled = true;
	}

	public void ClearDelegate()
	{
		Sig.scene.slot_EnterScene -= ClosePanelByEnterScene;
		Sig.scene.slot_QuitToLogin -= ClearDelegate;
		m_delegated = false;
	}

	private void AdjustLPFoward()
	{
		var _currentScene = WorldState.activeScene;
		if(_currentScene != null)
		{
			// Only on map id 184, the player looks at the StartPoint waypoint. The target's y is
			// set to the player's own height so the turn stays horizontal, and each non-null pet
			// is turned toward the same point.
			if(_currentScene.mapId == 184)
			{
				var _lpGo = _currentScene.GetLocalPlayer();
				if(_lpGo != null)
				{
					WayPointNode tmpWayPoint = _currentScene.FindWayPointByName("StartPoint");
					if(tmpWayPoint != null)
					{
						var _targetPos = tmpWayPoint.pos;
						_targetPos.y = _lpGo.transform.position.y;
						_lpGo.transform.LookAt(_targetPos, Vector3.up);

						//pet
						List<PelnoTra.Pet> petList = _lpGo.petList;
						if (petList != null && petList.Count > 0)
						{
							for (int i = 0; i < petList.Count; ++i)
							{
								PelnoTra.Pet pet = petList[i];
								if (null != pet)
								{
									pet.transform.LookAt(_targetPos, Vector3.up);
								}

							}
						}
					}
				}
			}
		}
	}

    public static LoadingPanel ShowPanelHideBar()
    {
        // Returns the SinglePanelMgr loading panel with its bar hidden, but only when UIManager
        // finds no LoadingPanel; otherwise, or when the manager holds none, it returns null.
        var _loadingPanel = Common.UIManager.Instance.FindUISceneByType<LoadingPanel>(false);
        if (_loadingPanel == null)
        {
            _loadingPanel = Singleton<SinglePanelMgr>.Instance.loadingPanel;
            if (_loadingPanel != null)
            {
                _loadingPanel.ShowProgressBar(false);
                return _loadingPanel;
            }
        }
        return null;
    }
	#endregion

}
