/*
 * Builds the right-hand list of the handbook: one group per map from the manager's
 * AllMonsterCollection, each with a header and a grid of monster cells. A popup shows either every
 * map (index 0) or a single one, and each change restarts the RefrashNode coroutine under one
 * name, so an older build is stopped first. Selecting a cell refreshes MHBLeftUpward and
 * MHBLeftBotton, and unlock buttons open MHBUnlockTips and ask the manager to unlock. Manager
 * events update cells and headers in place, and the event subscriptions made in the constructor
 * are removed in Release.
 */
using System.Collections.Generic;
using Common;
namespace MonsterHandbook.UI
{
	using UnityEngine;
	using PelroTo;
	using PelnoTra;
	using Locale;
	using Database;
	using Network.Messages;

	internal class MHBRight : MHBUIBase
	{
		public MHBRight( Transform node, Transform root ) : base( node, root, eMHBUIType.Right )
		{
			// mNodeTem is a template group cloned once per shown map; its local position anchors
			// the first group.
			mNodeParent = node.FindChild( "AllMonsterBook" );
			mNodeTem = node.FindChild( "AllMonsterBook/Node" ).gameObject;

			mPopupList = node.FindChild( "Plot/Name/Bg" ).gameObject.AddComponent<PopupList>();
			mPopupListSelectLabel = GameUtil.GetComponent<UILabel>( node, "Plot/Name/Bg/SelectedSceneName" );
			PopupList();

			// Both handlers read the lookup tables that RefrashNode fills.
			mManager.UnLockEvent += MManager_UnLockEvent;
			mManager.CanUnLockEvent += MManager_CanUnLockEvent;
			mManager.GetNewMap();
		}

		protected override void Release()
		{
			base.Release();

			mManager.UnLockEvent -= MManager_UnLockEvent;
			mManager.CanUnLockEvent -= MManager_CanUnLockEvent;
		}

