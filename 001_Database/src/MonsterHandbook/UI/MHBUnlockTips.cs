/*
 * Pops up the unlock reward of one monster, opened by MHBRight just before it asks the manager to
 * unlock that monster. Open fills the title, icon and reward text, then Reward shows either the
 * experience block or the coin block depending on unlock_reward[0]. The mask and Close button only
 * hide the node.
 */
using Common;
namespace MonsterHandbook.UI
{
	using UnityEngine;
	using PelroTo;
	using PelnoTra;
	using Database;

	internal class MHBUnlockTips : MHBUIBase
	{
		public MHBUnlockTips( Transform node, Transform root ) : base( node, root, eMHBUIType.UnlockTips )
		{
			mNode = node;
			mReward = GameUtil.GetComponent<UILabel>( node, "Label" );
			mIcon = GameUtil.GetComponent<UISprite>( node, "Sprite" );
			UISprite mask = GameUtil.GetComponent<UISprite>( node, "Mask" );
			SetBackMask( mask );
			UIEventListener.Get( mask.gameObject ).onClick = ( go ) =>
				{
					mNode.gameObject.SetActive( false );
				};

			UIEventListener.Get( mNode.FindChild( "Close" ).gameObject ).onClick = ( go ) =>
				{
					mNode.gameObject.SetActive( false );
				};

			mExpReward = mNode.FindChild( "reward/Exp" ).gameObject;
			mCoinReward = mNode.FindChild( "reward/Coin" ).gameObject;

			mName = GameUtil.GetComponent<UILabel>( mNode, "title" );
		}

		public void Open( Cfgmonster_file cfg )
		{
			mNode.gameObject.SetActive( true );
			mReward.text = string.Format( "{0}exp", GetUnlockRewardStr( cfg ) );
			mName.text = cfg.monster_name;
			mIcon.spriteName = "m_" + Cfgmonster.Get( cfg.monster_id ).Icon;

			Reward( cfg );
		}

		private void Reward( Cfgmonster_file cfg )
		{
			// Type 1 shows unlock_reward[1] in the Exp block. Type 2 shows unlock_reward[2] with
			// the icon of the item that GetItemID maps unlock_reward[1] to; for example, id 3
			// gives item 2. Other types leave both blocks as they were last set.
			if(cfg.unlock_reward[0] == 1)
			{
				mExpReward.gameObject.SetActive( true );
				mCoinReward.gameObject.SetActive( false );
				GameUtil.GetComponent<UILabel>( mExpReward, "Label" ).text = "+" + cfg.unlock_reward[1];
			}
			if(cfg.unlock_reward[0] == 2)
			{
				mExpReward.gameObject.SetActive( false );
				mCoinReward.gameObject.SetActive( true );
				GameUtil.GetComponent<UILabel>( mCoinReward, "Label" ).text = "+" + cfg.unlock_reward[2];
				GameUtil.GetComponent<UISprite>( mCoinReward, "Icon" ).spriteName = "item_" + Cfgitem.Get( GetItemID( cfg.unlock_reward[1] ) ).iconPath;
			}
		}

		GameObject mExpReward;
		GameObject mCoinReward;
		UISprite mIcon;
		UILabel mName;
		UILabel mReward;
		Transform mNode;
	}
}
