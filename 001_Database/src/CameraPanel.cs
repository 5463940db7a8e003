/*
 * Runs a pop-up photo mode over the game world. The player can zoom the main camera, hide NPCs,
 * themselves or other players, play an action through the server and spawn one effect at the local
 * player, then capture the main camera's view. A capture renders the camera into a render texture
 * and reads it back. It then stamps two overlay textures into corner regions through a shader
 * material and keeps the result in currentTex. Saving first requests a storage permission, and the
 * permission callback OnSave writes a PNG and hands it to the platform gallery. OnUIResLoaded
 * wires up every control and side effect, and OnPreDestroy reverses the camera, visibility,
 * effect, mask and dance-panel changes.
 */
using UnityEngine;
using Object = UnityEngine.Object;
using System.Collections.Generic;
using System.IO;
using PelnoTra;
using PelroTo;
using Common;
using Network.Messages;
using Database;

public class CameraPanel : UIScene
{
	/// <summary>
	/// Reuses an existing instance by reactivating its GameObject, or else opens the prefab. On
	/// both paths it then disables a BoxCollider on the panel root if one exists, and returns the
	/// panel.
	/// </summary>
	public static CameraPanel Open()
	{
		CameraPanel cPanel = UIManager.Instance.FindUISceneByType<CameraPanel>();

		if (cPanel ==null)
		{
			cPanel = UIManager.Instance.OpenScene<CameraPanel>("UI/Panel/CameraPanel/CameraPanel");
		}
		else
		{
			cPanel.gameObject.SetActive(true);
		}
		var comp = cPanel.gameObject.GetComponent<UnityEngine.BoxCollider>();
		if(comp)
			comp.enabled = false;
		return cPanel;
	}

	/// <summary>
	/// Does nothing when no panel is found, so it is harmless to call when the panel is not open.
	/// </summary>
	public static void Close()
	{
		CameraPanel panel = UIManager.Instance.FindUISceneByType<CameraPanel>(false);

		if (panel != null)
		{
			UIManager.Instance.CloseScene(panel);
		}
	}

	public override UISceneType sceneType
	{
		get { return UISceneType.PopUp; }
	}

	/// <summary>
	/// Ends with a slash and is set in OnUIResLoaded; SavePic appends the file name directly to it.
	/// </summary>
	private string path = "";
	/// <summary>
	/// A localized prompt, shown after a successful save.
	/// </summary>
	private string saveStr = "";
	/// <summary>
	/// RGB24 has no alpha channel, so both the capture and every composed texture drop
	/// transparency.
	/// </summary>
	private TextureFormat FORMAT = TextureFormat.RGB24;

	UnityEngine.GameObject close;
	UnityEngine.GameObject playBtn;
	UITexture pic;
	UnityEngine.GameObject picPanel;
	Rect screenShot;
	Camera mCam;
	UnityEngine.GameObject rePlay;
	UnityEngine.GameObject backBtn;
	UnityEngine.GameObject save;
    UnityEngine.GameObject share;
    /// <summary>
    /// Save and share request the same permission, so the callback tells their answers apart by
    /// this mark.
    /// </summary>
    readonly string MARK_SAVE = "CameraPanel.Save";
    readonly string MARK_SHARE = "CameraPanel.Share";
	TweenScale ts;
	TweenRotation tp;

	UnityEngine.GameObject camAway;
	UnityEngine.GameObject camClose;
	UIScrollBar camScroll;

	CameraControl cCam;

    UITexture codeTex;
    UITexture logoTex;

	UnityEngine.GameObject currentBtn;

	UnityEngine.GameObject modePanel;
	UnityEngine.GameObject modeBtn;
	UnityEngine.GameObject actionPanel;
	UnityEngine.GameObject actionBtn;
	UnityEngine.GameObject effectPanel;
	UnityEngine.GameObject effectBtn;

	UnityEngine.GameObject selectNpc;
	UnityEngine.GameObject selectMyself;
	UnityEngine.GameObject selectOther;

	UnityEngine.GameObject modeNpc;
	UnityEngine.GameObject modeMyself;
	UnityEngine.GameObject modeOther;

	UIGrid actionGrid;
	UnityEngine.GameObject actionTmp;
	UIGrid effectGrid;
	UnityEngine.GameObject effectTmp;
	/// <summary>
	/// Zero means no effect is playing; PlayEffect and OnPreDestroy check it before unloading.
	/// </summary>
	uint currentVfxID = 0;
	/// <summary>
	/// Holds the grid item whose select marker is on, not the spawned effect object.
	/// </summary>
	UnityEngine.GameObject currentVfx;

