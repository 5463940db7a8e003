/*
 * Runs a phone-binding panel in three stages: the player types an 11-digit number and requests a
 * verification code over HTTP, then enters the code and sends it to the game server, then claims a
 * reward once bound. OnUIResLoaded wires the three buttons and restores the code-request cooldown
 * from WelfareManager.lastGetTime, so the cooldown carries over when the panel is rebuilt.
 * OnUpdate counts that cooldown down on the request button's label. The HTTP reply stores
 * verifyid, which enables the verify button and is sent with the bind message together with the
 * cached token. Button enablement otherwise follows the sign state of entry 8 of WelfareManager's
 * check-in info, applied through SetAllBtnState.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Common;
using SimpleJSON;
using UICommon;
using UnityEngine;
namespace Welfare
{
	//手机绑定面板
	public class MobileBind : UIScene
	{
		/// <summary>
		/// Cooldown in seconds between verification-code requests, measured from
		/// WelfareManager.lastGetTime against Time.time.
		/// </summary>
		const float waitTime = 30.0f;
		/// <summary>
		/// Accepted three-digit number prefixes; MobileNumCheck converts the first three characters
		/// of the input to an int and requires an exact match here, so input starting "150" passes
		/// and input starting "100" fails.
		/// </summary>
		readonly int[] mobileNum = new int[]{130,131,132,133,134,135,136,137,138,139,145,147,150,151,152,153,154,155,156,157,158,159,176,177,178,180,181,182,183,184,185,186,187,188,189};
		string m_bgPath = "Textures/UI/BG_Diamond";
		//是否获取验证码CD状态
		bool getNumIsCd = false;
		//是否已经加载完毕
		private bool isAwake = false;
		//按钮文本
		string buttonStr;
		GameObject m_goodsParent;
		UILabel m_mobileNumLab;
		ButtonInfo m_inputMobileNumInfo;
		ButtonInfo m_inputVerifyInfo;
		UILabel m_verifyLab;
		ButtonInfo m_receiveInfo;
		/// <summary>
		/// Verification id from the last successful code request; it is cleared on each new request
		/// and stays null until a reply carries one, and SetAllBtnState keeps the verify button
		/// disabled while it is empty.
		/// </summary>
		string verifyid;
		/// <summary>
		/// Platform access token and request URL, filled by WWWMobileBind on its first run and
		/// reused by later requests and by the bind message.
		/// </summary>
		string token;
		string address;
		protected override void OnUIResLoaded()
		{
			// Set first so that ChangeBtnState, which is public, only touches the buttons after
			// the ButtonInfo fields below exist.
			isAwake = true;
			m_goodsParent = rootTransform.FindChild("Goods").gameObject;
			m_mobileNumLab = rootTransform.FindChild("InputMobileNum/Label").GetComponent<UILabel>();
			m_inputMobileNumInfo = new ButtonInfo(rootTransform.FindChild("InputMobileNum/Button"));
			m_verifyLab = rootTransform.FindChild("InputVerify/Label").GetComponent<UILabel>();
			m_inputVerifyInfo = new ButtonInfo(rootTransform.FindChild("InputVerify/Button"));
			m_receiveInfo = new ButtonInfo(rootTransform.FindChild("ReceiveButton"));
			// Keeps the label's original text so OnUpdate can restore it after appending the
			// countdown.
			buttonStr = m_inputMobileNumInfo.buttonLabel.text;
			var bindPanel = this;
			// The callback assigns the texture to the background if both exist and registers it in
			// m_dynaUsedTextures; if the captured panel reference is null it unloads the texture
			// instead, and it then clears that reference.
			TextureLoader.AsyncLoadTexture(m_bgPath
			                               , delegate(UnityEngine.Object retObject) {
				var tempBindPanel = retObject as Texture2D;
				if(bindPanel != null )
				{
					var tempTexture = rootTransform.FindChild("BG/LeftBgBak").GetComponent<UITexture>();
                    if (tempTexture != null && tempBindPanel != null)
					{
						tempTexture.mainTexture = tempBindPanel;
					}
					m_dynaUsedTextures.Add(tempBindPanel);
				}else{
					TextureLoader.UnloadTexture(ref tempBindPanel);
				}
				bindPanel = null;
			}
			, 0);
			UIEventListener.Get(m_inputMobileNumInfo.button).onClick = 
				delegate(GameObject _go) {
					ulong phoneNumber = 0;
					if(MobileNumCheck(ref phoneNumber)){
						// The cooldown starts before the request goes out, which blocks repeated
						// clicks while it runs, and the old verifyid is dropped so an id from an
						// earlier number is never sent with a new one.
						getNumIsCd = true;
						verifyid = null;
						WelfareManager.lastGetTime = Time.time;
                        SetButtonState(m_inputMobileNumInfo, !getNumIsCd);
						// Runs when the HTTP request finishes: a non-empty verify_id under "data"
						// enables the verify button, otherwise error_code picks a localized
						// prompt, and any code not listed shows the default text.
						LoginModule.WWWDelegate wwwDelegate = delegate(WWW www) {
							if(www != null)
							{
								var json = JSONNode.Parse(www.text);
								if(json != null)
								{
									var errcode = JSonGet(json, "error_code");
									var data = json["data"];
									verifyid = JSonGet(data, "verify_id");
									if(!string.IsNullOrEmpty(verifyid)){
                                        SetButtonState(m_inputVerifyInfo, true);
									}else{
										string tips = null;
										switch(errcode)
										{
										case "PAB101":tips = Locale.TextManager.GetText_S(Locale.TextDef.mobilebind_accountisbind);break;
										case "PAB102":tips = Locale.TextManager.GetText_S(Locale.TextDef.mobilebind_telnumisbind);break;
										case "PAB103":tips = Locale.TextManager.GetText_S(Locale.TextDef.mobilebind_isdifferent);break;
										default:tips = Locale.TextManager.GetText_S(Locale.TextDef.mobilebind_success);break;
										}
										if(!string.IsNullOrEmpty(tips)){
											
											SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt
										                                     , tips
										                                     , null, null, 0
										                                     , MsgPriority.Low
										                                     , true, true);
										}
									}
									ULogFile.sharedInstance.LogErrorEx("RunningLog", "WWW ErrorCode : " + errcode);
									ULogFile.sharedInstance.LogErrorEx("RunningLog", "WWW Verifyid : " + verifyid);
								}else{
									ULogFile.sharedInstance.LogErrorEx("RunningLog", "WWW To JSon Is Null");
								}
							}else{
								ULogFile.sharedInstance.LogErrorEx("RunningLog", "Get WWW Msg Is Null");
							}
						};
						StartCoroutine(WWWMobileBind(phoneNumber, wwwDelegate));
					}else{
						SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt
						                                     , Locale.TextManager.GetText_S(Locale.TextDef.mobilebind_inputcorrecttelnum)
						                                     , null, null, 0
						                                     , MsgPriority.Low
						                                     , true, true);
					}
				};
			UIEventListener.Get(m_inputVerifyInfo.button).onClick = 
				delegate(GameObject _go) {
					// Only a null label text gets the enter-code prompt; an empty string still
					// goes on to the number check and the send.
					string strVerify = m_verifyLab.text;
					if(strVerify != null){
						ulong phoneNumber = 0;
						// The number is validated again because the input label may have changed
						// since the code was requested.
						if(MobileNumCheck(ref phoneNumber)){
							SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt
						                                     , Locale.TextManager.GetText_S(Locale.TextDef.mobilebind_msgissend)
						                                     , null, null, 0
						                                     , MsgPriority.Low
						                                     , true, true);
							// The bind message pairs the typed code with the token and verifyid
							// cached by the HTTP step; token stays null if no code request has run
							// since the panel was created.
							var msg = new Network.Messages.U2GS_BindPhone();
							msg.m_selrifenCilentID = PlatformInterface.GetClientId();
							msg.m_accessToken = token;
							msg.m_phoneNum = phoneNumber;
							msg.m_verifyid = verifyid;
							msg.m_content = strVerify;
							Network.Networker.Instance.SendMessage(msg);
						}else{
							SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt
						                                     , Locale.TextManager.GetText_S(Locale.TextDef.mobilebind_inputcorrecttelnum)
						                                     , null, null, 0
						                                     , MsgPriority.Low
						                                     , true, true);
						}
						
					}else{
						SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt
						                                     , Locale.TextManager.GetText_S(Locale.TextDef.mobilebind_inputverify)
						                                     , null, null, 0
						                                     , MsgPriority.Low
						                                     , true, true);
					}
					
				};
			UIEventListener.Get(m_receiveInfo.button).onClick = 
				delegate(GameObject _go) {
					// The reward claim is an empty request; SetAllBtnState enables this button
					// only in CheckState.Check.
					var msg = new Network.Messages.BindPhoneAwardGet();
					Network.Networker.Instance.SendMessage(msg);
				};
			// Recomputed from the shared timestamp so that a cooldown started before the panel was
			// reopened still holds; with lastGetTime 100 and Time.time 120, 130 > 120 and the
			// button stays locked.
			getNumIsCd = WelfareManager.lastGetTime +waitTime > Time.time;
			// Must run after getNumIsCd is set, because the UnCheck case of SetAllBtnState reads
			// it.
			InitMobileBindInfo();
		}
		//根据获取到的状态修改按钮状态
		public void ChangeBtnState()
		{
			// Does nothing until the resources have loaded, since the ButtonInfo fields are null
			// before then.
			if(isAwake)
			{
				Network.Messages.SignInInfo[] infos = WelfareManager.Instance.m_checkInInfo;
				if(infos != null)
				{
					// Reads index 8 of the check-in array, so the array must hold at least nine
					// entries.
					Network.Messages.SignInInfo info = infos[8];
					if(info != null)
					{
						SetAllBtnState((CheckState)info.m_signState);
					}
				}
			}
		}
		//利用当前信息设定页面信息
		private void InitMobileBindInfo()
		{
			Network.Messages.SignInInfo[] infos = WelfareManager.Instance.m_checkInInfo;
			if(infos != null)
			{
				Network.Messages.SignInInfo info = infos[8];
				if(info != null)
				{
					if(info.m_itemList != null)
					{
						SetAllBtnState((CheckState)info.m_signState);
						// slotIndex advances only for items that were actually created, so an item
						// that fails leaves no gap in the row.
						int slotIndex = 0;
						for (int i = 0; i < info.m_itemList.Count; ++i)
						{
							if(SetGoods(info.m_itemList[i].m_itemID,info.m_itemList[i].m_itemNumber,slotIndex))
							{
								++slotIndex;
							}
						}
					}
				}
			}
		}
		//设定物品信息
		private bool SetGoods(int itemId ,uint itemNum ,int index){
			GameObject item = ItemSet.SetItem(m_goodsParent, itemId, itemNum, true, false);
			if(item != null){
				// Each item gets a 100 by 100 collider for clicks and is placed 100 units right of
				// the previous one, so index 2 sits at x = 200.
				item.AddComponent<BoxCollider>().size = new Vector3(100,100,0);
				item.transform.localPosition = new Vector3(index * 100,0,0);
				// The item id is stored in the object name so that the shared click handler can
				// recover it with int.TryParse.
				item.name = itemId.ToString();
				UIEventListener.Get(item).onClick = 
					delegate(GameObject _go) {
						if(_go != null){
							int clickedItemId = -1;
							if(int.TryParse(_go.name,out clickedItemId))
							{
								BaseTips.Instance.TipsPanelShow(clickedItemId, _go);
							}
						}
					};
				return true;
			}
			return false;
		} 
		/// <summary>
		/// Update this instance.
		/// 更新
		/// </summary>
		public override void OnUpdate()
		{
			if(getNumIsCd)
			{
				// temp is negative while the cooldown runs: 12.4 seconds after the request, temp =
				// 12.4 - 30 = -17.6, and the cast truncates toward zero, so the label shows
				// "(17)".
				float temp = Time.time - WelfareManager.lastGetTime - waitTime;
				if(temp > 0)
				{
					m_inputMobileNumInfo.buttonLabel.text = buttonStr;
					getNumIsCd = false;
					SetButtonState(m_inputMobileNumInfo, !getNumIsCd);
				}else{
					m_inputMobileNumInfo.buttonLabel.text = buttonStr + "(" + -(int)temp + ")" ;
				}
			}
		}
		//设定所有按钮状态
		private void SetAllBtnState(CheckState state)
		{
			switch(state)
			{
			// Any other state leaves all three buttons as they are.
			default:
				break;
			case CheckState.Check:
				{
					SetButtonState(m_inputMobileNumInfo, false);
					SetButtonState(m_inputVerifyInfo, false);
					SetButtonState(m_receiveInfo, true);
				}break;
			case CheckState.Checked:
				{
					SetButtonState(m_inputMobileNumInfo, false);
					SetButtonState(m_inputVerifyInfo, false);
					SetButtonState(m_receiveInfo, false);
				}break;
			case CheckState.UnCheck:
				{
					// While unbound, the request button follows the cooldown and the verify button
					// needs a verifyid from an earlier code request.
					SetButtonState(m_inputMobileNumInfo, !getNumIsCd);
					SetButtonState(m_inputVerifyInfo, !string.IsNullOrEmpty(verifyid));
					SetButtonState(m_receiveInfo, false);
				}break;
			}
		}
		//设定按钮状态
		private void SetButtonState(ButtonInfo info, bool canClick){
			// Skips the work when the state is unchanged; canClick starts true, so the first call
			// with true changes nothing on screen.
			if(info.canClick != canClick)
			{
				info.canClick = canClick;
				Color color = canClick?Color.white : Color.gray;
				info.buttonBg.color = color;
				info.buttonLabel.color = color;
				// The disabled collider is what blocks clicks; the grey colour only shows the
				// state.
				info.boxColider.enabled = canClick;
			}
		}
		//检测电话号码是否有效
		private bool MobileNumCheck(ref ulong phoneNumber)
		{
			string temp = m_mobileNumLab.text;
			// Requires exactly 11 characters that parse as an unsigned number; on a later prefix
			// failure phoneNumber is already written, but callers ignore it when the result is
			// false.
			if(temp != null && temp.Length == 11 && ulong.TryParse(temp,out phoneNumber))
			{
				int pre = Convert.ToInt32(temp.Substring(0,3));
				if(Array.IndexOf<int>(mobileNum,pre) != -1)
				{
					return true;
				}
			}
			return false;
		}
		//如果字段不存在则输出NULL
		private string JSonGet(JSONNode json, string name){
			// Returns null for a missing node or field, so callers can test the result with
			// string.IsNullOrEmpty.
			if(json != null){
				var temp = json[name];
				if(temp != null){
					return temp.Value;
				}
			}
			return null;
		}
		
		private IEnumerator WWWMobileBind(ulong phoneNumber, LoginModule.WWWDelegate wwwDelegate){
			WWW www = null;
			try
			{
				// Resolved once and cached: the address is the SDK data's "auth" value with "send"
				// appended, and the token comes from the platform user info if present.
				if(address == null || token == null)
				{
					var json = Singleton<GameLauncher>.Instance.SDKEveData;
					address = JSonGet(json,"auth") + "send";
					var userInfo = Singleton<LoginLogic>.Instance.platformUserInfo;
					if (userInfo != null)
					{
						token = userInfo.m_token;
					}
				}
				
				// If either value is empty no request is made and the delegate never runs, so the
				// cooldown continues with no verifyid arriving.
				if(!string.IsNullOrEmpty(address) && !string.IsNullOrEmpty(token)){
					var form = new WWWForm();
					form.AddField("access_token", token);
					form.AddField("type", "bindphone");
					form.AddField("tell",phoneNumber.ToString());
					ULogFile.sharedInstance.LogErrorEx("RunningLog", "WWW Dress : " + address);
					ULogFile.sharedInstance.LogErrorEx("RunningLog", "tell : " + phoneNumber);
					www = new WWW(address,form);
					// Yielding the WWW suspends the coroutine until the download completes.
					yield return www;
					if(www.error != null)
					{
						ULogFile.sharedInstance.LogErrorEx("RunningLog", "WWW Down Error Data : " + www.error);
					}
					// The delegate is still called after a network error and parses whatever text
					// the failed request returned.
					wwwDelegate(www);
				}
			}
			finally
			{
				// finally disposes the WWW even if the delegate throws.
				if(www != null)
				{
					www.Dispose();
				}
			}
		}
		
		/// <summary>
		/// Holds one button's GameObject, its sprite, the label on its child "Name", its collider,
		/// and the last enablement applied by SetButtonState.
		/// </summary>
		class ButtonInfo{
			public GameObject button;
			public UISprite buttonBg;
			public UILabel buttonLabel;
			public BoxCollider boxColider;
			public bool canClick = true;
			public ButtonInfo(Transform btnTrs){
				button = btnTrs.gameObject;
				buttonBg = btnTrs.GetComponent<UISprite>();
				buttonLabel = btnTrs.FindChild("Name").GetComponent<UILabel>();
				boxColider = btnTrs.GetComponent<BoxCollider>();
			}
		}
	}
}
