/*
 * Lists every reward tier of one map in a scrolling grid, opened from the header button of a map
 * group in MHBRight. Each Open destroys the previous rows, clones the template label once per
 * monster_collect row and formats each row against the player's reward count from the manager.
 * Parts are coloured only when the tier is reached; an unreached row instead gets one fixed colour
 * on the whole label.
 */
using System.Collections.Generic;

namespace MonsterHandbook.UI
{
	using UnityEngine;
	using PelroTo;
	using PelnoTra;
	using Database;
	using MonsterHandbook.Model;
	using Locale;
	using Common;

	internal class MHBRewardProcess : MHBUIBase
	{
		public MHBRewardProcess( Transform node, Transform root ) : base( node, root, eMHBUIType.RewardProcess )
		{
			mNode = node;

			UISprite mask = mNode.FindChild( "Mask" ).GetComponent<UISprite>();
			SetBackMask( mask );
			UIEventListener.Get( mask.gameObject ).onClick = ( go ) =>
				{
					mNode.gameObject.SetActive( false );
				};

			UIEventListener.Get( mNode.FindChild( "Close" ).gameObject ).onClick = ( go ) =>
				{
					mNode.gameObject.SetActive( false );
				};
			mGrid = GameUtil.GetComponent<UIGrid>( mNode, "Node/Grid" );
			mItemTem = GameUtil.GetComponent<Transform>( mNode, "Node/Grid/item" ).gameObject;
		}

		/// <summary>
		/// 开启界面
		/// </summary>
		public void Open( Cfgmapsetting cfg )
		{
			int[][] arr = cfg.monster_collect;
			if(arr == null)
				return;
			if(arr.Length == 0)
				return;

			mNode.gameObject.SetActive( true );
			List<Cfgmonster_file> cfglist = mManager.AllMonsterCollection[cfg];
			int count = mManager.GetMyMonsterBookRewardCount( cfglist );
			// Rows are unparented before Destroy because Destroy takes effect at frame end, and
			// the grid's Reposition below would otherwise still lay out the old rows.
			mItemList.ForEach( go =>
				{
					go.transform.parent = null;
					GameObject.Destroy( go );
				} );
			mItemList.Clear();

			foreach(var item in arr)
			{
				GameObject go = GameObject.Instantiate( mItemTem );
				go.transform.parent = mGrid.transform;
				go.SetActive( true );
				go.transform.localScale = Vector3.one;
				mItemList.Add( go );

				UILabel lb = go.GetComponent<UILabel>();
				lb.text = CreateText( count, item, cfg );
				if(count < item[0])
				{
					lb.color = GameUtil.HexToColor( "848483FF", true );
				}
			}

			mGrid.Reposition();
			GameUtil.GetComponent<UIScrollView>( mNode, "Node" ).ResetPosition();
		}

		/// <summary>
		/// Builds four space-separated parts: progress as "count/needed", a fixed not-obtained
		/// text, the prop desc with "+amount", and a done or not-obtained status. With cur 2 and
		/// row {5,9,30} the tier is not reached, so every part stays plain and the status is the
		/// not-obtained text.
		/// </summary>
		string CreateText( int cur, int[] items, Cfgmapsetting cfg )
		{
			bool iscolor = cur >= items[0];
			string curstr = CreateText( string.Format( "{0}/{1}", cur, items[0] ), iscolor, "FF6A00FF" );
			string unlock = CreateText( TextManager.GetText_S( TextDef.bussiness_grow_money_not_get ), iscolor, "734C39FF" );
			string desc = CreateText( CfgbattlePropInfo.Get( items[1] ).desc + "+" + items[2], iscolor, "734C39FF" );
			string doneorno = CreateText( iscolor ? TextManager.GetText_S( TextDef.common_doneStr ) : TextManager.GetText_S( TextDef.bussiness_grow_money_not_get ), iscolor, "00AACCFF" );
			return string.Format( "{0} {1} {2} {3}", curstr, unlock, desc, doneorno );
		}

		/// <summary>
		/// Returns str unchanged when isColor is false, so colour markup appears only on reached
		/// tiers.
		/// </summary>
		string CreateText( string str, bool isColor, string color )
		{
			if(!isColor)
				return str;
			return GameUtil.ColourStringForNGUI( color, str );
		}

		GameObject mItemTem;
		Transform mNode;
		UIGrid mGrid;
		List<GameObject> mItemList = new List<GameObject>();
	}
}