	UnityEngine.Texture2D m_BgTexture = null;
    /// <summary>
    /// The TSDPanel position saved before the panel is pushed off-screen; OnPreDestroy restores it.
    /// </summary>
    Vector3 dancePanelPos = Vector3.zero;
    string shareFileName = "";
    /// <summary>
    /// Both vectors are passed to the compose shader as _UVPos. OnUIResLoaded recomputes them from
    /// the screen size, so these are only initial values.
    /// </summary>
    Vector4 uvCodePos = new Vector4(0.7f, 0f, 1f, 0.3f);
    Vector4 uvLogoPos = new Vector4(0, 0.7f, 0.3f, 1);

	protected override void OnUIResLoaded()
	{
		UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		Intent = new AndroidJavaClass("android.content.Intent");
		Uri = new AndroidJavaClass("android.net.Uri");
		Environment = new AndroidJavaClass("android.os.Environment");

		// Moves the dance panel far off-screen instead of deactivating it, and remembers where it
		// was.
		TSDPanel tPanel = UIManager.Instance.FindUISceneByType<TSDPanel>(false);
		if (tPanel != null)
		{
            dancePanelPos = tPanel.transform.localPosition;
			tPanel.transform.localPosition = Vector3.one * 9999;
		}

		// HideAndDontSave keeps this material out of the hierarchy and out of saving;
		// ComposeTexture uses it for every overlay pass.
		mComposeMat = new UnityEngine.Material(UnityEngine.Shader.Find("Bramero/UI/CurScreen"));
		mComposeMat.hideFlags = UnityEngine.HideFlags.HideAndDontSave;
        saveStr = Locale.TextManager.GetText_S(Locale.TextDef.photosharing_strings);

        // Subscribes OnNetMessage to server action broadcasts; OnPreDestroy disposes the
        // registration.
        mMsgReg = new Network.NetMessageReg(
           Network.NetMessageReg.Bind<GS2U_ShowAction>(OnNetMessage)
           );

        codeTex = rootTransform.Find("picPanel/tweenScale/codeTex").GetComponent<UITexture>();
        InitBgPic("Textures/QRcode/QRcode", codeTex);
        logoTex = rootTransform.Find("picPanel/tweenScale/logoTex").GetComponent<UITexture>();
        InitBgPic("Textures/UI/LOGO", logoTex);

		path = UnityEngine.Application.persistentDataPath + "/GamePhoto/";
		// Because path ends with a slash, this strips only that slash, so the GamePhoto folder
		// itself is created. For example, ".../files/GamePhoto/" becomes ".../files/GamePhoto".
		string tPath = path.Substring(0, path.LastIndexOf('/'));
		if (!Directory.Exists(tPath)) 
		{
			Directory.CreateDirectory(tPath);
		}

		// A depth of 1 changes the main camera's draw order while the panel is open; OnPreDestroy
		// sets it back to 0.
		mCam = CameraControl.Instance.transMainCamera.GetComponent<Camera>();
		mCam.depth = 1;
		if (mCam)
		{
			cCam = mCam.transform.parent.GetComponent<CameraControl>();
		}
        // A full-screen rect from the origin, used as both the capture size and the ReadPixels
        // region.
        screenShot = new Rect(ScreenTool.width * 0, ScreenTool.height * 0, ScreenTool.width * 1, ScreenTool.height * 1);

		picPanel = rootTransform.Find("picPanel").gameObject;
		ts = rootTransform.Find("picPanel/tweenScale/pic").GetComponent<TweenScale>();
		tp = rootTransform.Find("picPanel/tweenScale/pic").GetComponent<TweenRotation>();
		pic = rootTransform.Find("picPanel/tweenScale/pic").GetComponent<UITexture>();
		// pixelSizeAdjustment converts screen pixels into UIRoot units, so the preview fills the
		// screen in UI space. The frame behind it is 80 units wider and 40 taller, then tilted 10
		// degrees and scaled to 0.6.
		float tScale = UIManager.Instance.root.GetComponent<UIRoot>().pixelSizeAdjustment;
        pic.width = (int)(ScreenTool.width * tScale);
        pic.height =(int) (ScreenTool.height * tScale);
        UITexture tBgTex = rootTransform.Find("picPanel/tweenScale/Framebg").GetComponent<UITexture>();
        tBgTex.width = (int)(ScreenTool.width * tScale) + 80;
        tBgTex.height = (int)(ScreenTool.height * tScale) + 40;
        tBgTex.transform.localPosition = new Vector3(13.8f, -4.8f, 0);
        tBgTex.transform.localEulerAngles = new Vector3(0, 0, 10);
        tBgTex.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
		rePlay = rootTransform.Find("picPanel/tweenScale/rePlay").gameObject;
		backBtn = rootTransform.Find("picPanel/close").gameObject;
		save = rootTransform.Find("picPanel/tweenScale/save").gameObject;
        share = rootTransform.Find("picPanel/tweenScale/share").gameObject;

        // Back and replay both discard the capture. The texture is destroyed and currentTex
        // cleared, so a later save finds nothing and returns early.
        UIEventListener.Get(backBtn).onClick = UIEventListener.Get(rePlay).onClick = delegate(GameObject o)
        {
            if (pic.mainTexture != null)
                Destroy(pic.mainTexture);
            currentTex = null;
            pic.mainTexture = null;
            ClosePicPanel();
        };

		playBtn = rootTransform.Find("right/play").gameObject;

        // Only requests the permission; the actual save happens in OnSave when the answer comes
        // back carrying MARK_SAVE.
        UIEventListener.Get(save).onClick = delegate(GameObject o)
        {
            PlatformInterface.RequestPermission(PlatformInterface.AndroidPermission_ReadExternalStorage, MARK_SAVE);
        };

        UIEventListener.Get(share).onClick = delegate(GameObject o)
        {
            PlatformInterface.RequestPermission(PlatformInterface.AndroidPermission_ReadExternalStorage, MARK_SHARE);
        };
        share.SetActive(Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(1673668u));
		
		UIEventListener.Get(playBtn).onClick = ClickPlay;

        close = rootTransform.Find("left/close").gameObject;
        UIEventListener.Get(close).onClick = delegate(GameObject o)
        {
            Close();
        };

		camAway = rootTransform.Find("right/distance/away").gameObject;
		UIEventListener.Get(camAway).onClick = ClickCamAway;
		camClose = rootTransform.Find("right/distance/close").gameObject;
		UIEventListener.Get(camClose).onClick = ClickCamClose;
		
		camScroll = rootTransform.Find("right/distance").GetComponent<UIScrollBar>();

		// Sets the initial bar position as the inverse of the current distance. For example, max
		// 25 and current 15 give (25 - 15) / 25 = 0.4.
		camScroll.value = (cCam.maxFollowDistance - cCam.followDistance) / cCam.maxFollowDistance;
		EventDelegate va = new EventDelegate(delegate()
		                    {
		                    if(camScroll!=null&&cCam!=null)
		                    {
		                        // Maps the bar back into the range from min to max distance, and
		                        // any result at or below 8 snaps to min + 0.1. For example, min 5,
		                        // max 25 and value 0.9 give 20 * 0.1 + 5 = 7, so the distance
		                        // becomes 5.1.
		                        float distance = (cCam.maxFollowDistance - cCam.minFollowDistance) * (1 - camScroll.value) + cCam.minFollowDistance;
		                        cCam.followDistance = distance <= 8f ? cCam.minFollowDistance + 0.1f : distance;                    
		                    
		                    }                  
		                    });
		camScroll.onChange.Add(va);

		modeBtn = rootTransform.Find("left/btns/mode").gameObject;
		UIEventListener.Get(modeBtn).onClick = ClickMode;
		modePanel = rootTransform.Find("left/modePanel").gameObject;

		actionBtn = rootTransform.Find("left/btns/action").gameObject;
		UIEventListener.Get(actionBtn).onClick = ClickAct;
		actionPanel = rootTransform.Find("left/actionPanel").gameObject;

		effectBtn = rootTransform.Find("left/btns/effect").gameObject;
		UIEventListener.Get(effectBtn).onClick = ClickEffect;
		effectPanel = rootTransform.Find("left/effectPanel").gameObject;

		selectNpc = rootTransform.Find("left/modePanel/npc/select").gameObject;
		modeNpc = rootTransform.Find("left/modePanel/npc").gameObject;
		UIEventListener.Get(modeNpc).onClick = ClickModeSelect;
		selectMyself = rootTransform.Find("left/modePanel/myself/select").gameObject;
		modeMyself = rootTransform.Find("left/modePanel/myself").gameObject;
		UIEventListener.Get(modeMyself).onClick = ClickModeSelect;
		selectOther = rootTransform.Find("left/modePanel/other/select").gameObject;
		modeOther = rootTransform.Find("left/modePanel/other").gameObject;
		UIEventListener.Get(modeOther).onClick = ClickModeSelect;

		actionGrid = rootTransform.Find("left/actionPanel/panel/grid").GetComponent<UIGrid>();
		actionTmp = rootTransform.Find("left/actionPanel/actionTmp").gameObject;
		
		effectGrid = rootTransform.Find("left/effectPanel/panel/grid").GetComponent<UIGrid>();
		effectTmp = rootTransform.Find("left/effectPanel/effectTmp").gameObject;

		// Set for the panel's lifetime; OnPreDestroy clears it.
		UIMask.forceHide = true;

		InitAction();
		InitEffect();
		
		// Each load finishes asynchronously; the logo and code textures are also loaded by the
		// InitBgPic calls above.
		AddTextrue("Textures/UI/Camera_Bg_0", "picPanel/tweenScale/bg");
		AddTextrue("Textures/UI/Camera_Bg_1", "picPanel/tweenScale/Framebg");
		AddTextrue("Textures/UI/LOGO", "picPanel/tweenScale/logoTex");
		AddTextrue("Textures/QRcode/QRcode", "picPanel/tweenScale/codeTex");

        // Sizes the overlay regions in UI units: the code region is 160 units in from x = 1 and
        // 160 up from y = 0, and the logo region is 240 in from x = 0 and 200 down from y = 1. For
        // example, a width of 1280 units gives codex = 1 - 0.125 = 0.875.
        float codex = 1f - 160f / (ScreenTool.width * tScale);
        float codey = 160f / (ScreenTool.height * tScale);
        uvCodePos = new Vector4(codex, 0f, 1f, codey);
        float logox = 240f / (ScreenTool.width * tScale); ;
        float logoy = 1f - 200f / (ScreenTool.height * tScale);
        uvLogoPos = new Vector4(0, logoy, logox, 1);

        // OnSave receives every permission answer and filters by permission and mark itself; the
        // handler is removed in OnPreDestroy.
        PlatformInterface.AddRequestPermissionEvent(OnSave);

        share.SetActive(false);
	}