		/// <summary>
		/// Clears every previous group and lookup table, then rebuilds the groups across several
		/// frames, yielding after each header and each cell.
		/// </summary>
		System.Collections.IEnumerator RefrashNode()
		{
			bool isFirst = true;
			Transform lastLocationItem = null;
			UIGrid lastItemGrid = null;
			mNodeParent.GetComponent<UIScrollView>().ResetPosition();
			foreach(var item in mNodeList)
			{
				GameObject.Destroy( item );
			}
			mNodeList.Clear();
			if(mChildNode != null)
			{
				GameObject.Destroy( this.mChildNode );
			}
			mNodeDic.Clear();
			mNodeHeadDic.Clear();
			mTransNode.Clear();

			int selectIndex = 0;
			foreach(KeyValuePair<Cfgmapsetting, List<Cfgmonster_file>> data in mManager.AllMonsterCollection)
			{
				// With mCurrentIndex 0 every map is built. Otherwise selectIndex counts maps from
				// 1 and only the matching map is built; for example, index 2 skips the first map,
				// builds the second and breaks after it. Popup item 0 is the whole-map entry, so
				// popup indexes and map positions line up.
				if(this.mCurrentIndex != 0)
				{
					if(++selectIndex != this.mCurrentIndex)
					{
						continue;
					}
				}
				GameObject node = GameObject.Instantiate( mNodeTem );
				mNodeList.Add( node );
				node.transform.parent = mNodeParent.transform;
				node.SetActive( true );
				node.transform.localScale = Vector3.one;
				mChildNode = node;
				// Groups are placed by hand, not by a grid: each group after the first sits 100
				// units below the last cell of the previous group, converted into mNodeParent's
				// local space. The same placement is also hooked to the previous grid's
				// onReposition, because that grid's cells move when it lays itself out again.
				if(lastLocationItem == null)
				{
					node.transform.localPosition = mNodeTem.transform.localPosition;
				}
				else if(lastItemGrid != null)
				{
					System.Action sa = () =>
					{
						Vector3 pos = lastLocationItem.parent.TransformPoint( lastLocationItem.localPosition );
						Vector3 localPos = mNodeParent.transform.worldToLocalMatrix.MultiplyPoint( pos );
						node.transform.localPosition = new Vector3( mNodeTem.transform.localPosition.x, localPos.y - 100, 0 );
					};
					sa();
					lastItemGrid.onReposition = new UIGrid.OnReposition( sa );
				}

				UILabel mSceneName = GameUtil.GetComponent<UILabel>( node, "NodeHead/Label" );
				mSceneName.text = string.Format( STR_HEAD, data.Key.show_name, mManager.GetMyMonsterBookRewardCount( data.Value ), data.Value.Count );
				this.mNodeHeadDic.Add( data.Key, mSceneName );
				UIEventListener.Get( node.transform.FindChild( "NodeHead/btn" ).gameObject ).onClick = ( go ) =>
					{
						GetUIArea<MHBRewardProcess>().Open( data.Key );
					};

				// Yields after the header, before any cell of this group is created.
				yield return true;
				GameObject itemTem = node.transform.FindChild( "NodeBody/item" ).gameObject;
				UIGrid itemGrid = GameUtil.GetComponent<UIGrid>( node, "NodeBody" );
				foreach(var item in data.Value)
				{
					GameObject go = GameObject.Instantiate( itemTem );
					go.transform.parent = itemGrid.transform;
					go.SetActive( true );
					go.transform.localScale = Vector3.one;
					mNodeDic.Add( item, go );

					Cfgmonster cfg = Cfgmonster.Get( item.monster_id );

					UISpriteEx monstertype = GameUtil.GetComponent<UISpriteEx>( go, "logo" );
					// MonsterType 0 gives sprite Monster_0, and any other type gives Monster_2.
					monstertype.spriteName = "Monster_" + (cfg.MonsterType == 0 ? 0 : 2);

					UISpriteEx monsterIcon = GameUtil.GetComponent<UISpriteEx>( go, "icon" );
					monsterIcon.spriteName = "m_" + Cfgmonster.Get( item.monster_id ).Icon;

					// With no book entry the icon is tinted with mTintColor. The add button shows
					// only for an entry that exists but is not yet unlocked.
					MonsterBook mon = mManager.GetMonsterBook( item.monster_id );
					if(mon == null)
					{
						monsterIcon.TintColor( mTintColor );
					}

					UISprite addBtn = GameUtil.GetComponent<UISprite>( go, "add" );
					bool isCage = (mon != null) ? !mon.m_isUnlock : false;
					addBtn.gameObject.SetActive( isCage );
					UIEventListener.Get( addBtn.gameObject ).onClick = ( sender ) =>
						{
							GetUIArea<MHBUnlockTips>().Open( item );
							mManager.UnLock( item.monster_id );
						};

					UIEventListener.Get( go.transform.FindChild( "btn" ).gameObject ).onClick = ( sender ) =>
						{
							OnSelectItem( item, go );
						};

					if(mManager.GetMonsterBook( item.monster_id ) != null)
					{
						// The unlock marker follows m_isReward, and is left as in the template
						// when there is no book entry.
						go.transform.FindChild( "unlock" ).gameObject.SetActive( mManager.GetMonsterBook( item.monster_id ).m_isReward );
					}
					itemGrid.Reposition();

					// lastLocationItem ends as the last cell of this group, which the next group's
					// placement measures from.
					lastLocationItem = go.transform;
					mTransNode.Add( item.monster_id, go );
					// Only the first cell built after a refresh is selected, so the left areas
					// show an entry after switching maps.
					if(isFirst)
					{
						OnSelectItem( item, go );
						isFirst = !isFirst;
					}

					yield return true;
				}
				lastItemGrid = itemGrid;
				if(this.mCurrentIndex != 0 && selectIndex == this.mCurrentIndex)
				{
					break;
				}
			}
			yield return true;
		}

		/// <summary>
		/// Keeps a single select highlight: the previous cell's marker is hidden before the new one
		/// is shown.
		/// </summary>
		void OnSelectItem( Cfgmonster_file cfg, GameObject item )
		{
			GetUIArea<MHBLeftUpward>().RefrashInfo( cfg );
			GetUIArea<MHBLeftBotton>().RefrashInfo( cfg );
			if(mSelectItem != null)
			{
				mSelectItem.SetActive( false );
			}
			mSelectItem = item.transform.FindChild( "select" ).gameObject;
			mSelectItem.SetActive( true );
		}

