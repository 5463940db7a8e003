/*
 * Base for the handbook's screen areas. It keeps a static table of live areas keyed by type, so
 * sibling areas can find each other through GetUIArea. Each area also owns named coroutines run on
 * Common.Root.coro, and starting one under an existing name stops the old one. Dispose stops those
 * coroutines, drops the area from the table and calls the Release hook that subclasses override to
 * free their own resources; CloseAllUIArea does this for every registered area.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using MonsterHandbook.Model;
using Locale;
using Database;
using Common;

namespace MonsterHandbook.UI
{
	internal class MHBUIBase : IDisposable
	{
		public MHBUIBase( Transform node, Transform closetRoot, eMHBUIType uiType = eMHBUIType.None )
		{

			// Areas built with eMHBUIType.None are not registered, and a second area of the same
			// type replaces the first in the table.
			if(uiType != eMHBUIType.None )
			{
				mUIType = uiType;
				if(mUIDic.ContainsKey( uiType ))
				{
					mUIDic[uiType] = this;
				}
				else
				{
					mUIDic.Add( uiType, this );
				}
			}
			mManager = MonsterHandbookMgr.Instance;
			mRoot = node.gameObject;
		}

		#region static
		public static void CloseAllUIArea()
		{
			if(mUIDic == null)
				return;

			if(mUIDic.Count == 0)
				return;

			// Iterates over a copy because each Dispose removes its own entry from mUIDic, which
			// would break enumeration of the live dictionary.
			List<MHBUIBase> list = new List<MHBUIBase>( mUIDic.Values );
			foreach(var item in list)
			{
				if(item != null)
				{
					item.Dispose();
				}
			}
			mUIDic.Clear();
		}

		/// <summary>
		/// Returns the first registered area of type T, or null when none is registered, for
		/// example after CloseAllUIArea or before that area is constructed.
		/// </summary>
		protected T GetUIArea<T>() where T : MHBUIBase
		{
			foreach(KeyValuePair<eMHBUIType, MHBUIBase> item in mUIDic)
			{
				if(item.Value is T)
				{
					return item.Value as T;
				}
			}
			return null;
		}
		#endregion

		/// <summary>
		/// Keeps at most one running coroutine per name. MHBRight relies on this so that a new
		/// popup choice stops a list that is still being built.
		/// </summary>
		protected void AsynCoroutine( string name, IEnumerator coro )
		{
			if(mAsynDic.ContainsKey( name ))
			{
				Common.Root.coro.StopCoroutine( mAsynDic[name] );
				mAsynDic[name] = Common.Root.coro.StartCoroutine( coro );
			}
			else
			{
				mAsynDic.Add( name, Common.Root.coro.StartCoroutine( coro ) );
			}
		}

		/// <summary>
		/// 设置遮罩
		/// </summary>
		/// <param name="widget"></param>
		protected void SetBackMask( UIWidget widget )
		{
			if(widget == null)
			{
				return;
			}

			// Sizes the widget to the full UI screen at world origin and lets its collider follow,
			// so clicks anywhere outside the panel land on the mask.
			widget.transform.position = Vector3.zero;
			widget.width = GameUtil.GetUIScreenWidth();
			widget.height = GameUtil.GetUIScreenHeight();
			widget.autoResizeBoxCollider = true;
		}

		/// <summary>
		/// 获取解锁奖励
		/// </summary>
		/// <param name="cfg"></param>
		/// <returns></returns>
		protected string GetUnlockRewardStr( Cfgmonster_file cfg )
		{
			// unlock_reward[0] picks the format: type 1 gives "Exp" with element 1, and type 2
			// gives the item name for id element 1 with amount element 2. Any other type, or type
			// 2 with an unknown item, returns an empty string.
			string str = "";
			if(cfg.unlock_reward[0] == 1)
			{
				str = string.Format( "Exp {0}", cfg.unlock_reward[1] );
			}
			if(cfg.unlock_reward[0] == 2)
			{
				Cfgitem item = Cfgitem.Get( cfg.unlock_reward[1] );
				if(item != null)
				{
					str = string.Format( "{0} {1}", item.name, cfg.unlock_reward[2] );
				}
			}
			return str;
		}

		/// <summary>
		/// Maps 1, 3 and 6 to 4, 2 and 3, and every other id to 1. MHBUnlockTips uses the result as
		/// the Cfgitem id for the reward icon.
		/// </summary>
		protected int GetItemID( int id )
		{
			switch(id)
			{
				case 1: return 4;
				case 3: return 2;
				case 6: return 3;
			}
			return 1;
		}

		#region IDisposable Support

		protected virtual void Dispose( bool disposing )
		{
			// disposedValue turns repeated Dispose calls into no-ops, so Release runs once per
			// area.
			if(!disposedValue)
			{
				if(disposing)
				{
					foreach(KeyValuePair<string, Coroutine> item in mAsynDic)
					{
						Common.Root.coro.StopCoroutine( item.Value );
					}
					mAsynDic.Clear();
					if(mUIDic.ContainsKey( mUIType ))
					{
						mUIDic.Remove( mUIType );
					}
				}

				Release();
				disposedValue = true;
			}
		}

		// 添加此代码以正确实现可处置模式。
		public void Dispose()
		{
			// 请勿更改此代码。将清理代码放入以上 Dispose(bool disposing) 中。
			Dispose( true );
			GC.SuppressFinalize( this );
		}

		/// <summary>
		/// 释放
		/// 
		/// 获得第三方资源
		/// </summary>
		protected virtual void Release()
		{

		}

		#endregion

		protected static Dictionary<eMHBUIType, MHBUIBase> mUIDic = new Dictionary<eMHBUIType, MHBUIBase>();      //UI列表
		protected Dictionary<string, Coroutine> mAsynDic = new Dictionary<string, Coroutine>();
		protected GameObject mRoot;
		protected IMonsterHandbookMgr mManager;
		/// <summary>
		/// UI类型
		/// </summary>
		protected eMHBUIType mUIType;
		private bool disposedValue;
	}
}