    /// <summary>
    /// Loads asynchronously into tex. The this != null test relies on Unity's overloaded equality,
    /// so a panel destroyed before the load finishes unloads the texture instead of tracking it.
    /// </summary>
    void InitBgPic(string path, UITexture tex)
    {
        TextureLoader.AsyncLoadTexture(path,
            delegate(Object retObject)
            {
                Texture2D tex2d = retObject as Texture2D;
                if (this != null)
                {
                    if (tex2d != null)
                    {
                        tex.mainTexture = tex2d;
                    }
                    m_dynaUsedTextures.Add(tex2d);
                }
                else
                {
                    TextureLoader.UnloadTexture(ref tex2d);
                }
            },
            0);
    }
	
	/// <summary>
	/// Undoes OnUIResLoaded's side effects: mask, capture texture, camera depth and view, message
	/// registration, visibility, effect, background texture, dance-panel position and permission
	/// handler.
	/// </summary>
	protected override void OnPreDestroy()
	{
		UIMask.forceHide = false;
		if (pic != null && pic.mainTexture != null)
			Destroy(pic.mainTexture);
		mCam.depth = 0;
		if (cCam)
		{
			cCam.ResetViewSetting(true);
		}

        if (mMsgReg != null)
            mMsgReg.Dispose();
        mMsgReg = null;

        // Shows all three groups, whatever their toggle state was.
        ShowNpc(true);
        showMySelf(true);
        showOther(true);

		if (currentVfxID != 0)
		{
			VFXManager.Instance.Unload(currentVfxID);
		}

		if (m_BgTexture != null)
		{
			TextureLoader.UnloadTexture(ref m_BgTexture);
		}

		TSDPanel tPanel = UIManager.Instance.FindUISceneByType<TSDPanel>(false);
		if (tPanel != null)
		{
			tPanel.transform.localPosition = dancePanelPos;
		}
        PlatformInterface.RemoveRequestPermissionEvent(OnSave);  
	}