		/// <summary>
		/// After an unlock the cell is reselected and its add button hidden. Every header's reward
		/// count is then recomputed in the STR_HEAD form, for example "name(3/8)".
		/// </summary>
		private void MManager_UnLockEvent( int id )
		{
			Cfgmonster_file monsterCfg = Cfgmonster_file.Get( id );
			if(monsterCfg == null)
				return;

			GameObject mNode = mNodeDic[monsterCfg];
			if(mNode == null)
				return;
			OnSelectItem( monsterCfg, mNode );

			UISprite mAdd = GameUtil.GetComponent<UISprite>( mNode, "add" );
			mAdd.gameObject.SetActive( false );

			foreach(KeyValuePair<Cfgmapsetting, UILabel> item in mNodeHeadDic)
			{
				List<Cfgmonster_file> cfglist = mManager.GetMonsterCollect( item.Key );
				item.Value.text = string.Format( STR_HEAD, item.Key.show_name, mManager.GetMyMonsterBookRewardCount( cfglist ), cfglist.Count );
			}
		}

		/// <summary>
		/// Clears the tint and shows the add button on a cell that can now be unlocked; ids not in
		/// the current build are ignored.
		/// </summary>
		private void MManager_CanUnLockEvent( int id )
		{
			if(mTransNode.ContainsKey( id ))
			{
				GameObject mNode = mTransNode[id];
				UISpriteEx mIcon = GameUtil.GetComponent<UISpriteEx>( mNode, "icon" );
				mIcon.SetNormal();
				mIcon.color = Color.white;
				UISprite mAdd = GameUtil.GetComponent<UISprite>( mNode, "add" );
				mAdd.gameObject.SetActive( true );
			}
		}

		/// <summary>
		/// Item 0 is the whole-map text and the rest follow AllMonsterCollection order, which
		/// RefrashNode relies on when it counts maps. The changed handler stores the index, updates
		/// the label and restarts the list build.
		/// </summary>
		private void PopupList()
		{
			mPopupList.expanding = global::PopupList.Expanding.Down;
			mPopupList.offset = 13;
			mPopupList.items = new List<string>();
			mPopupList.items.Clear();
			mPopupList.items.Add( STR_WHOLEMAP );
			foreach(var item in mManager.AllMonsterCollection)
			{
				mPopupList.items.Add( item.Key.show_name );
			}
			mPopupList.changed += ( index, option ) =>
			{
				mCurrentIndex = index;
				mPopupListSelectLabel.text = mPopupList.items[mCurrentIndex];

				AsynCoroutine( "MHBRight", RefrashNode() );
			};
			mPopupList.SetOptions( mPopupList.items, global::PopupList.Expanding.Down, null, 0, true );
			mPopupList.value = 0;

			UIEventListener.Get( mRoot.transform.FindChild( "Plot/Name/Btn" ).gameObject ).onClick = mPopupList.OnOption;
		}

		GameObject mNodeTem;
		GameObject mSelectItem;
		GameObject mChildNode;
		Transform mNodeParent;
		int mCurrentIndex;
		PopupList mPopupList;
		UILabel mPopupListSelectLabel;
		Dictionary<Cfgmapsetting, UILabel> mNodeHeadDic = new Dictionary<Cfgmapsetting, UILabel>();
		Dictionary<Cfgmonster_file, GameObject> mNodeDic = new Dictionary<Cfgmonster_file, GameObject>();
		Dictionary<int, GameObject> mTransNode = new Dictionary<int, GameObject>();
		List<GameObject> mNodeList = new List<GameObject>();
		readonly string STR_HEAD = "{0}({1}/{2})";
		readonly string STR_WHOLEMAP = Locale.TextManager.Instance.GetText( TextDef.orphans_strings_17 );
		/// <summary>
		/// Tint for the icons of monsters with no book entry, given as 0–255 channel values divided
		/// by 255.
		/// </summary>
		Color mTintColor = new Color( 233.0f/255, 186.0f/255, 133.0f/255 );
	}
}
