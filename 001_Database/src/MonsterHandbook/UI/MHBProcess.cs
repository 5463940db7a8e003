/*
 * Pops up a progress panel for one map: how many of its monsters are unlocked out of the total,
 * and the reward tied to exactly that count. Open looks the count up in the map's monster_collect
 * rows, each read as count, prop id and amount. The panel stays hidden when no row matches, and
 * the mask and Close button only hide the node.
 */
using System.Collections.Generic;
using Common;

namespace MonsterHandbook.UI
{
	using UnityEngine;
	using PelroTo;
	using PelnoTra;
	using Database;
	using MonsterHandbook.Model;

	internal class MHBProcess : MHBUIBase
	{
		public MHBProcess( Transform node, Transform root ) : base( node, root, eMHBUIType.Process )
		{
			mNode = node;
			mWhere = GameUtil.GetComponent<UILabel>( mNode, "where" );
			mProcess = GameUtil.GetComponent<UILabel>( mNode, "process" );
			mReward = GameUtil.GetComponent<UILabel>( mNode, "reward/Label" );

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
		}

		public void Open( Cfgmapsetting cfg )
		{
			int[][] arr = cfg.monster_collect;
			if(arr == null)
				return;
			if(arr.Length == 0)
				return;
			
			List<Cfgmonster_file> cfglist = mManager.AllMonsterCollection[cfg];
			int count = mManager.GetMyMonsterBookUnlockCount( cfglist );
			int[] temp = null;
			// The last row whose first value equals the unlock count wins. With rows {3,5,10} and
			// {5,7,20} and 3 monsters unlocked, the label reads prop 5's desc plus "+10".
			foreach(var item in arr)
			{
				if(item[0] == count)
				{
					temp = item;
				}
			}
			if(temp == null)
				return;

			mNode.gameObject.SetActive( true );
			mWhere.text = cfg.show_name;
			mProcess.text = string.Format( "{0}/{1}", count, cfglist.Count );
			mReward.text = CfgbattlePropInfo.Get( temp[1] ).desc + "+" + temp[2];
		}

		Transform mNode;
		UILabel mWhere;
		UILabel mProcess;
		UILabel mReward;
	}
}
