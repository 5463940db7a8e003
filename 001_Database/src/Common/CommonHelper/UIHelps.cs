/*
 * Static NGUI helpers for building and driving UI: timed message boxes, click wiring, colliders,
 * labels, sprites, textures, reward item grids and conversions between UI and 3D camera space.
 * Most helpers read shared scene state from UIManager.Instance (root, UI camera, 3D camera, top
 * camera) and ScreenTool's screen size, so they assume UIManager is already set up. Coroutine
 * helpers only run when a MonoBehaviour starts them. Several drawing helpers call
 * UnityUtils.RequireComponent on the passed object and then size the widget from the atlas sprite
 * or loaded texture. The file also holds SimpleGrid, a lazily grown table of grid slot positions,
 * and a weekly refresh-time calculation.
 */
using UnityEngine;
using System.Collections;
using System;
using Database;
 


using System.Collections.Generic;
using UnityEngine.UI;

namespace Common.CommonHelper
{

	public static class UIHelps
	{
		/// <summary>
		/// Atlas asset names searched in the public resources whenever DrawSpriteExpert or
		/// DrawSpriteExpertResize is called without an atlas.
		/// </summary>
		public static readonly string[] defaultUIAtlasAssets = new string[]{"public_0","public_1"};


		#region base func
		public enum RePositionTransitionStep
		{
			DEFAULT = 0,
			REPOSITION = 1,
			WAITING = 2,
			RECENTER = 3
		}

		/// <summary>
		/// Selects which camera SetLookAtCamera turns a transform toward; CameraMain is the active
		/// world scene's camera, not one held by UIManager.
		/// </summary>
		public enum UICameraType
		{
			CameraUI,
			Camera3D,
			CameraUITop,
			CameraMain
		}

		/// <summary>
		/// Waits two end-of-frame points before opening the message, then hides both buttons so the
		/// box cannot be dismissed by hand; it closes itself after sec seconds and only then runs
		/// callBack. If no MessageBoxPanel is found, the wait and callback still happen.
		/// </summary>
		public static IEnumerator ShowMessageForSeconds(float sec,string msgStr, Action callBack = null)
		{
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();

			Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg ,msgStr);
			MessageBoxPanel msgBox = UIManager.Instance.FindUISceneByType<MessageBoxPanel>();
			if(null != msgBox)
			{
				GameObject btnObj;
				btnObj = msgBox.buttonOne;
				if(null != btnObj)
				{
					NGUITools.SetActive(btnObj, false);
				}
				btnObj = msgBox.buttonTwo;
				if(null != btnObj)
				{
					NGUITools.SetActive(btnObj, false);
				}
			}
			

			yield return new WaitForSeconds(sec);

			if(null != msgBox)
			{
				UIManager.Instance.CloseScene(msgBox);
			}
			if(null != callBack)
			{
				callBack();
			}
		}


