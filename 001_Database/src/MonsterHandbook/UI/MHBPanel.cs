/*
 * Hosts the monster handbook screen as a UI scene and builds its seven areas once the prefab has
 * loaded. OpenByNet only asks the manager for handbook data. Open hides the main panel's
 * bottom-left functions and reuses an existing panel before loading a new one, and Close closes
 * the panel if one is found. On destroy, every registered area is disposed through
 * MHBUIBase.CloseAllUIArea, which releases cameras, skins, coroutines and event subscriptions.
 */
namespace MonsterHandbook.UI
{
	using UnityEngine;
	using PelroTo;
	using PelnoTra;
	using Common;
	using Database;
	using MonsterHandbook.Model;
	using Network.Messages;

	public class MHBPanel : UIScene
	{
		/// <summary>
		/// 界面打开
		/// 发起网络请求
		/// </summary>
		public static void OpenByNet()
		{
			((IMonsterHandbookMgr)MonsterHandbookMgr.Instance).RequestMHBData();
		}

		/// <summary>
		/// 界面打开
		/// 
		/// 加载界面
		/// 操作关闭掉底部功能
		/// </summary>
		public static MHBPanel Open()
		{       
			MainPanel mp = Common.UIManager.Instance.FindUISceneByType<MainPanel>( false );
			if(mp != null)
			{
				mp.CloseBottomLeftFunc( false );
			}

			// The panel is loaded from its prefab path only when no instance is found, so repeated
			// calls return the same panel.
			MHBPanel MHBPanel = Common.UIManager.Instance.FindUISceneByType<MHBPanel>( true );
			if(MHBPanel == null)
			{
				MHBPanel = Common.UIManager.Instance.OpenScene<MHBPanel>( "UI/Panel/MonsterHandbook/MHBPanel", true, false );
			}
			return MHBPanel;
		}

		/// <summary>
		/// 关闭界面
		/// </summary>
		public static void Close()
		{
			MHBPanel container = Common.UIManager.Instance.FindUISceneByType<MHBPanel>( false );
			if(container != null)
			{
				Common.UIManager.Instance.CloseScene( container, true );
			}
		}

		#region overrides

		public override UISceneType sceneType { get { return UISceneType.Normal; } }

		/// <summary>
		/// 设置UI初始化
		/// </summary>
		protected override void OnUIResLoaded()
		{
			base.OnUIResLoaded();

			// Each area constructor registers itself in MHBUIBase's shared table under its type,
			// so areas can reach one another through GetUIArea. MHBLeftUpward and MHBLeftBotton
			// are created before MHBRight, whose item selection calls into them.
			mMHBLeftUpward = new MHBLeftUpward( rootTransform.FindChild( "LeftUpward" ), rootTransform );
			mMHBLeftBotton = new MHBLeftBotton( rootTransform.FindChild( "LeftBotton" ), rootTransform );
			mMHBRight = new MHBRight( rootTransform.FindChild( "Right" ), rootTransform );
			mMHBAt = new MHBAtt( rootTransform.FindChild( "AttNode" ), rootTransform );
			mMHBRp = new MHBRewardProcess( rootTransform.FindChild( "RewordProcess" ), rootTransform );
			mMHBUtips = new MHBUnlockTips( rootTransform.FindChild( "UnlockTips" ), rootTransform );
			mMHBProcess = new MHBProcess( rootTransform.FindChild( "Process" ), rootTransform );

			UIEventListener.Get( rootTransform.FindChild( "Back/Close" ).gameObject ).onClick = ( obj ) =>
				{
					Close();
				};
		}

		protected override void OnStart()
		{
			base.OnStart();
		}

		protected override void OnPreDestroy()
		{
			base.OnPreDestroy();
			// Disposes every area and empties the shared table, so a reopened panel registers
			// fresh areas instead of reaching ones bound to destroyed objects.
			MHBUIBase.CloseAllUIArea();
		}

		public override void OnUpdate()
		{
			base.OnUpdate();
		}
		#endregion

		/// <summary>
		/// 开启地图统计
		/// </summary>
		/// <param name="cfg"></param>
		public void OpneMHBProcess( Cfgmapsetting cfg )
		{
			// mMHBProcess is null until OnUIResLoaded has run, so calls made before the prefab
			// finishes loading are ignored.
			if(mMHBProcess != null)
			{
				mMHBProcess.Open( cfg );
			}
		}

		MHBLeftUpward mMHBLeftUpward;
		MHBLeftBotton mMHBLeftBotton;
		MHBRight mMHBRight;
		MHBAtt mMHBAt;
		MHBRewardProcess mMHBRp;
		MHBUnlockTips mMHBUtips;
		MHBProcess mMHBProcess;
	}

}
