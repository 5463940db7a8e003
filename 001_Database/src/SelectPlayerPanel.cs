/*
 * Drives the character selection screen shown after login. It reads the account's role list from
 * LoginLogic, builds one slot per role plus a trailing create slot, and shows a 3D model and name
 * for the selected role. The selection lives in m_selectPlayerIndex, which is restored from
 * PlayerPrefs on load and saved again on entering the game. Clicks only set m_selectChanged, and
 * OnUpdate reloads the model on the next frame. Button handlers raise flags on the current
 * SelectPlayerState or open helper panels. Server replies for delete, rename and map change arrive
 * through a NetMessageReg that lives from OnUIResLoaded until OnPreDestroy.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Locale;
using Database;
using Common;
using Network;
using Network.Messages;
using GameLogic;
using PelroTo;
using static GameLauncher;
#pragma warning disable 108,114

	internal class SelectPlayerPanel : UIScene
	{
	    /// <summary>
	    /// PlayerPrefs key holding the index of the last role used to enter the game;
	    /// InitPlayerInfoList reads it back to preselect that role.
	    /// </summary>
	    public static string m_lastSelectPlayer = "lastEnterPlayerIndex";
		private NetMessageReg	m_msgReg =null;

		private PlayerSkinUI	m_playerModel = null;
		private GameObject		m_point = null;
		private GameObject		m_dragModel = null;
	
		private UILabel			m_playerName;
	
		private Transform		m_playerInfoListTrans = null;
		private GameObject		m_playerInfoClone = null;
	
		private GameObject		m_backLogin;
		private GameObject		m_enterGame;
		private GameObject		m_createPlayer;
		private GameObject      m_deletePlayer;
        private GameObject m_reNameBtn;
        private UILabel m_serverName;
	
        /// <summary>
        /// Set by OnClick_SelectPlayer and consumed once by OnUpdate, so the model swap and
        /// rename-button refresh happen on the next frame rather than inside the click callback.
        /// </summary>
        private bool m_selectChanged = false;

        private Vector3 m_modelAngle = new Vector3(0.0f, 180f, 0.0f);
		private int		m_modelScale = 350;

		private System.Random m_rand	=	new System.Random();
		/// <summary>
		/// Rest animations for the preview model; LoadModel picks one at random on every build,
		/// since Next(0, 3) yields 0, 1 or 2.
		/// </summary>
		private string[] m_normalAnim_rest	=	{"idle_rest1","idle_rest2","victory" };

		/// <summary>
		/// Index into m_playerInfoList of the shown role, or -1 when there is none; UpdateButton
		/// forces -1 on an empty list and pulls an index past the end back to 0.
		/// </summary>
		public int m_selectPlayerIndex = -1;
		public List<Network.Messages.UserPlayerData>	m_playerInfoList;

		/// <summary>
		/// Reactivates an existing instance instead of loading the prefab again, so repeated Open
		/// calls share one panel.
		/// </summary>
		static public SelectPlayerPanel Open()
		{
			var scene = UIManager.Instance.FindUISceneByType<SelectPlayerPanel>();
			if (scene == null)
				scene = UIManager.Instance.OpenScene<SelectPlayerPanel> ("UI/Panel/LoginProccessPanel/SelectPlayerPanel");
			else
				scene.gameObject.SetActive(true);
			return scene;
		}
	
		static public void Close()
		{
			var scene = UIManager.Instance.FindUISceneByType<SelectPlayerPanel>();
			if(scene != null)
				UIManager.Instance.CloseScene(scene);
		}
		
		protected override void OnUIResLoaded()
		{
			base.OnUIResLoaded();	

			// Works on the list object held by LoginLogic, so later removals by DeletePlayer
			// change that list as well; a missing list becomes an empty one so Count is usable
			// below.
			m_playerInfoList = LoginLogic.Instance.loginInfo.tempUserPlayerList.m_info;
			if (m_playerInfoList == null)
			{
				m_playerInfoList = new List<Network.Messages.UserPlayerData>();
			}
			// The comparison returns -1 when a has the smaller m_roleID and 0 otherwise.
			m_playerInfoList	.	Sort((Network.Messages.UserPlayerData a, Network.Messages.UserPlayerData b)=>{return a.m_roleID>=b.m_roleID?0:-1;});	
				
			m_point					=	_rootTransform.Find("Anchor/Model/Point").gameObject;
			m_dragModel				=	_rootTransform.Find("Anchor/Model").gameObject;
			m_playerName			=	_rootTransform.Find("Anchor/Name").GetComponent<UILabel>();
	
			m_playerInfoListTrans	=	_rootTransform.Find("Left/PlayerList");
			m_playerInfoClone		=	_rootTransform.Find("Left/Clone").gameObject;
			m_deletePlayer			= 	rootTransform.FindChild("Left/Delete").gameObject;
			
			m_backLogin				=	rootTransform.FindChild("BottomLeft/LoginButton").gameObject;
			m_enterGame				=	rootTransform.FindChild("BottomRight/EnterButton").gameObject;
			m_createPlayer			=	rootTransform.FindChild("Bottom/CreateButton").gameObject;
			m_reNameBtn             =   rootTransform.FindChild("Bottom/RenameButton").gameObject;
            
            m_serverName = _rootTransform.Find("Top/ServerInfo/ServerName").GetComponent<UILabel>();
            ServerListLauncher.LSInfo selectedLSInfo = LoginLogic.Instance.loginInfo.selectedLSInfo;
            // An empty server name is shown when no login server has been chosen.
            m_serverName.text = (selectedLSInfo == null) ? "" : selectedLSInfo.name;

            // Order matters: the buttons must already be found for InitEvent, and handlers are
            // registered before the slot list and model are built.
            InitEvent ();
			RegisterMessage ();
			InitPlayerInfoList ();
			
			UIManager.Instance.OpenCamera(CameraType.UI_ROLE);
        }
	
		/// <summary>
		/// Unregisters the network handlers first, so no reply reaches the panel while its model
		/// and list are being cleared; the role camera is closed only while UIManager still exists.
		/// </summary>
		protected override void OnPreDestroy()
		{
			
			DestoryMsg ();

			if(m_playerModel != null)
			{
				m_playerModel.Destroy();
				m_playerModel = null;
			}
			m_playerInfoList = null;
			m_selectPlayerIndex = -1;
			if(UIManager.Instance != null)
				UIManager.Instance.CloseCamera(CameraType.UI_ROLE);
		}
	
        public override void OnUpdate()
        {
            // Until the UI resources are loaded, the fields set in OnUIResLoaded are still null.
            if (!hasLoaded)
                return;

            if (m_selectChanged)
            {
				LoadModel ();
                // Each role carries its own rename permission, so the rename button is shown or
                // hidden again on every selection change.
                if (m_playerInfoList[m_selectPlayerIndex].m_canRename)
                {
                    m_reNameBtn.gameObject.SetActive(true);
                }
                else
                {
                    m_reNameBtn.gameObject.SetActive(false);
                }
                m_selectChanged = false;		
			}

			if (m_playerModel != null)
			{ 	
				// Forwards the frame tick to the preview model while one exists.
				m_playerModel.Update();
			}
		}

		void InitEvent()
		{
			UIEventListener.Get(m_backLogin).onClick +=OnClick_BackLogin;
			UIEventListener.Get(m_createPlayer).onClick +=OnClick_CreateNewPlayer;
			UIEventListener.Get(m_enterGame).onClick +=OnClick_EnterGame; 
			UIEventListener.Get(m_deletePlayer).onClick +=OnClick_DeletePlayer;
            UIEventListener.Get(m_reNameBtn).onClick += OnClick_ReName;
		}
	
		void InitPlayerInfoList()
		{
			// Rebuilds the slot list from scratch: every existing child is hidden first, then only
			// the needed ones are reactivated or cloned.
			for(int i =0;i<m_playerInfoListTrans.childCount;i++)
			{
				m_playerInfoListTrans.GetChild(i).gameObject.SetActive(false);
			}

			Transform trans = null;
			// The loop runs one step past the last role to produce the create slot; with 2 roles,
			// slots 0 and 1 show icon and level and slot 2 shows Add.
			for(int i = 0;i <=m_playerInfoList.Count;i++)
			{
				if(i<m_playerInfoListTrans.childCount)
				{
					trans = m_playerInfoListTrans.GetChild(i);
					trans.gameObject.SetActive(true);
				}else
				{
					// When there are more slots than children, a copy of m_playerInfoClone is made
					// under the list and reset.
					trans = (Instantiate(m_playerInfoClone,m_playerInfoListTrans) as GameObject).transform;	
					Common.UnityUtils.Reset(trans);
				}
				Transform add 	= trans.Find("Add");
				Transform icon 	= trans.Find("Icon");
				Transform level	= trans.Find("Level");
				
				bool isNotAdd = (i<m_playerInfoList.Count);
				add.gameObject.SetActive(!isNotAdd);
				icon.gameObject.SetActive(isNotAdd);
				level.gameObject.SetActive(isNotAdd);


				if(isNotAdd)
				{
					icon.GetComponent<UISprite>().spriteName = PlayerCareer.GetCareerIcon((int)m_playerInfoList[i].m_career,true);
					icon.Find("Check").GetComponent<UISprite >().spriteName = PlayerCareer.GetCareerIcon((int)m_playerInfoList[i].m_career);
					level.GetComponent<UILabel>().text = m_playerInfoList[i].m_level.ToString();
					// The slot index is stored on the icon so OnClick_SelectPlayer can tell which
					// role was clicked.
					UIEventListener.Get(icon.gameObject).parameter = i;
					UIEventListener.Get(icon.gameObject).onClick += OnClick_SelectPlayer;

				}else
				{
					// The create slot is offered only while fewer than 4 roles exist; with 4 roles
					// the fifth slot is hidden.
					if (m_playerInfoList.Count < 4)
					{
						trans = trans.Find("Level");
						trans.gameObject.SetActive(false);
						UIEventListener.Get(add.gameObject).onClick	+=OnClick_CreateNewPlayer; 
					}else
					{
						trans.gameObject.SetActive(false);
					}
				}
			}
			// The grid and scroll view are laid out again after slots were shown, hidden or added.
			m_playerInfoListTrans.GetComponent<UIGrid>().Reposition();
			(m_playerInfoListTrans.GetComponent<UIScrollView>()).ResetPosition();

            // Restores the last entered role; a stored index that no longer fits, for example 3
            // after deleting down to 2 roles, falls back to 0.
            m_selectPlayerIndex = PlayerPrefs.GetInt(m_lastSelectPlayer, 0);
			if(m_selectPlayerIndex <0||m_selectPlayerIndex>=m_playerInfoList.Count)
			{
				m_selectPlayerIndex = 0;
			}
			// Checks the icon toggle of the restored slot so the list marks it; with an empty
			// list, index 0 is the create slot.
			Transform StartTransform = m_playerInfoListTrans.GetChild(m_selectPlayerIndex);
			if(StartTransform != null)
			{
					Transform StartToggle = StartTransform.Find("Icon");
                if(StartToggle != null)
                {
                    StartToggle.GetComponent<UIToggle>().value = true; 
                }
			}

			LoadModel ();
		}
	
		void LoadModel()
		{
			// The previous model is always destroyed first, so at most one preview exists; the
			// name label stays hidden unless the index points at a real role.
			if(m_playerModel != null)
			{
				m_playerModel.Destroy();
				m_playerModel = null;
			}
			m_playerName.gameObject.SetActive(false);
			if(m_playerInfoList!=null && m_selectPlayerIndex >= 0 && m_selectPlayerIndex < m_playerInfoList.Count)
			{
				// A new random rest animation is chosen on every load.
				m_playerModel = new PlayerSkinUI(m_playerInfoList[m_selectPlayerIndex],LayerUtils.UIRole,m_normalAnim_rest[m_rand.Next(0,m_normalAnim_rest.Length)]);
				m_playerModel.SetModelParent(m_point,m_dragModel, m_modelAngle,m_modelScale);
				m_playerName.gameObject.SetActive(true);
				m_playerName.text = m_playerInfoList[m_selectPlayerIndex].m_name;
			}
			// UpdateButton runs after each load and reconciles the buttons and the index with the
			// current list size.
			UpdateButton ();
		}
		
		//切换玩家信息时调用函数
		void OnClick_SelectPlayer(GameObject go)
		{
			// Reads the index stored on the icon in InitPlayerInfoList; clicking the role that is
			// already selected does nothing.
			int index = (int)UIEventListener.Get(go).parameter;	
			if(index > m_playerInfoList.Count || index == m_selectPlayerIndex)
			{	
				return;
			}
			m_selectPlayerIndex = index;
			m_selectChanged = true;

		}
		
		void OnClick_BackLogin(GameObject go)
		{
				// Acts only when a login server is selected, and only by setting a flag on the
				// current SelectPlayerState; the cast yields null when another state is current.
				if(LoginLogic.Instance.loginInfo.selectedLSInfo != null )
				{
					SelectPlayerState  state = GameSceneManager.curScene.GetCurrentState() as SelectPlayerState ;
					if(state != null)
					{
						state.login_state = true;
					}
				}
		}
		
		void OnClick_CreateNewPlayer(GameObject go)
		{
				if(LoginLogic.Instance.loginInfo.selectedLSInfo != null )
				{
					SelectPlayerState  state = GameSceneManager.curScene.GetCurrentState() as SelectPlayerState ;
					if(state != null)
					{
						state.create_state = true;
					}
				}
			// The panel closes whether or not the flag could be set.
			Close ();
		}
	
		public void OnClick_EnterGame(GameObject go)
		{
			// -1 means there is no role to enter with, so a prompt is shown instead of sending
			// anything.
			if(m_selectPlayerIndex == -1)
			{
				Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt,TextManager.GetText_S(TextDef.select_a_role),null,null,0,MsgPriority.Low);
				return;
			}
			
            // Saved before the request, so the next visit to this screen starts on this role.
            PlayerPrefs.SetInt(m_lastSelectPlayer, m_selectPlayerIndex);

            var _playerData = m_playerInfoList[m_selectPlayerIndex];
            Database.Cfgmapsetting mapSettingInDatabase = Database.Cfgmapsetting.Get((int)_playerData.m_mapID);
            Database.Cfgmapsetting oldMapSettingInDatabase = Database.Cfgmapsetting.Get((int)_playerData.m_oldMapID);
            Database.Cfgmapsetting mapSetting = null;

            // With both map IDs known, the current map is used only if its type is Map, otherwise
            // the old map; with only one known, that one is used.
            if (mapSettingInDatabase != null && oldMapSettingInDatabase != null)
            {
                if (mapSettingInDatabase.GetMapType() == Database.TMapType.Map)
                    mapSetting = mapSettingInDatabase;
                else
                    mapSetting = oldMapSettingInDatabase;
            }
            else
            {
                mapSetting = (mapSettingInDatabase != null) ? mapSettingInDatabase : oldMapSettingInDatabase;
            }

            // The enter request is sent only when no map setting was found or the scene asset
            // passes CheckSceneAssetFile; otherwise the click has no effect here. The server's
            // answer is handled in On_ChangeMap.
            if (mapSetting == null || ResourcePatch.CheckSceneAssetFile(mapSetting.id, mapSetting.GetLevelName()))
            {
                PreloadFlag.Clear();

                if (_playerData != null)
                {
                    PelnoTra.SkillComponent.autoDefaultSkillRoleId = _playerData.m_roleID;
                    LoginLogic.Instance.SendEnterGameMessage(_playerData.m_roleID);
                    PlatformInterface.LogMark(PlatformInterface.LogMarkType.LM_EnterGame);
                }
            }
        }
	
		private void OnClick_DeletePlayer(GameObject go)
		{
            // Opens the delete panel for the selected role and relies on m_selectPlayerIndex being
            // valid; UpdateButton hides this button when the list is empty.
            DeletePlayerPanel.Open (m_playerInfoList [m_selectPlayerIndex]);
		}

        private void OnClick_ReName(GameObject go)
        {
            // Opens the rename panel with the role ID of the selected entry.
            ReNamePanel.Open(m_playerInfoList[m_selectPlayerIndex].m_roleID);
        }
	
		//初始化按钮状态
		void UpdateButton()
		{
			// After a deletion, an index past the end, for example 2 in a list of 2, is reset to
			// 0; an empty list hides delete and enter.
			int count = m_playerInfoList.Count;
			if(count == 0)
			{
				m_deletePlayer.gameObject.SetActive(false);
				m_enterGame.gameObject.SetActive(false);
                m_selectPlayerIndex = -1;
                return;
			}
	
			m_deletePlayer.gameObject.SetActive(true);
			m_enterGame.gameObject.SetActive(true);
			m_selectPlayerIndex = (m_selectPlayerIndex >= count) ? 0 : m_selectPlayerIndex;
	
		}
	
		//删除玩家信息
		private void DeletePlayer(int index)
		{
			// Ignores -1 and any index past the end of the list.
			if(index!=-1 && index < m_playerInfoList.Count)
			{
				m_playerInfoList.RemoveAt(index);
			}
		}

		//设置界面显示某角色数据
		void InitViewByIndex(int index)
		{
			List<GameObject> gameObjList =	new List<GameObject>();
			// Fills the slot at a valid index with the career icon, the name, and the level
			// followed by the localized level text.
			if(index >=0 && index < m_playerInfoList.Count)
			{
				Transform trans = m_playerInfoListTrans.GetChild(index);
				if(trans!=null)
				{
					trans.transform.parent.gameObject.SetActive(true);
				}
				UISprite careerIcon = trans.FindChild("CareerIcon").GetComponent<UISprite>();
				if(careerIcon != null)
				{
					careerIcon.spriteName = PlayerCareer.GetCareerIcon((int)m_playerInfoList[index].m_career,true);
					gameObjList.Add(trans.FindChild("CareerIcon").gameObject);
				}
				
				gameObjList.Add(trans.FindChild("Select").gameObject);
				
				UILabel name = trans.FindChild("Name").GetComponent<UILabel>();
				if(name != null)
				{
					name.text = m_playerInfoList[index].m_name;
					gameObjList.Add(trans.FindChild("Name").gameObject);
				}
				
				UILabel level = trans.FindChild("Level").GetComponent<UILabel>();
				if(level != null)
				{
					level.text = m_playerInfoList[index].m_level.ToString()+TextManager.GetText_S(TextDef.level);
					gameObjList.Add(trans.FindChild("Level").gameObject);
				}
	
			}
		}
	//↓-----功能函数-----↓//	
	
		//发送删除角色消息
		private void SendDeleteRoleMessage()
		{
			// Sends a delete request for the selected role only when the index is valid; the reply
			// comes back through OnPS2U_DeletePlayerResult.
			if(m_playerInfoList!=null && m_selectPlayerIndex >= 0 && m_selectPlayerIndex < m_playerInfoList.Count)
			{
				Network.Messages.U2GS_RequestDeletePlayer deleteMsg = new U2GS_RequestDeletePlayer();
				deleteMsg.m_roleID = m_playerInfoList[m_selectPlayerIndex].m_roleID;
				
				Network.Networker.Instance.SendMessage(deleteMsg);
			}
		}
	
	//↓-----网络交互-----↓//	
	
		//注册返回服务器消息
		private void RegisterMessage() 
		{
			// Each pair binds a server message type to a handler on this panel; the registration
			// stays active until DestoryMsg disposes it.
			m_msgReg = new NetMessageReg(new KeyValuePair<Network.Messages.MessageType,NetMessageHandler>[]{

				NetMessageReg.MakePair(Network.Messages.MessageType.MSG_GS2U_DeletePlayerResult,				new NetMessageHandler(OnPS2U_DeletePlayerResult)),
				NetMessageReg.MakePair(Network.Messages.MessageType.MSG_GS2U_ChangeNameResult,             new NetMessageHandler(OnPS2U_ReceiveRenameMsg)),
                NetMessageReg.MakePair(Network.Messages.MessageType.MSG_Any_ChangeMap, new NetMessageHandler(On_ChangeMap))
            });
		}
		//销毁返回服务器消息
		private void DestoryMsg()
		{
			if(m_msgReg!=null)
			{
			    m_msgReg.Dispose();
				m_msgReg = null;
			}
		}
	
		//删除角色回复
		private void OnPS2U_DeletePlayerResult(Network.Messages.BaseMessage msg)
		{

			Network.Messages.GS2U_DeletePlayerResult info = msg as Network.Messages.GS2U_DeletePlayerResult;
			// A nonzero role ID counts as success. The entry removed is the one at the current
			// selection, not one found by m_roleID, so the selection must still be the deleted
			// role when the reply arrives. The rebuild then re-reads the saved index and reloads
			// the model.
			if(info.m_roleID != 0)
			{
				LoginModuleEx.OnDeleteRole(info.m_roleID);
				DeletePlayer(m_selectPlayerIndex);
				InitPlayerInfoList();
			}else if (info.m_errorCode != 0)
			{
				ButtonInformation button = new ButtonInformation();
				button.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
				button.buttonFunc = null;
				
				string errorInfo;
				int strid;
				GameLogic.ErrorCode.GetCodeDesc(info.m_errorCode, out errorInfo, out strid);
				
				Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg,errorInfo,button,null,0,MsgPriority.Low);
				
			}
		}
 
        private void OnPS2U_ReceiveRenameMsg(BaseMessage baseMsg)
        {
            GS2U_ChangeNameResult renameInfo = baseMsg as GS2U_ChangeNameResult;
            if (renameInfo != null)
            {
                if (renameInfo.m_roleID != 0)//重命名成功
                {
                    // Renames the selected entry and clears its m_canRename, then hides the rename
                    // button and refreshes the slot.
                    UserPlayerData playerData = ResetPlayerDataOfRoleId(renameInfo.m_roleID, renameInfo.m_name);
                    if (playerData != null)
                    {
                        SetReNameBtnState(playerData);
                        InitViewByIndex(m_selectPlayerIndex);

                    }
                }
                else//重命名失败
                {
                    string errorText;
                    int strid;
                    // A dialog is shown only when GetCodeDesc resolves the code.
                    if (GameLogic.ErrorCode.GetCodeDesc((int)renameInfo.m_errorCode, out errorText, out strid))
                    {
                        ButtonInformation button = new ButtonInformation();
                        button.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
                        button.buttonFunc = null;

                        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, errorText, button, null, 0, MsgPriority.Low);

                    }
                    else
                    {
                        //这个报错是为了方便程序员查找服务器出错的原因，文本不会显示给玩家看的
                        ULogFile.sharedInstance.LogErrorEx<uint>("{0} is not exist in ErrorCode!", renameInfo.m_errorCode);
                    }
                }
            }

        }

        /// <summary>
        /// Writes the new name into the entry at the current selection, not one looked up by
        /// roleId, and marks it as no longer renamable. Returns null when the list or that entry is
        /// null.
        /// </summary>
        private UserPlayerData ResetPlayerDataOfRoleId(ulong roleId, string roleName)
        {
            UserPlayerData result = null;
            if (m_playerInfoList != null && m_playerInfoList[m_selectPlayerIndex] != null)
            {
                
                    UserPlayerData playerData = m_playerInfoList[m_selectPlayerIndex];
                    playerData.m_name = roleName;
                    playerData.m_canRename = false;
                    result = playerData;
            }
            return result;
        }

        private void SetReNameBtnState(UserPlayerData playerData)
        {
            // Acts only when the given data belongs to the selected role, matched by m_roleID.
            if (playerData != null && m_playerInfoList != null && m_playerInfoList[m_selectPlayerIndex] != null
                && m_playerInfoList[m_selectPlayerIndex].m_roleID == playerData.m_roleID)
            {
                if (playerData.m_canRename)
                {
                    m_reNameBtn.gameObject.SetActive(true);
                }
                else
                {
                    m_reNameBtn.gameObject.SetActive(false);
                }
            }
        }

        private void On_ChangeMap(Network.Messages.BaseMessage msg)
        {
            Network.Messages.Any_ChangeMap response = msg as Network.Messages.Any_ChangeMap;
            // Ignored when no role is selected, because every step below reads the selected entry.
            if (response != null && m_selectPlayerIndex != -1)
            {
                // A map ID found in the map config is handed to the current SelectPlayerState as
                // enterMapID.
                if (Database.Cfgmapsetting.Get((int)response.m_mapId) != null)
                {
                    SelectPlayerState state = GameSceneManager.curScene.GetCurrentState() as SelectPlayerState;
                    if (state != null)
                    {
                        state.enterMapID = (int)response.m_mapId;
                    }
                }
                // Resets login data, then stores the selected role's career, role ID and level for
                // the upcoming map load.
                PanelLogicManager.Instance.EnterToLoginInitData();
                // The career value is cast to float for SavePlayerSettings.
                PlayerSetting.SavePlayerSettings(GamePlayerSettings.Player_Class, (float)m_playerInfoList[m_selectPlayerIndex].m_career);
                PelnoTra.LPersistentData.lpRoleId = m_playerInfoList[m_selectPlayerIndex].m_roleID;
                SceneLoadingState.SetfirstTimeToMap(false, 0, (int)response.m_mapId, m_playerInfoList[m_selectPlayerIndex].m_level);
            }
        }
	} 