    /// <summary>
    /// Acts only on storage-permission answers marked MARK_SAVE. A denial shows a message; a grant
    /// saves, hides the preview and shows saveStr.
    /// </summary>
    void OnSave(bool value, string permission, string mark)
    {
        if (permission != PlatformInterface.AndroidPermission_ReadExternalStorage || mark != MARK_SAVE) return;
        if (!value)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, Singleton<Locale.TextManager>.Instance.GetText(Locale.TextDef.unauthorized_album));
            return;
        }
        SavePic();
        ClosePicPanel();

        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, saveStr);
    }

    /// <summary>
    /// Uses the same filter with MARK_SHARE. After saving, it shares the path SavePic just stored.
    /// If SavePic returned early because there was no capture, shareFileName keeps its previous
    /// value, which starts empty and then nothing is shared.
    /// </summary>
    void OnShare(bool value, string permission, string mark)
    {
        if (permission != PlatformInterface.AndroidPermission_ReadExternalStorage || mark != MARK_SHARE) return;
        if (!value)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, Singleton<Locale.TextManager>.Instance.GetText(Locale.TextDef.unauthorized_album));
            return;
        }
        SavePic();
        ClosePicPanel();
        if(!string.IsNullOrEmpty(shareFileName))
            SharePhoto(shareFileName);
    }

	/// <summary>
	/// Reads config rows by 1-based index up to rowCount. Each row's prefab is preloaded and one
	/// grid item created, holding the row as data for PlayEffect.
	/// </summary>
	void InitEffect()
	{
		int numEffect = Database.Cfgshootingeffect.rowCount;

		Database.Cfgshootingeffect tmpEffect;
		for (int i = 1; i <= numEffect; i++)
		{
			tmpEffect = Database.Cfgshootingeffect.Get(i);

			VFXManager.Instance.PreloadPrefab(tmpEffect.effectpath, true);

			UnityEngine.GameObject tEffectTmp = NGUITools.AddChild(effectGrid.gameObject, effectTmp);
			tEffectTmp.SetActive(true);
			
			UICustomDataHolder.Get(tEffectTmp).data = tmpEffect;
			
			UIEventListener.Get(tEffectTmp).onClick = PlayEffect;
			
			tEffectTmp.transform.Find("name").GetComponent<UILabel>().text = tmpEffect.effectname;
		}
	}

	/// <summary>
	/// Clicking the selected item again stops its effect and clears the selection. Otherwise any
	/// playing effect is unloaded, the markers move, and the new effect plays at the local player's
	/// position, so at most one effect plays at a time.
	/// </summary>
	void PlayEffect(UnityEngine.GameObject obj)
	{
		if (obj == currentVfx && currentVfxID != 0)
		{
			VFXManager.Instance.Unload(currentVfxID);
			currentVfxID = 0;
			currentVfx = null;
			obj.transform.Find("select").gameObject.SetActive(false);
			return;
		}

		Database.Cfgshootingeffect tEffect = UICustomDataHolder.Get(obj).data as Database.Cfgshootingeffect;

		if (tEffect == null) { return; }

		if (currentVfxID != 0)
		{
			VFXManager.Instance.Unload(currentVfxID);
		}
		if (currentVfx != null)
		{
			currentVfx.transform.Find("select").gameObject.SetActive(false);
		}
		currentVfx = obj;
		
		obj.transform.Find("select").gameObject.SetActive(true);
		var a = Common.CommonHelper.EntityHelps.GetLP().transform;
		var tPos = new Vector3(a.position.x, a.position.y, a.position.z);
		currentVfxID = VFXManager.Instance.PlayAt(tEffect.effectpath, tPos, LayerUtils.Default, null, 1.0f, 15.0f, false, true);
	}

	/// <summary>
	/// Builds one grid item per type-2 expression, showing its icon and holding the row for
	/// PlayAction; Reposition lays out the new children.
	/// </summary>
	void InitAction()
	{
		List<CfgBubbleExpression> list = CfgBubbleExpression.GetByType(2);
		for (int i = 0; i < list.Count; i++)
		{
			UnityEngine.GameObject tActionTmp = NGUITools.AddChild(actionGrid.gameObject, actionTmp);

			tActionTmp.SetActive(true);
			tActionTmp.GetComponent<UISprite>().spriteName = list[i].Icon;
			UICustomDataHolder.Get(tActionTmp).data = list[i];
			UIEventListener.Get(tActionTmp).onClick = PlayAction;
		}
		actionGrid.Reposition();
	}

	/// <summary>
	/// Nothing animates locally here. The request goes to the server, and the dance starts only
	/// when OnNetMessage receives the broadcast reply.
	/// </summary>
	void PlayAction(UnityEngine.GameObject obj)
	{
		CfgBubbleExpression tAction = UICustomDataHolder.Get(obj).data as CfgBubbleExpression;

		if (tAction == null) { return; }

        U2GS_ShowAction reqMsg = new U2GS_ShowAction();
        reqMsg.m_actionIndex = (uint)tAction.id;
        Network.Networker.Instance.SendMessage(reqMsg);
	}

    /// <summary>
    /// Resolves the entity from the player code; only Player entities dance. DoDance's third
    /// argument is true only when ContinueTime is 1.
    /// </summary>
    private void OnNetMessage(GS2U_ShowAction msg)
    {
        Character ch = GameUtil.GetEntityFromCode(msg.m_playerCode) as Character;
        if (ch != null)
        {
            var action = Database.CfgBubbleExpression.Get((int)msg.m_actionIndex);
            if (action != null)
            {
                var p = ch as Player;
                if (p != null)
                {
                    // If the local player is the one dancing and has a mount model, they are
                    // dismounted right away before the dance starts.
                    if (p == GameUtil.GetLocalPlayer() && p.props.GetBaseProp<int>(RolebaseAttribute.MountModelID) > 0)
                        GameUtil.GetLocalPlayer().RequestMountDownImediately();
                    p.DoDance(action.name, 1f, action.ContinueTime == 1);
                }
            }
        }
    }

	/// <summary>
	/// Calls the show method with the negated marker state and then flips the marker, so the marker
	/// and the visibility change together.
	/// </summary>
	void ClickModeSelect(UnityEngine.GameObject obj)
	{
		if (obj == modeNpc)
		{
			ShowNpc(!selectNpc.activeSelf);
			selectNpc.SetActive(!selectNpc.activeSelf);
		}
		else if (obj == modeMyself)
		{
			showMySelf(!selectMyself.activeSelf);
			selectMyself.SetActive(!selectMyself.activeSelf);
		}
		else if (obj == modeOther)
		{
			showOther(!selectOther.activeSelf);
			selectOther.SetActive(!selectOther.activeSelf);
		}
	}

	/// <summary>
	/// Hides the NPC type root and each NPC's HUD, and returns early when the scene has no entity
	/// container.
	/// </summary>
	void ShowNpc(bool isShow)
	{
		if(WorldState.activeScene.entities == null)
		{
			return;
		}

		UnityEngine.GameObject tObj = WorldState.activeScene.entities.GetTypeRoot<PelnoTra.Npc>().gameObject;
		if (tObj != null) { tObj.SetActive(isShow); }

		List<PelnoTra.Npc> list = WorldState.activeScene.entities.listNpc;

		for (int i = 0; i < list.Count; i++)
		{
			HUDSys.HUDManager.Instance.HideHUD(list[i], !isShow);
		}
	}

	/// <summary>
	/// Scales the body to zero instead of deactivating it, and hides the HUD separately.
	/// </summary>
	void showMySelf(bool isShow)
	{
		Entity localPlayer = WorldState.activeScene.entities.localPlayer ;
		
		if (localPlayer!= null) { localPlayer.body.transform.localScale = isShow ? Vector3.one : Vector3.zero ; }
		
		HUDSys.HUDManager.Instance.HideHUD(WorldState.activeScene.GetLocalPlayer() , !isShow);
	}

	void showOther(bool isShow)
	{
		UnityEngine.GameObject tObj = WorldState.activeScene.entities.GetTypeRoot<PelnoTra.RemotePlayer>().gameObject;
		if (tObj != null) { tObj.SetActive(isShow); }

		List<RemotePlayer> list = WorldState.activeScene.FindAll<RemotePlayer>();
		
		for (int i = 0; i < list.Count; i++)
		{
			// When hiding, a HUD is hidden only for players whose skin does not have hideTransform
			// set; when showing, false is passed for everyone.
			HUDSys.HUDManager.Instance.HideHUD(list[i], !isShow && !list[i].skin.hideTransform);
		}
	}

	/// <summary>
	/// A second click on the open tab's button closes it; otherwise the previous tab closes and
	/// this one opens. ClickAct and ClickEffect follow the same pattern.
	/// </summary>
	void ClickMode(UnityEngine.GameObject obj)
	{
		if (currentBtn == obj && modePanel.activeSelf)
		{
			modePanel.SetActive(false);
			return;
		}
		ClosePanelByCurrentBtn();
		modePanel.SetActive(true);
		currentBtn = modeBtn;
	}

	void ClickAct(UnityEngine.GameObject obj)
	{
		if (currentBtn == obj && actionPanel.activeSelf)
		{
			actionPanel.SetActive(false);
			return;
		}
		ClosePanelByCurrentBtn();
		actionPanel.SetActive(true);
		currentBtn = actionBtn;
	}

	void ClickEffect(UnityEngine.GameObject obj)
	{
		if (currentBtn == obj && effectPanel.activeSelf)
		{
			effectPanel.SetActive(false);
			return;
		}
		ClosePanelByCurrentBtn();
		effectPanel.SetActive(true);
		currentBtn = effectBtn;
	}

	void ClosePanelByCurrentBtn()
	{
        // Before any tab has opened, all three panels are closed, so the first tab starts from a
        // clean state.
        if (currentBtn == null)
        {
            modePanel.SetActive(false);
            actionPanel.SetActive(false);
            effectPanel.SetActive(false);
        }
        else if (currentBtn == modeBtn)
        {
            modePanel.SetActive(false);
        }
        else if (currentBtn == actionBtn)
        {
            actionPanel.SetActive(false);
        }
        else if (currentBtn == effectBtn)
        {
            effectPanel.SetActive(false);
        }
	}

	void ClickCamAway(UnityEngine.GameObject obj)
	{
		if (camScroll.value <= 0)
		{
			return;
		}

        // Each click moves the scroll bar by 0.1, so ten clicks cover the full range. The value is
        // then clamped to 0.
        camScroll.value -= 0.1f;

        if (camScroll.value <= 0)
        {
            camScroll.value = 0;
        }

		// Here value 0 maps to maxFollowDistance. For example, min 5, max 25 and value 0.5 give
		// 15.
		float distance = (cCam.maxFollowDistance - cCam.minFollowDistance) * (1 - camScroll.value) + cCam.minFollowDistance;
        // As in the bar's change handler, a distance of 8 or less snaps to min + 0.1.
        cCam.followDistance = distance <= 8f ? cCam.minFollowDistance + 0.1f : distance;		
	}

	void ClickCamClose(UnityEngine.GameObject obj)
	{
		if (camScroll.value >= 1)
		{
			return;
		}

        // Mirrors ClickCamAway toward 1, the near end. For example, 0.95 rises to 1.05 and is
        // clamped to 1, which yields minFollowDistance before the snap rule applies.
        camScroll.value += 0.1f;

        if (camScroll.value >= 1)
        {
            camScroll.value = 1 ;
        }

		float distance = (cCam.maxFollowDistance - cCam.minFollowDistance) * (1 - camScroll.value) + cCam.minFollowDistance;
        cCam.followDistance = distance <= 8f ? cCam.minFollowDistance + 0.1f : distance;		
	}

	/// <summary>
	/// Hides the preview by scaling it to zero and rewinds both tweens so the next capture animates
	/// from the start; the texture is left in place.
	/// </summary>
	void ClosePicPanel()
	{
		ts.ResetToBeginning();
		tp.ResetToBeginning();

		picPanel.transform.localScale = Vector3.zero;
	}

	/// <summary>
	/// Shows the preview, destroys the previous capture before replacing it, and replays both
	/// tweens from the start.
	/// </summary>
	void ClickPlay(UnityEngine.GameObject obj)
	{
		picPanel.transform.localScale = Vector3.one;
		if (pic.mainTexture != null)
			Destroy(pic.mainTexture);
		pic.mainTexture = CaptureCamera(mCam, screenShot);

		if (ts != null && tp != null)
		{
			ts.ResetToBeginning();
			tp.ResetToBeginning();

			ts.PlayForward();
			tp.PlayForward();
		}

        MonsterHandbook.Model.MonsterHandbookMgr.GetInterface().Photograph();
	}

	/// <summary>
	/// Renders the camera once into a render texture of the rect's size and reads it back. It then
	/// composes the code and the logo in turn, destroying each intermediate so only the final
	/// texture survives. That texture becomes currentTex and is returned.
	/// </summary>
	Texture2D CaptureCamera(Camera camera, Rect rect)
	{
		RenderTexture rt = new RenderTexture((int)rect.width, (int)rect.height, 24);
		camera.targetTexture = rt;
		camera.Render();
		RenderTexture.active = camera.targetTexture;

		Texture2D tex = new Texture2D((int)rect.width, (int)rect.height, FORMAT, false);
		// ReadPixels copies from RenderTexture.active, so the active target must be set before
		// this call.
		tex.ReadPixels(rect, 0, 0);
		tex.Apply();

		camera.targetTexture = null;
		RenderTexture.active = null;
		Destroy(rt);

        Texture2D raw = tex;
        tex = ComposeTexture(tex, codeTex, uvCodePos);
        Destroy(raw);
        raw = tex;
        tex = ComposeTexture(tex, logoTex, uvLogoPos);
        Destroy(raw);
        currentTex = tex;
		return tex;
	}

    /// <summary>
    /// The file name joins the game time's year through second with no separators. The call then
    /// clears currentTex, so a second save without a new capture returns early, and records the
    /// path in shareFileName.
    /// </summary>
    void SavePic(UnityEngine.GameObject obj = null)
	{
        var desTex = currentTex;
        if (desTex == null) return;
		var r = GameTime.GetCurDateTime;
        var data = desTex.EncodeToPNG();
		string picName = r.Year.ToString() + r.Month.ToString() +r.Day.ToString()+r.Hour.ToString()+r.Minute.ToString()+r.Second.ToString();
		string path = this.path + picName + ".png";
        path.Replace('\\', '/');

		File.WriteAllBytes(path, data);
        currentTex = null;
        shareFileName = path;
		PlatformInterface.SavePicToGallery(path, picName);
	}

    UnityEngine.Material mComposeMat;
    /// <summary>
    /// Blits backTex through the material, with the front texture and region, into a temporary
    /// target cleared to opaque black, then reads that into a new RGB24 texture. backTex is not
    /// destroyed here; the caller owns both textures.
    /// </summary>
    Texture2D ComposeTexture(Texture2D backTex, UITexture frontTex, Vector4 uvPos)
    {
        var modifyTex = RenderTexture.GetTemporary(backTex.width, backTex.height);
        float[] _uvPos = new float[4] { uvPos.x, uvPos.y, uvPos.z, uvPos.w };
        mComposeMat.SetTexture("_BackTex", backTex);
        mComposeMat.SetTexture("_FrontTex", frontTex.mainTexture);
        mComposeMat.SetFloatArray("_UVPos", _uvPos);
        UnityEngine.Graphics.SetRenderTarget(modifyTex);
        UnityEngine.GL.Clear(false, true, new UnityEngine.Color(0, 0, 0, 1));
        UnityEngine.Graphics.Blit(backTex, modifyTex, mComposeMat, 0);
        UnityEngine.RenderTexture.active = modifyTex;

        Texture2D tex = new Texture2D(modifyTex.width, modifyTex.height, FORMAT, false);
        tex.ReadPixels(new Rect(0, 0, (float)modifyTex.width, (float)modifyTex.height), 0, 0);
        tex.Apply();
        RenderTexture.active = null;
        RenderTexture.ReleaseTemporary(modifyTex);
        return tex;
    }

	/// <summary>
	/// Loads asynchronously into the child at texturePath, or unloads the texture if the panel is
	/// gone. m_BgTexture ends up holding whichever load finished last.
	/// </summary>
	void AddTextrue(string path, string texturePath)
	{
		TextureLoader.AsyncLoadTexture(path,
			delegate(Object retObject)
			{
				Texture2D tex = retObject as Texture2D;
				if (tex != null)
				{
					if (m_dynaUsedTextures != null && this != null && rootTransform != null)
					{
						m_dynaUsedTextures.Add(tex);
						m_BgTexture = tex;
						Transform tForm = rootTransform.FindChild(texturePath);
						if (tForm != null)
						{
							UITexture tUITexture = tForm.GetComponent<UITexture>();
							if (tUITexture != null)
							{
								tUITexture.mainTexture = tex;
							}
						}
					}
					else
					{
						TextureLoader.UnloadTexture(ref tex);
					}
				}
			},
			0);
	}

    private AndroidJavaClass UnityPlayer;
    private AndroidJavaClass Intent;
    private AndroidJavaClass Uri;
    private AndroidJavaClass Environment;
	
    /// <summary>
    /// Passes the saved file path to the platform share call.
    /// </summary>
    void SharePhoto(string fileName)
    {
        PlatformInterface.SharePicToWechat(fileName);
    }

    private Network.NetMessageReg mMsgReg;
    /// <summary>
    /// The latest composed capture, which pic.mainTexture also references. CaptureCamera sets it;
    /// SavePic and the back and replay handlers clear it.
    /// </summary>
    private Texture2D currentTex;
}
