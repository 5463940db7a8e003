/*
 * Shows two reward tables for the darkness land: rank-range rewards from the "darkness_gift"
 * setting and basic rewards from "darkness_basicgift". Each row from the global setup becomes a
 * RewardNode. Its pack ID may be redirected through an item's useParam1, and GetDropItemInfo then
 * expands it into items from the drop config. OnUIResLoaded builds both tables by cloning a hidden
 * row template per RewardNode. DisplayGift places a clickable icon for every known item, and
 * clicking one opens the item tips. OnStart loads a background texture asynchronously, and
 * OnPreDestroy removes the cloned rows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Common;
using PelnoTra;
using Locale;
using Network;
using Network.Messages;
using Database;
using UI;
using Res;
using Goods;

namespace DarkLand
{
	public class DarkLandRewardPanel : UIScene
	{
		private List< RewardNode > RewardList = new List<RewardNode>();

		private List< RewardNode > RewardListOther = new List<RewardNode>();

		/// <summary>
		/// One reward row. Start and End bound the rank range, and End is filled only for the first
		/// table. RewardItemPackID is the drop ID after redirection, and ItemInfo holds the
		/// expanded items.
		/// </summary>
		public class RewardNode
        {
			public int Start = 0;

			public int End = 0;

			public int RewardItemPackID = 0;
			
			public List< PveItem > ItemInfo = new List<PveItem>();
		}

		private UnityEngine.Object m_itemNode;

		private GameObject m_curSelectedGift;

		private Transform m_list;
		private Transform m_node;

		private Transform m_listOther;
		private Transform m_nodeOther;

		public static DarkLandRewardPanel Open()
		{
			DarkLandRewardPanel scene = UIManager.Instance.FindUISceneByType<DarkLandRewardPanel>();
			if ( scene == null )
			{
				scene = UIManager.Instance.OpenScene<DarkLandRewardPanel>("UI/Panel/DarkLand/DarkLandRewardPanel" );
			}
			else
			{
				scene.gameObject.SetActive( true );
			}
			
			return scene;
		}

		/// <summary>
		/// Appends one PveItem for each drop-config row whose dropId equals itemID, skipping rows
		/// with dropType 2; the id and the min count are cast to short. The scan stops at the first
		/// non-matching row after a match, so it relies on the rows for one drop ID being
		/// contiguous in Cfgdrop.GetAll().
		/// </summary>
		public static void GetDropItemInfo( ref List<PveItem> itemInfo, int itemID )
        {
			Cfgdrop[] all = Cfgdrop.GetAll();
			bool isFind = false;
			for ( int i = 0; i < all.Length; i++ )
			{
				Cfgdrop node = all[i];
				if ( node.dropId == itemID )
				{
					if ( node.dropType != 2 )
					{
						isFind = true;
						PveItem temp = new PveItem();
						temp.m_id = (short)node.dataId;
						temp.m_num = (short)node.min;
						itemInfo.Add( temp );
					}
				}
				else
				{
					if ( isFind )
					{
						break;
					}
				}
			}
		}
		
		protected override void OnUIResLoaded ()
		{
			UIEventListener.Get(rootTransform.Find("Anchor/ButtonClose").gameObject).onClick = OnClose;
			
			m_list = rootTransform.Find("Anchor/Reward1/List");
			m_node = rootTransform.Find("Anchor/Reward1/0");

			m_listOther = rootTransform.Find("Anchor/Reward2/List");
			m_nodeOther = rootTransform.Find("Anchor/Reward2/0");

			m_itemNode = ResManager.Instance.SyncLoadUIAsset<UnityEngine.Object>("UI/Panel/PlayerInfoPanel/GoodsNode" );
			(m_itemNode as GameObject).AddComponent< GoodsNodeInfo >();

			// Both tables are built here because they need m_list, m_node and their counterparts,
			// which are found above.
			DisplayReward1List();
			DisplayReward2List();
		}
		
		protected override void OnPreDestroy()
		{
			// Walks each list from its last child down to index 1, destroying the icons under each
			// row's Items node and then the row itself.
			for ( int i = m_list.childCount - 1; i > 0; i-- )
			{
				Transform item = m_list.GetChild( i );
				Transform items = item.Find("Items");
				for ( int j = items.childCount - 1; j >= 0; j-- )
				{
					UnityEngine.Object.Destroy( items.GetChild( j ).gameObject );
				}
				UnityEngine.Object.Destroy( item.gameObject );
			}

			for ( int i = m_listOther.childCount - 1; i > 0; i-- )
			{
				Transform item = m_listOther.GetChild( i );
				Transform items = item.Find("Items");
				for ( int j = items.childCount - 1; j >= 0; j-- )
				{
					UnityEngine.Object.Destroy( items.GetChild( j ).gameObject );
				}
				UnityEngine.Object.Destroy( item.gameObject );
			}
		}

		protected override void OnStart()
		{
			base.OnStart();
			// The callback may run after the panel has gone, so it first checks that the scene,
			// its root and the texture list still exist. When they do, the texture is recorded in
			// m_dynaUsedTextures and set on Anchor/Static/Texture; otherwise it is unloaded at
			// once.
			TextureLoader.AsyncLoadTexture( "Textures/UI/Mount_bak", delegate( UnityEngine.Object retObject )
			                                {
				                                Texture2D loaded = retObject as Texture2D;
				                                if( loaded != null )
				                                {
					                                if( m_dynaUsedTextures != null && this != null && rootTransform != null )
					                                {
						                                m_dynaUsedTextures.Add( loaded );
						                                Transform textureNode = rootTransform.FindChild( "Anchor/Static/Texture" );
						                                if( textureNode != null )
						                                {
							                                UITexture texture = textureNode.GetComponent<UITexture>();
							                                if( texture != null )
							                                {
								                                texture.mainTexture = loaded;
								                                return;
							                                }
						                                }
					                                }
					                                else
					                                {
						                                TextureLoader.UnloadTexture( ref loaded );
					                                }
				                                }
			                                }, 0
				);
		}
		
		void OnClose(GameObject go)
		{
			UIManager.Instance.CloseScene(this);
		}

		//显示礼包物品
		void DisplayGift( List< PveItem > items, Transform list )
        {
			int count = 0;
			for ( int i = 0; i < items.Count; i++ )
			{
				PveItem unit = items[i];
				Cfgitem info = Cfgitem.GetFromDict( unit.m_id );
				// Items whose id has no Cfgitem entry are skipped and do not advance count, so the
				// shown icons stay packed from left to right.
				if ( info != null )
				{
					Goods.ItemInfo itemInfo = new Goods.ItemInfo();
					itemInfo.isBind = false;
					itemInfo.m_id = (uint)unit.m_id;
					itemInfo.m_count = (uint)( unit.m_num );
					GameObject temp = null;

					if ( unit.m_id < 30000 )
					{
						temp = ItemSet.SetItem( list.gameObject, itemInfo, false );
					}
					else
					{
						/////设置装备
						temp = ItemSet.SetItem( list.gameObject, itemInfo, false );
					}

					//创建位置
					{
						Transform item = temp.transform;
						item.name = count.ToString();
						item.parent = list;
						Vector3 scale = Vector3.one;
						item.localScale = scale;
						// Icons are spaced 85 units apart along x, each with an 85×85 collider;
						// for example, the third shown item (count 2) sits at x = 170.
						item.localPosition = new Vector3( count * 85, 0, 0 );
						UnityUtils.RequireComponent< BoxCollider >( item.gameObject ).size = new Vector3( 85, 85, 0 );
						// The ItemInfo is stored on the icon so that OnSelectedGift can read it
						// back on click.
						UICustomDataHolder.Get( item.gameObject ).data = itemInfo;

						//添加点击
						UIEventListener.Get( item.gameObject ).onClick = OnSelectedGift;
					}
					count++;
				}
			}

			//删除多余的物品
			for ( int i = list.childCount - 1, end = Math.Max( count, 0 ); i >= end; i-- )
			{
				UnityEngine.Object.Destroy( list.GetChild( i ).gameObject );
			}
		}

		void OnSelectedGift( GameObject go )
		{
			Goods.ItemInfo selectItem = UICustomDataHolder.Get( go ).data as Goods.ItemInfo;
			// Only icons carrying an ItemInfo open the tips panel for that item ID.
			if ( selectItem != null )
			{
				Singleton<UICommon.BaseTips>.Instance.TipsPanelShow( (int)selectItem.m_id, go, true, null, null, null, true );
			}
		}

		void DisplayReward1List()
		{
			RewardList.Clear();
			int[][] dabi2DArray = Cfgglobalsetup.GetIntArray_2d("darkness_gift");
			if ( dabi2DArray != null )
			{
				for ( int i = 0, iend = dabi2DArray.Length; i < iend; i++ )
				{
					// Rows need a start, an end and a pack ID; shorter or null rows are skipped.
					// Example: a row {1, 3, 500} gives ranks 1 to 3 with pack 500, which becomes
					// item 500's useParam1 when Cfgitem has that item.
					if ( dabi2DArray[i] == null || dabi2DArray[i].Length < 3 )
					{
						continue;
					}
					RewardNode temp = new RewardNode();
					temp.Start = dabi2DArray[i][0];
					temp.End = dabi2DArray[i][1];
					temp.RewardItemPackID = dabi2DArray[i][2];

					Cfgitem item = Cfgitem.GetFromDict( temp.RewardItemPackID );
					if ( item != null )
                    {
						temp.RewardItemPackID = item.useParam1;
					}

					GetDropItemInfo( ref temp.ItemInfo, temp.RewardItemPackID );
					RewardList.Add( temp );
				}
			}

			int index = 0;
			// The template is hidden, and a fresh clone is made for every RewardNode, named by its
			// index and filled with the rank-range text and its items.
			m_node.gameObject.SetActive(false);
			for ( int i = 0; i < RewardList.Count; i++ )
			{
				RewardNode info = RewardList[i];
				Transform temp = null;
				temp = UnityEngine.Object.Instantiate<GameObject>( m_node.gameObject ).transform;
				temp.name = index.ToString();
				temp.parent = m_list;
				temp.localScale = Vector3.one;
				temp.gameObject.SetActive(true);
				temp.Find("Name").GetComponent<UILabel>().text = string.Format( TextManager.GetText_S(TextDef.darkLandRankDes), info.Start, info.End );
				DisplayGift( info.ItemInfo, temp.Find("Items") );
				index++;
			}
			
			UIGrid grid = m_list.GetComponent<UIGrid>();
			// Reposition runs only when the list has a UIGrid.
			if ( grid != null )
			{
				grid.Reposition();
			}
		}

		void DisplayReward2List()
        {
			RewardListOther.Clear();
			int[][] dabi2DArray = Cfgglobalsetup.GetIntArray_2d( "darkness_basicgift" );
			if ( dabi2DArray != null )
			{
				if ( dabi2DArray != null )
				{
					for ( int i = 0, iend = dabi2DArray.Length; i < iend; i++ )
					{
						// Basic rows need only a start value and a pack ID, so End stays 0 and the
						// label formats only Start.
						if ( dabi2DArray[i] == null || dabi2DArray[i].Length < 2 )
						{
							continue;
						}
						RewardNode temp = new RewardNode();
						temp.Start = dabi2DArray[i][0];
						temp.RewardItemPackID = dabi2DArray[i][1];

						Cfgitem item = Cfgitem.GetFromDict( temp.RewardItemPackID );
						if ( item != null )
						{
							temp.RewardItemPackID = item.useParam1;
						}

						GetDropItemInfo( ref temp.ItemInfo, temp.RewardItemPackID );
						RewardListOther.Add( temp );
					}
				}
			}

			int index = 0;
			m_nodeOther.gameObject.SetActive( false );
			for ( int i = 0; i < RewardListOther.Count; i++ )
			{
				RewardNode info = RewardListOther[i];
				Transform temp = null;
				temp = UnityEngine.Object.Instantiate<GameObject>( m_nodeOther.gameObject ).transform;
				temp.name = index.ToString();
				temp.parent = m_listOther;
				temp.localScale = Vector3.one;
				temp.gameObject.SetActive( true );
				temp.Find( "Name" ).GetComponent<UILabel>().text = string.Format( TextManager.GetText_S( TextDef.darkLandReward ), info.Start );
				DisplayGift( info.ItemInfo, temp.Find( "Items" ) );
				index++;
			}

			UIGrid grid = m_listOther.GetComponent<UIGrid>();
			if ( grid != null )
			{
				grid.Reposition();
			}
		}
	}

}
