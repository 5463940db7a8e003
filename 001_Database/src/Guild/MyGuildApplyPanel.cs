/*
 * Shows the player's own guild summary with its list of pending join applications, and lets the
 * viewer accept or refuse applicants one at a time or all at once. Open reuses an existing
 * instance or loads the prefab, and OnUIResLoaded then binds the widgets and handlers, requests
 * the application list and draws what GuildManager currently holds. Each accept or refuse sends a
 * U2GS_DealRequestJoin and removes the applicants from GuildManager's local list before redrawing,
 * without waiting for a reply. Closing the panel clears the cached member list and asks the server
 * again for member page 1 and the application list.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Locale;

using Network.Messages;
using Network;
using Common;


namespace Guild
{
	public   class MyGuildApplyPanel: UIScene
	{
 
		private        UISprite spIcon ;        // 帮派旗帜图标
		private        UILabel lblName ;        // 帮派名字
		private        UILabel lblMoney ;       // 帮派资金
 
 
		
		private        UILabel lblLiveness ;    // 活跃度
		private        UILabel lblNum ;         // 成员数量
		private        UILabel lblDesc ;        // 宗旨描述
		private        UILabel lblLv ;          // 帮派等级
 
		/// <summary>
		/// Child 0 of this node is also the template that GetListChild clones for extra rows, so
		/// the prefab must hold at least one row.
		/// </summary>
		private        Transform transListRoot ; // 成员列表根节点
		 
		private        GameObject btnRecruit ;     // 一键招募按钮

		/// <summary>
		/// Set in OnUIResLoaded, and UpdateUI reads the application list through it, so UpdateUI
		/// must not run before that.
		/// </summary>
		private        GuildManager mgr ;

		public static MyGuildApplyPanel Open() 
        {
			// When an instance is found, it is only set active again; the prefab path is loaded
			// only when none exists.
			var panel = Common.UIManager.Instance.FindUISceneByType<MyGuildApplyPanel>( false ) ;
			
			if( panel == null ) 
            {
				panel = Common.UIManager.Instance.OpenScene<MyGuildApplyPanel>( "UI/Panel/Guild/MyGuildApplyPanel", true, true );
			}
			else
			{
				panel.gameObject.SetActive(true);
			}
			
			return panel ;
			
		}
 
 
 
		protected override void OnUIResLoaded()
		{
			mgr = Singleton<GuildManager>.Instance ;
			spIcon  = rootTransform.Find( "Top/SpLogo" ).GetComponent<UISprite>() ;
			// 帮派名称
			lblName = rootTransform.Find( "Top/LblName" ).GetComponent<UILabel>() ;
			// 帮派等级
			lblLv = rootTransform.Find( "Top/LblLV" ).GetComponent<UILabel>() ;
			// 帮派财富
			lblMoney = rootTransform.Find( "Top/LblMoney" ).GetComponent<UILabel>() ;
			// 活跃度
			lblLiveness = rootTransform.Find( "Top/LblLiveness" ).GetComponent<UILabel>() ;
			// 帮派人数
			lblNum = rootTransform.Find( "Top/LblNum" ).GetComponent<UILabel>() ;
			// 备注
			lblDesc = rootTransform.Find( "Top/LblDesc" ).GetComponent<UILabel>() ;
			// 成员列表根节点
			transListRoot = rootTransform.Find( "List/List" ) ;
			// 一键招募按钮
			btnRecruit = rootTransform.Find( "BtnRecruit" ).gameObject ;

			// 点击按钮
			UIEventListener.Get( btnRecruit ).onClick = this.ClickRecruit;
 
			// 招募按钮显示
			btnRecruit.SetActive( Singleton<GuildManager>.Instance.selfGuildLevel >= 3 ) ;

			// 更改宣言
			UIEventListener.Get( rootTransform.Find( "Top/LblDesc" ).gameObject ).onClick = delegate(GameObject _go) 
            {
				// 团长权限
				if( Singleton<GuildManager>.Instance.guildTitle != (int) GuildMemberDuties.GuildChief )
					return ;
 
				ChangeGuildNoticePanel.Open() ;

			};


			UIEventListener.Get( rootTransform.Find( "BtnAgreeAll" ).gameObject ).onClick = delegate(GameObject _go) 
            {
				// With no applicants, nothing is sent.
				if( Singleton<GuildManager>.Instance.listGuildApplyMemberInfo.Count <= 0 ) 
					return ;

				U2GS_DealRequestJoin msg = new U2GS_DealRequestJoin() ;
				msg.m_guildID = Singleton<GuildManager>.Instance.guildID ;
				// All pending applicant ids go in one message, with m_agree 1 in the accept-all
				// handler and 0 in the refuse-all handler.
				msg.m_roleIDs = Singleton<GuildManager>.Instance.GetApplyMemberIds() ;
				msg.m_agree = 1 ;
				Networker.Instance.SendMessage( msg ) ;
 
				// The local list is emptied right after sending, so the following UpdateUI hides
				// every row.
				Singleton<GuildManager>.Instance.ClearApplyMember();

				// 更新界面
				UpdateUI() ;
			};


			UIEventListener.Get( rootTransform.Find( "BtnRefuseAll" ).gameObject ).onClick = delegate(GameObject _go) 
            {
				if( Singleton<GuildManager>.Instance.listGuildApplyMemberInfo.Count <= 0 ) 
					return ;

				U2GS_DealRequestJoin msg = new U2GS_DealRequestJoin() ;
				msg.m_guildID = Singleton<GuildManager>.Instance.guildID ;
				msg.m_roleIDs = Singleton<GuildManager>.Instance.GetApplyMemberIds() ;
				msg.m_agree = 0 ;
				Networker.Instance.SendMessage( msg ) ;

				Singleton<GuildManager>.Instance.ClearApplyMember();

				// 更新界面
				UpdateUI() ;
			};
 
			UIEventListener.Get( rootTransform.Find( "BtnReturn" ).gameObject ).onClick = delegate(GameObject _go) 
            {
				// The return button and the close button below run the same steps: close, drop the
				// cached members, then request member page 1 and the application list.
				Common.UIManager.Instance.CloseScene( this, true ) ;
                Singleton<GuildManager>.Instance.listGuildMemberInfo.Clear();

				var req = new U2GS_RequestLookMemberList();
				req.m_requestPageNumber = 1 ;
				Networker.Instance.SendMessage( req ) ;

				var req2 = new U2GS_RequestJoinGuildList() ;
				Networker.Instance.SendMessage( req2 ) ;
			};
			
			UIEventListener.Get(rootTransform.Find("Static/ButtonClose").gameObject).onClick = delegate(GameObject _go) 
			{
				Common.UIManager.Instance.CloseScene(this, true);
                Singleton<GuildManager>.Instance.listGuildMemberInfo.Clear();

				var req = new U2GS_RequestLookMemberList();
				req.m_requestPageNumber = 1;
				Networker.Instance.SendMessage(req);

				var req2 = new U2GS_RequestJoinGuildList();
				Networker.Instance.SendMessage(req2);
			};

			// UpdateUI runs straight after this request is sent, so it draws the list GuildManager
			// already holds.
			U2GS_RequestJoinGuildList pMsgReq = new U2GS_RequestJoinGuildList();
			Networker.Instance.SendMessage( pMsgReq ) ;
			UpdateUI() ;
		}

        public void UpdateUI()
        {
            // 顶部UI
            UpdateTopUI();

            // 成员列表
            GuildApplyMemberInfo item;
            // Row i shows applicant i. GetListChild adds rows as needed, and because i rises by
            // one each time, a new row is always appended at the end.
            for (int i = 0; i < mgr.listGuildApplyMemberInfo.Count; ++i)
            {
                item = mgr.listGuildApplyMemberInfo[i];

                Transform trans = GetListChild(i);
                trans.gameObject.SetActive(true);

                // 名字
				trans.Find("Lbl1").GetComponent<UILabel>().text = item.m_roleName;
                // 战力、等级
                trans.Find("Lbl4").GetComponent<UILabel>().text = item.m_combatNum.ToString();
                trans.Find("Head/lv").GetComponent<UILabel>().text = item.m_playerLevel.ToString();
				InitHead( item.m_race, item.m_sex, (int)item.m_career, (int)item.m_head, item.m_roleID, trans.Find("Head/Sprite").GetComponent<UISprite>(), trans.Find("Head/HeadTexture").GetComponent<UITexture>() ) ;
				
				// The role id is boxed into each button's parameter and unboxed as ulong in
				// OnClickAgree and OnClickRefuse.
				UIEventListener l0 = UIEventListener.Get( trans.Find("BtnOk").gameObject ) ;
				l0.onClick = OnClickAgree ;
				l0.parameter = item.m_roleID ;
				
				UIEventListener l1 = UIEventListener.Get( trans.Find("BtnNo").gameObject ) ;
				l1.onClick = OnClickRefuse ;
				l1.parameter = item.m_roleID ;
            }

            // 隐藏多余的UI
            for (int i = mgr.listGuildApplyMemberInfo.Count; i < transListRoot.childCount; ++i)
            {
                transListRoot.GetChild(i).gameObject.SetActive(false);
            }
        }
        public void UpdateTopUI()
        {
            GuildManager guild = Singleton<GuildManager>.Instance;
            // 旗帜图标
            spIcon.spriteName = "ArmySign_" + guild.denoter;

            // 帮派名称
            lblName.text = guild.guildName;

            // 帮派财富
            lblMoney.text = guild.resource.ToString();

            //活跃度
            lblLiveness.text = guild.liveness.ToString();

            // 帮派人数
            lblNum.text = guild.memberNumber + "/" + guild.maxMemberNumber;

            // 备注
            lblDesc.text = guild.notice;
            // 帮派等级
            lblLv.text = guild.guildLevel.ToString();
        }
 
		/// <summary>
		/// Returns the existing child at the index, or clones child 0 and places the clone 97 units
		/// further down per index. For index 3 the clone sits at y = -291.
		/// </summary>
		Transform GetListChild( int index )
		{
			if( transListRoot.childCount > index )
			{
				return transListRoot.GetChild( index ) ;
			}
			Transform t =  GameObject.Instantiate( transListRoot.GetChild( 0 ) ) as Transform ;
			t.parent = transListRoot ;
			t.localScale = Vector3.one ;
			t.localPosition = new Vector3( 0, -index * 97, 0 ); 
			return t ;
		}
		
		// 同意
		private void OnClickAgree( GameObject go )
		{
			// Unboxes the ulong that UpdateUI stored on this button.
			ulong id = ( ulong )(  go.GetComponent<UIEventListener>().parameter ) ;
			
			U2GS_DealRequestJoin msg = new U2GS_DealRequestJoin() ;
			msg.m_guildID = Singleton<GuildManager>.Instance.guildID ;
			var list = new List<ulong>() ;
			list.Add( id ) ;
			msg.m_roleIDs = list ;
			msg.m_agree = 1 ;
			Networker.Instance.SendMessage( msg ) ;
 
			// After the local removal, the redraw shifts the remaining applicants up one row and
			// hides the last row.
			Singleton<GuildManager>.Instance.RemoveApplyMember( id );
			
			// 更新界面
			UpdateUI() ;
		}
 
 
		// 拒绝
		private void OnClickRefuse( GameObject go )
		{
			// The same flow as OnClickAgree, but it sends m_agree 0.
			ulong id = ( ulong )(  go.GetComponent<UIEventListener>().parameter ) ;
			
			U2GS_DealRequestJoin msg = new U2GS_DealRequestJoin() ;
			msg.m_guildID = Singleton<GuildManager>.Instance.guildID ;
			var list = new List<ulong>() ;
			list.Add( id ) ;
			msg.m_roleIDs = list ;
			msg.m_agree = 0 ;
			Networker.Instance.SendMessage( msg ) ;

			Singleton<GuildManager>.Instance.RemoveApplyMember( id );
			
			// 更新界面
			UpdateUI() ;
		}
 
 
		private void ClickRecruit( GameObject obj )
		{
		
			// 建设度满足才能招募
			if( Singleton<GuildManager>.Instance.selfGuildLevel < 3 ) 
				return ;
			
			// 判断CD
			if( Singleton<GuildManager>.Instance.recruitCD > 0 ) 
			{
				// While the cooldown is running, only a prompt is shown and no request is sent.
				Singleton<SinglePanelMgr>.Instance.MessagePanel( MsgType.SystemPrompt, TextManager.GetText_S( TextDef.I_1 ), null, null, 0, MsgPriority.Low, true, true);
				return;
			}

			U2GS_OneKeyRecruit_Request req = new U2GS_OneKeyRecruit_Request() ;
			Networker.Instance.SendMessage( req ) ;
			
		}
		
		/// <summary>
		/// Scans the rows for the first one whose own listener parameter equals the id. It shows
		/// the downloaded head picture there, or falls back to the sprite when none is available,
		/// and stops after that row.
		/// </summary>
		private void OnPicDownloadHandler( ulong id )
		{
			Transform trans = null ;
			ulong bindID ;
			
			for( int i=0; i < transListRoot.childCount; i++ )
			{
				trans = transListRoot.GetChild( i ) ;
				if( trans == null )
					continue ;
				
				// This reads the listener on the row object itself, not the BtnOk or BtnNo
				// listeners that UpdateUI fills.
				bindID = ( ulong ) UIEventListener.Get( trans.gameObject ).parameter ;
				if( id == bindID ) 
				{
					Texture2D headTexture = Singleton<Friends.RoleHeadPicManager>.Instance.GetRoleHeadPic( id, true, true ) ;
					UITexture headTex = trans.Find("Head/HeadTexture").GetComponent< UITexture >() ;
					GameObject headSprite = trans.FindChild( "Head/Sprite" ).gameObject ;

					if( headTexture != null && headTex != null )
					{
						headSprite.SetActive( false ) ;
						headTex.gameObject.SetActive( true ) ;
						headTex.mainTexture = headTexture ;
					}
					else
					{
						headSprite.SetActive( true ) ;
						headTex.gameObject.SetActive( false ) ;
					}
					
					return ;
				}
			}
		}

		private void InitHead( int race, int sex, int career, int head, ulong roleID, UISprite icon, UITexture headTex )
		{
			// The sprite icon is always set first, so it is ready as the fallback whenever no
			// picture is cached.
			PlayerCareer.SetHeadIcon( race, sex, career, head, icon ) ;
			
			// When a head picture for the role is available, it replaces the sprite. Otherwise the
			// sprite shows and the texture is hidden.
			Texture2D headTexture = Singleton<Friends.RoleHeadPicManager>.Instance.GetRoleHeadPic( roleID, true, true ) ;
			if( headTexture != null )
			{
				icon.gameObject.SetActive( false ) ;
				headTex.gameObject.SetActive( true ) ;
				headTex.mainTexture = headTexture ;
			}
			else
			{
				icon.gameObject.SetActive( true ) ;
				headTex.gameObject.SetActive( false ) ;
			}
		}
		
		/// <summary>
		/// Does no cleanup when the panel is destroyed.
		/// </summary>
		protected override void OnPreDestroy() 
		{
		}
	}
}