		/// <summary>
		/// Opens a one-button system message after an end-of-frame wait plus sec seconds; the
		/// button's GameObject argument is dropped and btnFunc is called with no arguments, or
		/// nothing happens when it is null.
		/// </summary>
		public static IEnumerator ShowMessageAfterSeconds(float sec, string btnStr, string msg, Action btnFunc = null)
		{
			yield return new WaitForEndOfFrame();
			yield return new WaitForSeconds(sec);

			ButtonInformation btn = new ButtonInformation();
			btn.buttonName = btnStr;
			btn.buttonFunc = null;
			btn.buttonDelegate = (GameObject _go)=>{
				if(null != btnFunc)
				{
					btnFunc();
				}
			};
			
			Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, msg, btn);
		}

		/// <summary>
		/// Only fills the ref ButtonInformation with a name and click delegate (buttonFunc left
		/// null); the caller still has to pass it to a message panel.
		/// </summary>
		public static void ShowConfirmMessageBox(ref ButtonInformation yes, 
		                                         string yesBtnName, UIEventListener.VoidDelegate yesFunc)
		{
			yes = new ButtonInformation();
			yes.buttonName = yesBtnName;
			yes.buttonFunc = null;
			yes.buttonDelegate = yesFunc;
		}

		/// <summary>
		/// Two-button form: builds yes through the one-button overload, then no the same way.
		/// </summary>
		public static void ShowConfirmMessageBox(ref ButtonInformation yes, 
		                                         string yesBtnName, UIEventListener.VoidDelegate yesFunc,
		                                         ref ButtonInformation no, 
		                                         string noBtnName, UIEventListener.VoidDelegate noFunc)
		{
			ShowConfirmMessageBox(ref yes,  yesBtnName, yesFunc);

			no = new ButtonInformation();
			no.buttonName = noBtnName;
			no.buttonFunc = null;
			no.buttonDelegate = noFunc;
		}

		/// <summary>
		/// structPath is a child path relative to parentNode, searched with FindChild; returns null
		/// when the parent or the path is missing.
		/// </summary>
		public static GameObject GetGameObject(Transform parentNode, string structPath)
		{
			if(null != parentNode)
			{
				Transform retTrans = parentNode.FindChild(structPath);
				if(null != retTrans)
					return retTrans.gameObject;
			}
			return null;
		}

		/// <summary>
		/// Null-safe on the GameObject; the Transform overload below passes its argument straight
		/// to NGUITools.
		/// </summary>
		public static T GetComponentInChild<T>(this GameObject parent, string path) where T : Component
		{
			if(null != parent)
			{
				return NGUITools.FindChildComponent<T>(parent.transform, path);
			}
			else
				return default(T);
		}

		public static T GetComponentInChild<T>(this Transform parent, string path) where T : Component
		{
			return NGUITools.FindChildComponent<T>(parent, path);

		}



		/// <summary>
		/// Returns default (null) when the parent is null or the path matches no child; otherwise
		/// the component comes from UnityUtils.RequireComponent on the child.
		/// </summary>
		public static T RequireComponentInChild<T>(Transform parentNode, string structPath) where T : Component
		{
			if(null != parentNode)
			{
				Transform retTrans = parentNode.FindChild(structPath);
				if(null != retTrans)
				{
					return UnityUtils.RequireComponent<T>(retTrans.gameObject);
				}
			}
			return default(T);
		}

		public static void RemoveChildren(Transform parentNode, Action<Transform> appendFunc = null)
		{
			if(null != parentNode)
			{
				// Counts down from the last child; each child is handed to appendFunc right after
				// Destroy is requested, and Unity defers destruction to the end of the frame, so
				// the transform is still usable inside the callback.
				for(int i = parentNode.childCount - 1; i >=0 ; -- i)
				{
					Transform childTrans = parentNode.GetChild(i);
					if(null != childTrans)
					{
						GameObject.Destroy(childTrans.gameObject);
						if(null != appendFunc)
						{
							appendFunc(childTrans);
						}
					}
				}
			}
		}

		/// <summary>
		/// Assigns (replaces, not adds to) the widget's onClick handler; with reset the BoxCollider
		/// is resized to the widget and kept auto-resizing. A null widget does nothing.
		/// </summary>
		public static void SetUIEventVoidDelegate(UIWidget widget, UIEventListener.VoidDelegate func, 
		                                          bool reset = true)
		{
			if(null != widget)
			{
				UIEventListener.Get(widget.gameObject).onClick = func;
				if(reset)
				{
					UIHelps.AdjustColliderToMatch(widget.gameObject);
				}
			}
		}

		/// <summary>
		/// Objects without a UIWidget yield null here, so the call becomes a no-op.
		/// </summary>
		public static void SetUIEventVoidDelegate(GameObject go, UIEventListener.VoidDelegate func, 
		                                          bool reset = true)
		{
			if(null != go )
			{
				SetUIEventVoidDelegate(go.GetComponent<UIWidget>(), func, reset);
			}
		}


		/// <summary>
		/// finds the opened panel by type, then closes it, as fast as possible
		/// </summary>
		public static void CloseOpenedUIPanel<T>() where T : UIScene
		{
			UIManager uiMgr = UIManager.Instance;
			if(null != uiMgr)
			{
				T uiScene = uiMgr.FindUISceneByType<T>();
				if(null != uiScene)
				{
					UIManager.Instance.CloseScene(uiScene,false);
				}
			}
		}


		/// <summary>
		/// create a uibox collider (covering the whole screen) to help event response
		/// </summary>
		public static BoxCollider CreateMaskCollider(this GameObject go)
		{
			if(null != go)
			{
				BoxCollider UIBoxCollider = UnityUtils.RequireComponent<BoxCollider>(go);
				if(null != UIBoxCollider)
				{
					UIBoxCollider.enabled = true;

					UIWidget[] components = go.GetComponents<UIWidget>();
					if(null != components)
					{
						for(int index = 0 ; index < components.Length ; ++ index)
						{
							components[index].autoResizeBoxCollider = false;
						}
					}
					
					float ratioScreenToUI = (float)UIManager.Instance.root.GetComponent<UIRoot>().activeHeight / ScreenTool.height;
					UIBoxCollider.size = new Vector3(ScreenTool.width * ratioScreenToUI*2.0f,ScreenTool.height * ratioScreenToUI*2.0f, 0f);
				}
			}
			return null;
		}

		/// <summary>
		/// The counterpart of CreateMaskCollider: sizes the collider to the widget's width and
		/// height and turns auto-resize back on so later widget size changes keep it matched.
		/// </summary>
		public static  void AdjustColliderToMatch(GameObject go)
		{
			if(null != go)
			{
				BoxCollider collider = UnityUtils.RequireComponent<BoxCollider>(go);
				if(null != collider)
				{
					collider.enabled = true;
					UIWidget w = go.GetComponent<UIWidget>();
					if(null != w)
					{
						collider.size = new Vector3(w.width, w.height, 0f);
						w.autoResizeBoxCollider = true;
					}
				}
			}
		}


		public static void SetUILabelText(GameObject parent, string path, string info)
		{
			if(null != parent)
			{
				SetUILabelText(parent.transform, path, info);
			}
		}

		/// <summary>
		/// Silently does nothing when the parent or the labelled child is missing.
		/// </summary>
		public static void SetUILabelText(Transform parent, string path, string info)
		{
			if(null == parent)
				return;
			
			UILabel label= GetComponentInChild<UILabel>(parent, path);
			if(null != label)
			{
				label.text = info;
			}
		}

		/// <summary>
		/// Wraps the text in NGUI colour tags, [rrggbb]text[-]; a null string becomes empty. Labels
		/// only render the tags when supportEncoding is on, which WriteLabel sets.
		/// </summary>
		public static string GetUILabelColorStr(string str, Color color)
		{
			return "["+NGUIText.EncodeColor(color)+"]"+(str??string.Empty)+"[-]";
		}

		/// <summary>
		/// Snaps the sprite to the atlas sprite's native pixel size; if picName is not in the
		/// atlas, the size is left unchanged.
		/// </summary>
		public static UISprite DrawSprite(GameObject go, 
		                                UIAtlas uiAtlas, 
		                                string picName)
		{
				UISprite sprite = UnityUtils.RequireComponent<UISprite>(go);
				if(null != sprite)
				{
					sprite.atlas = uiAtlas;
					sprite.spriteName = picName;
					
					UISpriteData data = sprite.GetAtlasSprite();
					if(null != data)
					{
						sprite.height = data.height;
						sprite.width = data.width;
					}
				}
				return sprite;
		}

		/// <summary>
		/// Falls back to looking up picName in the default public atlases; returns a zero size when
		/// no atlas or sprite is available. The returned size is the native atlas size, and depth
		/// is only written when setDepth is zero or more.
		/// </summary>
		public static Vector2 DrawSpriteExpert(GameObject go,
		                                      string picName, UIAtlas uiAtlas = null, int setDepth = -1)
		{
			if(null == uiAtlas)
			{
				uiAtlas = UIResourPath.GetAtlas( ResourceType.Public, picName,defaultUIAtlasAssets);
			}
			Vector2 size = Vector2.zero;
				UISprite sprite = UnityUtils.RequireComponent<UISprite>(go);
				if((null != sprite) && (null != uiAtlas) )
				{
					sprite.atlas = uiAtlas;
				}
				else
				{
					return size;
				}
				sprite.spriteName = picName;
				
				UISpriteData data = sprite.GetAtlasSprite();
				if(null != data)
				{
					sprite.height = data.height;
					sprite.width = data.width;
					size.y = sprite.height;
					size.x = sprite.width;
				}

				if(setDepth >= 0)
				{
					sprite.depth = setDepth;
				}
				return size;
		}

		/// <summary>
		/// An explicit resize wins over the atlas size and is truncated to whole pixels (for
		/// example 99.7 becomes 99); returns null instead of a size when no atlas or sprite is
		/// available.
		/// </summary>
		public static UISprite DrawSpriteExpertResize(GameObject go,
		                                              string picName,
		                                              Vector2? resize = null,
		                                              UIAtlas uiAtlas = null,
		                                              int setDepth = -1)
		{
			if(null == uiAtlas)
			{
				uiAtlas = UIResourPath.GetAtlas(ResourceType.Public, picName,defaultUIAtlasAssets);
			}
			Vector2 size = Vector2.zero;
			UISprite sprite = UnityUtils.RequireComponent<UISprite>(go);
			if(null == uiAtlas || null == sprite)
				return null;
			sprite.atlas = uiAtlas;
			
				sprite.spriteName = picName;

				if(resize.HasValue)
				{
					Vector2 resizeVal = resize.Value;
					sprite.height = (int)resizeVal.y;
					sprite.width = (int)resizeVal.x;
					size = resizeVal;
				}
				else
				{
					UISpriteData data = sprite.GetAtlasSprite();
					if(null != data)
					{
						sprite.height = data.height;
						sprite.width = data.width;
						size.y = sprite.height;
						size.x = sprite.width;
					}
				}
				
				
				if(setDepth >= 0)
				{
					sprite.depth = setDepth;
				}

				return sprite;
		}


		/// <summary>
		/// Loads the texture synchronously, sets the widget to its pixel size and then lets
		/// TextureLoader.ResizeUIByObj adjust it. Returns null if loading fails; the depth has
		/// already been applied by then.
		/// </summary>
		public static  UITexture DrawTexture(GameObject textureObj, string resourcePath, int? depth = null)
		{
			if(null != textureObj )
			{
				Texture2D texture = null;
				try{
				UITexture tagTexture = UnityUtils.RequireComponent<UITexture>(textureObj);
				if(null != tagTexture)
				{
					if(depth.HasValue)
					{
						tagTexture.depth = depth.Value;
					}

					texture	= TextureLoader.SyncloadTexture(resourcePath);
					if(null != texture)
					{
						texture.filterMode = FilterMode.Bilinear;
						tagTexture.mainTexture = texture;
						tagTexture.width = texture.width;
						tagTexture.height = texture.height;

						TextureLoader.ResizeUIByObj(tagTexture, texture);
					}
					else
					{
						return null;
					}
					return tagTexture;
				}
				}
				finally{
					if(texture != null)
					{
						texture = null;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Asynchronous form: depth is set at once, the texture is assigned when the load
		/// completes, and callBack receives the UITexture, not the texture. callBack only runs when
		/// the loaded object is a Texture2D. With setSize false the widget keeps its current size.
		/// </summary>
		public static void DrawTexture_Async(this GameObject textureObj, 
		                                     string resourcePath, 
		                                     int? depth = null, 
		                                     Action<UnityEngine.Object> callBack = null,
		                                     bool setSize = true)
		{
			if(null != textureObj )
			{
				UITexture texture = UnityUtils.RequireComponent<UITexture>(textureObj);
				if(null != texture)
				{
					if(depth.HasValue)
					{
						texture.depth = depth.Value;
					}

					Action<UnityEngine.Object> func = (UnityEngine.Object _UnityObj)=>{
						Texture2D tagTexture = _UnityObj as Texture2D;
						if(null != tagTexture)
						{
							tagTexture.filterMode = FilterMode.Bilinear;
							if(null != texture)
							{
								texture.mainTexture = tagTexture;
								if(setSize)
								{
									texture.width = tagTexture.width;
									texture.height = tagTexture.height;
									TextureLoader.ResizeUIByObj(texture, _UnityObj);
								}
								if(null != callBack)
								{
									callBack(texture);
								}
							}
						}
					};
					TextureLoader.AsyncLoadTexture(resourcePath, func);
				}
			}
	
		}

		/// <summary>
		/// Unlike DrawTexture, a failed load still returns the widget's current width and height;
		/// Vector2.zero only when the object or component is missing.
		/// </summary>
		public static Vector2 DrawTextureGetSize(GameObject textureObj, string resourcePath, int? depth = null)
		{
			if(null != textureObj )
			{
				Texture2D texture = null;
				try{
				UITexture tagTexture = UnityUtils.RequireComponent<UITexture>(textureObj);
				if(null != tagTexture)
				{
					if(depth.HasValue)
					{
						tagTexture.depth = depth.Value;
					}

					texture	= TextureLoader.SyncloadTexture(resourcePath);
					if(null != texture)
					{
						tagTexture.mainTexture = texture;
						tagTexture.width = texture.width;
						tagTexture.height = texture.height;

						TextureLoader.ResizeUIByObj(tagTexture,  texture);
					}
						
					return new Vector2(tagTexture.width, tagTexture.height);
				}
				}
				finally{
					if(texture != null)
					{
						texture = null;
					}
				}
			}
			return Vector2.zero;
		}
		
		/// <summary>
		/// Releases the texture and the widget's material through TextureLoader and clears
		/// mainTexture; the UITexture reference passed by ref is left as it is.
		/// </summary>
		public static void UnloadTexture(ref UITexture tagTexture)
		{
			if(null != tagTexture && null != tagTexture.mainTexture)
			{
				Texture2D tx = tagTexture.mainTexture as Texture2D;
				TextureLoader.UnloadTexture(ref tx);
				tagTexture.mainTexture = null;

				if(null != tagTexture.material)
				{
					TextureLoader.UnloadMaterial(tagTexture.material);
				}
			}
		}

		/// <summary>
		/// Sets up a looping UISpriteAnimation at frameRate and shows firstSpriteName at its native
		/// size; returns that size, or zero when the object is null.
		/// </summary>
		public static Vector2 DrawSpriteAnime(GameObject spriteAnimationObj, 
		                                 UIAtlas atlas , 
		                                 string firstSpriteName, 
		                                 int frameRate = 24, int? depth = null)
		{
			Vector2 size = Vector2.zero;

			if(null != spriteAnimationObj)
			{
				UISpriteAnimation uiSpriteAnimation = spriteAnimationObj.GetComponent<UISpriteAnimation>();
				if(null == uiSpriteAnimation)
				{
					uiSpriteAnimation = spriteAnimationObj.AddComponent<UISpriteAnimation>();
				}

				if(null != uiSpriteAnimation)
				{
					uiSpriteAnimation.framesPerSecond = frameRate;
					uiSpriteAnimation.isLoop = true;

					UISprite sprite = DrawSprite(spriteAnimationObj, atlas, firstSpriteName);
					if(null != sprite)
					{
						if(depth.HasValue)
						{
							sprite.depth = depth.Value;
						}

						size.x = sprite.width;
						size.y = sprite.height;
					}
				}
			}

			return size;
		}

		/// <summary>
		/// Writes the UIRoot's manual width and height; nothing happens when the root or its UIRoot
		/// is missing.
		/// </summary>
		public static void SetUIRootContentSize(int width, int height)
		{
			GameObject uiRootObj = UIManager.Instance.root;
			if(null != uiRootObj)
			{
				UIRoot uiRoot = uiRootObj.GetComponent<UIRoot>();
				if(null != uiRoot)
				{
					uiRoot.manualWidth  = width;
					uiRoot.manualHeight = height;
				}
			}
		}
		
		/// <summary>
		/// UI units per screen pixel. When the screen is wider than the UIRoot's manual aspect,
		/// height decides. Example: manual 1280x720 (1.78) on a 2400x1080 screen (2.22) gives 720 /
		/// 1080 = 0.667. Otherwise width decides. Without a UIRoot, 720 divided by the screen
		/// height is used.
		/// </summary>
		public static float activeScale
		{
			get
			{
				float ratio_Screen = (float)(ScreenTool.width) / (float)(ScreenTool.height);
				UIRoot uiRoot = UIManager.Instance.root.GetComponent<UIRoot>();
				float manualWidth = 1.0f, manualHeight = 1.0f;
				if(null != uiRoot)
				{
					manualWidth = uiRoot.manualWidth;
					manualHeight = uiRoot.manualHeight;
					float ratio_UI = manualWidth/manualHeight;
					if( ratio_Screen >  ratio_UI)
					{
						return manualHeight / ScreenTool.height;
					}
					else
					{
						return manualWidth / ScreenTool.width;
					}
					
				}
				else
				{
					return  (720.0f) / ScreenTool.height;
				}
				
			}
		}

		/// <summary>
		/// Returns the per-axis reciprocal of the UI root's local scale, to cancel the root
		/// scaling; Vector3.zero when there is no root.
		/// </summary>
		public static Vector3 GetUIRootBaseScaleToOne()
		{
			Vector3 ret = Vector3.zero;
			GameObject root = UIManager.Instance.root;
			if(null != root)
			{
				ret.x = 1.0f/root.transform.localScale.x;
				ret.y = 1.0f/root.transform.localScale.y;
				ret.z = 1.0f/root.transform.localScale.z;
			}
			return ret;
		}

		/// <summary>
		/// Screen size expressed in UI units via activeScale.
		/// </summary>
		public static Vector3 AutoScaleSuitScreen()
		{
			float ratio = activeScale;
            return new Vector3(Mathf.Ceil(ScreenTool.width * ratio), Mathf.Ceil(ScreenTool.height * ratio), 0);//容错，向上取整防止坐标不同步像素导致渲染性能大幅下降
		}

		/// <summary>
		/// Cover-style scaling: the larger of the two axis ratios is used, so baseSize fills the
		/// enlarged screen and overflows on one axis. Example: base 1000x500 with a 1280x720 screen
		/// in UI units gives ratios 1.28 and 1.44, so the result is 1440x720.
		/// </summary>
		public static Vector3 RatioAspectKeepAutoScale(Vector2 baseSize, float enlargePercentage = 1)
		{
			float ratio = activeScale;
			float enlargedScreen_Width = ScreenTool.width * ratio * enlargePercentage;
			float enlargedScreen_Height = ScreenTool.height * ratio * enlargePercentage;
			float ratioScale1 = enlargedScreen_Width / baseSize.x;
			float ratioScale2 = enlargedScreen_Height /baseSize.y;
			float reatioScaleFinial =  (ratioScale1 > ratioScale2) ?  ratioScale1 : ratioScale2;

			return new Vector3(baseSize.x * reatioScaleFinial, baseSize.y * reatioScaleFinial, 0);
		}

		/// <summary>
		/// Dynamic fonts are assigned as the label's trueTypeFont and bitmap fonts as bitmapFont; a
		/// null font leaves the label's font unchanged.
		/// </summary>
		public static void WriteLabelUIFont(GameObject go, UIFont font, string txt)
		{
			if(null != go)
			{
				UILabel label = UnityUtils.RequireComponent<UILabel>(go);
				if(null != label)
				{
					if(font)
					{
						if(font.isDynamic)
							label.trueTypeFont = font.dynamicFont;
						else
							label.bitmapFont = font;
					}
					WriteLabel(label, txt);
				}
			}
		}

		/// <summary>
		/// Returns the label's width after setting the text, or 0 when the object is null.
		/// </summary>
		public static int WriteLabel(GameObject go, string newMsg)
		{
			if(null != go)
			{
				UILabel label = UnityUtils.RequireComponent<UILabel>(go);
				if(null != label)
				{
					WriteLabel(label, newMsg);
					return label.width;
				}
			}
			return 0;
		}

		public static void WriteLabel(this GameObject parent, string path, string newMsg)
		{
			if(null != parent)
			{
				WriteLabel(GetComponentInChild<UILabel>(parent, path), newMsg);
			}
		}

		/// <summary>
		/// Turns on supportEncoding before setting the text so colour tags such as those from
		/// GetUILabelColorStr are parsed.
		/// </summary>
		public static void WriteLabel(UILabel label, string txt)
		{
			if(null != label)
			{
				label.supportEncoding = true;
				label.text = txt;
			}
		}

		/// <summary>
		/// Only resizes an existing UISprite (it never adds one); the size is truncated to whole
		/// pixels.
		/// </summary>
		public static void UISpriteSizeChange(GameObject go, Vector2 size)
		{
			if(null != go)
			{
				UISprite uiSprite = go.GetComponent<UISprite>();
				if(null != uiSprite)
				{
					uiSprite.width = (int)size.x;
					uiSprite.height = (int)size.y;
				}
			}
		}



		/// <summary>
		/// waitFrames counts end-of-frame yields; zero or a negative value runs lastFunc in the
		/// same frame as firstFunc. An int literal picks this overload and a float literal picks
		/// the seconds overload below.
		/// </summary>
		public static IEnumerator DoFuncAfterFunc(Action firstFunc, int waitFrames, Action lastFunc)
		{
			if(null != firstFunc)
			{
				firstFunc();
			}
			while(waitFrames -- > 0)
			{
				yield return new WaitForEndOfFrame();
			}
			if(null != lastFunc)
			{
				lastFunc();
			}
		}

		public static IEnumerator DoFuncAfterFunc(Action firstFunc, float waitSeconds, Action lastFunc)
		{
			if(null != firstFunc)
			{
				firstFunc();
			}
			yield return new WaitForSeconds(waitSeconds);
	
			if(null != lastFunc)
			{
				lastFunc();
			}
		}


		/// <summary>
		/// Converts a UI-space world position into the UI camera's viewport coordinates (0 to 1
		/// across the view); null when the camera is null.
		/// </summary>
		private static Vector3? GetObjViewPortPosFromUICamera(Vector3 uiPos, Camera uiCamera)
		{
			//transform uipos to world camera pos
			if(null != uiCamera)
			{
				Vector3 tmp = uiPos;
				return uiCamera.WorldToViewportPoint(tmp);
			}
			return null;
		}

		/// <summary>
		/// The viewport z is replaced by z, the distance in front of mainCamera where the world
		/// point is placed.
		/// </summary>
		private static Vector3?  ViewPortPosToTagCameraViewWorldPos(Camera mainCamera,
		                                                            Vector3 viewPortPos,
		                                                            float z = 10)
		{
			if(null == mainCamera)
				return null;

			viewPortPos.z = z;
			return mainCamera.ViewportToWorldPoint(viewPortPos);
		}

		/// <summary>
		/// Uses UIManager's UI and 3D cameras at the default distance of 10; returns Vector3.zero
		/// when the conversion fails.
		/// </summary>
		public static Vector3 GetPositionFromUICameraTo3DCamera(Vector3 uiPos)
		{
			Vector3 ret = Vector3.zero;
			GetPositionFromUICameraToTagCamera(uiPos, UIManager.Instance.camera, UIManager.Instance.Camera3D, ref ret);
			return ret;
		}

		/// <summary>
		/// Maps a point on the UI camera's screen to the same screen spot at zSet units in front of
		/// mainCamera. Returns false and leaves getWorldPos untouched when either camera is null.
		/// </summary>
		public static bool GetPositionFromUICameraToTagCamera(Vector3 uiPos, 
		                                                      Camera uiCamera,
		                                                      Camera mainCamera,
		                                                      ref Vector3 getWorldPos,
		                                                      float zSet = 10)
		{
			bool bRet = false;
			Vector3? viewPortPos = GetObjViewPortPosFromUICamera(uiPos, uiCamera);
			if(viewPortPos.HasValue)
			{
				Vector3? res = ViewPortPosToTagCameraViewWorldPos(mainCamera, viewPortPos.Value, zSet);
				if(res.HasValue)
				{
					getWorldPos = res.Value;
					bRet = true;
				}
			}
			return bRet;
		}

		public static Vector3 GetTargetObjectWorldPosAdjustedByUISize(Vector3 uiAnchorPos,
		                                                           float objHeight)
		{
			Vector3 retPos = default(Vector3);
			GetTargetObjectWorldPosAdjustedByUISize(uiAnchorPos, objHeight, UIManager.Instance.camera, 
			                                        UIManager.Instance.Camera3D, ref retPos);
			return retPos;
		}

		/// <summary>
		/// The distance is chosen so that objSize equals half the visible height at that depth:
		/// depth = objSize / tan(fov / 2). Example: fov 60 and objSize 5 give 5 / 0.577, about
		/// 8.66. Nothing is written when either camera is null.
		/// </summary>
		public static  void GetTargetObjectWorldPosAdjustedByUISize(Vector3 uiAnchorPos,
		                                                           float objSize,
                                                       			   Camera uiCamera,
		                                                           Camera mainCamera,
		                                                           ref Vector3 getWorldPos)
		{
			if(null == uiCamera || null == mainCamera)
				return;
			float depth = 10;
			float preObjAreaOfCameraView = objSize;
			float halfAngleFov = mainCamera.fieldOfView * 0.5f;
			float singleLengthOfCameraView = Mathf.Tan(Mathf.Deg2Rad*( halfAngleFov));
			depth = preObjAreaOfCameraView/singleLengthOfCameraView;
			
			// Pushes the far clip plane past the placed object plus a 500 margin so the object is
			// not clipped. The value is never lowered.
			mainCamera.farClipPlane = Math.Max(mainCamera.farClipPlane, depth + objSize + 500);

			
			Vector3? viewPortPos = GetObjViewPortPosFromUICamera(uiAnchorPos, uiCamera);
			if(viewPortPos.HasValue)
			{
				
				Vector3? res = ViewPortPosToTagCameraViewWorldPos(mainCamera, viewPortPos.Value,depth);
				if(res.HasValue)
				{
					getWorldPos = res.Value;
				}
			}

		}

		public static void SetCamera3DEnable(bool camera3DEnable)
		{
			if(null != UIManager.Instance)
			{
				Camera mainCamera = UIManager.Instance.Camera3D;
				if(null != mainCamera)
					mainCamera.enabled = camera3DEnable;
			}
		}


		/// <summary>
		/// Points tagTran's forward axis at the chosen camera; does nothing when that camera or the
		/// active scene is missing.
		/// </summary>
		public static  void SetLookAtCamera(Transform tagTran, UICameraType camType)
		{
			if(null != tagTran )
			{
				Camera lookCamera = null;
				switch(camType)
				{
				case UICameraType.Camera3D:
					lookCamera = UIManager.Instance.Camera3D;
					break;
				case UICameraType.CameraUI:
					lookCamera = UIManager.Instance.camera;
					break;
				case UICameraType.CameraUITop:
					lookCamera = UIManager.Instance.CameraUITop;
					break;
				case UICameraType.CameraMain:
					PelnoTra.Scene activeScene =  WorldState.activeScene;
					if(null != activeScene)
						lookCamera= activeScene.camera;
					break;
				}
				if(null != lookCamera)
				{
					tagTran.LookAt(lookCamera.transform);
				}
			}
		}

		/// <summary>
		/// Shows details for a clicked reward grid according to its data type. Items whose useType
		/// is 14 open RechargeShowPetPanel; other items, equipment and goods-info entries open the
		/// shared tips panel. A missing GoodGrid or empty data does nothing.
		/// </summary>
		public static void OnClick_RewardItem(GameObject go)
		{
			if(null != go)
			{
				GoodGrid gg = go.transform.GetComponent<GoodGrid>();
				if(null == gg)
					return;
				switch(gg.type)
				{
				case GoodGrid.TDataType.EDType_Item:
					if(null != gg.item)
					{
						if(gg.item.useType == 14)
						{
							RechargeShowPetPanel.Open(gg.item);
						}
						else
						{
							Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(gg.item.id, go, false, null, null, null,true);
						}
					}
						break;
				case GoodGrid.TDataType.EDType_Equipment:
					if(null != gg.equip)
					{
						Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(gg.equip.ID, gg.param, false, go);
					}
					break;
				case GoodGrid.TDataType.EDType_GoodBaseInfo:
					Goods.GoodsInfoBase tmpInfo = gg.good;
					
					Goods.ItemInfo itemInfo = tmpInfo as Goods.ItemInfo;
					Goods.EquipInfo equipInfo =tmpInfo as Goods.EquipInfo;
					
					if(null != itemInfo)
					{
						Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(itemInfo.m_uid, go, null, null, null, true);
					}
							
					else if(null != equipInfo)
					{
						Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(equipInfo.m_uid, go, null, null, null, true);
					}
					break;
				}
			}
		}

		/// <summary>
		/// Ids below 30000 are read from the item table and the rest from the equipment table. The
		/// grid is named after the id, re-parented with an identity local transform, and copies the
		/// parent's layer so the same camera renders it. It also gets the reward click handler, the
		/// item effect when requested, and is marked unbound.
		/// </summary>
		public static GameObject SetRewardComponentItems(Transform parent, int id, int count,
		                                                 bool effect = false,UIScrollView tagUIScrollView = null)
		{
			if(null == parent)
				return null;
			Cfgitem cfgItem = null;
			Cfgequipment cfgEquip = null;
			bool bIsItem = id < 30000;
			if(bIsItem)
			{
				cfgItem = Database.Cfgitem.GetFromDict(id);
			}
			else
			{
				cfgEquip = Database.Cfgequipment.GetFromDict(id);
			}
			
			GoodGrid item = null;
			if(bIsItem)
			{
				item = GoodGrid.Create(cfgItem, count);
			}
			else
			{
				item = GoodGrid.Create(cfgEquip, count);
			}
			item.gameObject.name = id.ToString();
			if(null != item)
			{
				Transform t = item.transform;
				t.parent = parent.transform;
				t.localPosition = Vector3.zero;
				t.localRotation = Quaternion.identity;
				t.localScale = Vector3.one;
				item.gameObject.layer = parent.gameObject.layer;
				SetGoodGridTargetScrollView(item, tagUIScrollView);
			}
			item.OnClick = OnClick_RewardItem;
			item.SetEffect(effect?"UI/Skin/ItemEffect":"");
			item.SetBind(false);
			return item.gameObject;
		}

		/// <summary>
		/// Points the grid's "BG" drag script at the scroll view, so dragging a reward item scrolls
		/// the list instead of stopping at the item.
		/// </summary>
		private static void SetGoodGridTargetScrollView(GoodGrid goodGrid,UIScrollView tagUIScrollView)
		{
			if(null != goodGrid && null != tagUIScrollView)
			{
				UIDragScrollView dragScrollView = GetComponentInChild<UIDragScrollView>(goodGrid.transform, "BG");
				if(null != dragScrollView)
				{
					dragScrollView.scrollView = tagUIScrollView; 
				}
			}
		}


		/// <summary>
		/// generates a single item or equipment from a table
		/// </summary>
		/// <param name="parent">Parent.</param>
		/// <param name="id">config table ID, read with database</param>
		/// <param name="count">count</param>
		/// <param name="effect">open animation or not</param>
		public static bool AttachItemToContainer(Transform parent, int id, int count,
		                                         bool effect = false, string rootName = "Inventory")
		{
			bool bRet = false;
			if(null != parent)
			{
				Cfgitem cfgItem = null;
				Cfgequipment cfgEquip = null;
				GoodGrid item = id < 30000 ?(
					(cfgItem = Database.Cfgitem.GetFromDict(id)) != null ? GoodGrid.Create(cfgItem, count):null)
					:(
					(cfgEquip = Database.Cfgequipment.GetFromDict(id)) != null?GoodGrid.Create(cfgEquip, count):null);
				
				if(bRet = (null != item))
				{

					if(null != item)
					{
						item.gameObject.name = rootName;
						Transform t = item.transform;
						t.parent = parent.transform;
						t.localPosition = Vector3.zero;
						t.localRotation = Quaternion.identity;
						t.localScale = Vector3.one;
						item.gameObject.layer = parent.gameObject.layer;
					}
					item.SetEffect(effect?"UI/Skin/ItemEffect":"");
				}
			}
			return bRet;
		}
		#endregion


		public static bool isPlatform_PC
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Computes positions of slots laid out row by row: x grows by the width per column and y
		/// falls by the height per row from the start point. grid_col must be positive, since the
		/// column count is used as a divisor.
		/// </summary>
		public class SimpleGrid
		{
			private int m_grid_width = 100;
			private int m_grid_height = 100;
			private int m_grid_col = 3;
			private int[,] m_grid_startPos = new int[1,2];
			private List<int[,]> m_myGrid = new List<int[,]>();
			
			public SimpleGrid(int grid_width, 
			                  int grid_height, 
			                  int grid_col, 
			                  int grid_startPos_x, 
			                  int grid_startPos_y)
			{
				this.m_grid_width = grid_width;
				this.m_grid_height = grid_height;
				this.m_grid_col = grid_col;
				
				this.m_grid_startPos[0,0] = grid_startPos_x;
				this.m_grid_startPos[0,1] = grid_startPos_y;
			}
			
			/// <summary>
			/// Adds cached positions up to and including index. Example: 3 columns, 100x100 cells,
			/// start (0,0); index 4 is row 1, column 1, giving (100, -100).
			/// </summary>
			private void EnlargeMyGridLst(int index)
			{
				if(null != m_myGrid)
				{
					if(index > m_myGrid.Count - 1)
					{
						for(int i = m_myGrid.Count ; i < index + 1 ; ++ i)
						{
							int row = (int)Mathf.Floor(i / m_grid_col);
							int col = i % m_grid_col;
							m_myGrid.Add(new int[,] {{this.m_grid_startPos[0,0] + this.m_grid_width*col, this.m_grid_startPos[0,1] - this.m_grid_height*row}});
						}
					}
				}
			}
			/// <summary>
			/// Positions are computed on first request and cached. A negative index makes the list
			/// lookup throw.
			/// </summary>
			public bool GetMyGridPosByIndex(int index, ref Vector2 gridPos)
			{
				bool bRet = false;
				if(null != m_myGrid)
				{
					if(index > m_myGrid.Count - 1)
					{
						EnlargeMyGridLst(index);
					}
					gridPos.x = m_myGrid[index][0,0];
					gridPos.y = m_myGrid[index][0,1];
					bRet = true;
				}
				return bRet;
			}
		}

		/// <summary>
		/// Ticks in seven days: 7 x 864,000,000,000 ticks per day.
		/// </summary>
		static long ticksOneWeek = 6048000000000L;

		/// <summary>
		/// Gets the next weekly refresh time, not earlier than the compared date.
		/// </summary>
		/// <returns>The next weekly refresh time.</returns>
		public static DateTime GetNextRefreshTime_Weekly(DayOfWeek refreshDayOfWeek, int refreshDayOfHour, int refreshDayOfMinutes, int refreshDayOfSeconds, DateTime compareData)
		{
			// DateTime tick 0 falls on a Monday, so the refresh moment is stored as an offset from
			// Monday 00:00, with Sunday counted as day 7 (offset 6 days). Refresh times are
			// therefore refreshTicks plus a whole number of weeks.
			long refreshTicks = ((refreshDayOfWeek == DayOfWeek.Sunday ? 7 : (int)refreshDayOfWeek) - 1) * TimeSpan.TicksPerDay;
			refreshTicks+= refreshDayOfHour * TimeSpan.TicksPerHour;
			refreshTicks+= refreshDayOfMinutes * TimeSpan.TicksPerMinute;
			refreshTicks+= refreshDayOfSeconds * TimeSpan.TicksPerSecond;
			//howMany weeks
			long ticks_remain = compareData.Ticks - refreshTicks;
			long howMany_weeks = ticks_remain / ticksOneWeek;

			// Rounds the week count up, so the result is the first refresh at or after
			// compareData. Example: with a Wednesday 10:00 refresh, a Thursday date returns the
			// next Wednesday 10:00, while a date exactly on a refresh moment returns itself.
			if(ticks_remain % ticksOneWeek > 0)
			{
				howMany_weeks += 1;
			}

			return new DateTime(ticksOneWeek* howMany_weeks + refreshTicks);
		}



	}

}
