/*
 * Shows the selected monster's name and either a lock overlay or a 3D model in the handbook's
 * upper-left area. The constructor opens the MHB camera, and Release closes it and unloads the
 * skin, so both follow the area's lifetime under MHBUIBase's dispose. MHBRight calls RefrashInfo
 * whenever an entry is selected, and each call replaces the previous skin with a fresh one.
 */
using UnityEngine;
using Database;
using Common;

namespace MonsterHandbook.UI
{
	internal class MHBLeftUpward : MHBUIBase
	{
		public MHBLeftUpward( Transform node, Transform root ) : base( node, root, eMHBUIType.LeftUpward )
		{
			mMonsterOrigin = node.FindChild( "monster" );
			mLock = node.FindChild( "lock" ).gameObject;
			Common.UIManager.Instance.OpenCamera( Common.CameraType.MHB );
		}

		/// <summary>
		/// 释放
		/// </summary>
		protected override void Release()
		{
			Common.UIManager.Instance.CloseCamera( Common.CameraType.MHB );
			PelroTo.EntitySkinManager.Instance.UnLoad( mMonsterSkin );
		}

		/// <summary>
		/// A monster counts as unlocked only if the manager has a book entry with m_isUnlock set.
		/// With no entry the lock overlay shows and the model holder is hidden, though the skin is
		/// still built.
		/// </summary>
		public void RefrashInfo( Cfgmonster_file cfg )
		{
			if(mMonsterSkin != null)
			{
				PelroTo.EntitySkinManager.Instance.UnLoad( mMonsterSkin );
			}

			Network.Messages.MonsterBook monster = mManager.GetMonsterBook( cfg.monster_id );
			bool isAdd = monster != null;
			bool isUnlcok = false;
			if(isAdd)
			{
				isUnlcok = monster.m_isUnlock;
			}

			mLock.SetActive( !isUnlcok );
			mMonsterOrigin.gameObject.SetActive( isUnlcok );

			string name = Cfgmonster.Get(cfg.monster_id).ShowName;
			GameUtil.GetComponent<UILabel>( mLock , "unlock/name" ).text = name;
			GameUtil.GetComponent<UILabel>( mRoot, "head/Label" ).text = name;

			mMonsterSkin = PelroTo.EntitySkinManager.Instance.NewEntitySkin<PelroTo.EntitySkin>
				(
					0,
					PelroTo.LayerUtils.UIRole,
					false
				);
			// Parenting, scale, rotation and shader are applied in the change callback rather than
			// right away, so they act on the skin's root once the skin reports a change. The scale
			// is cfg.size times 100, so a size of 0.5 gives 50.
			mMonsterSkin.SetChangeCallback( (type, param) =>
				{
					mMonsterSkin.root.parent = mMonsterOrigin;
					mMonsterSkin.root.localScale = Vector3.one * cfg.size * 100;
					mMonsterSkin.root.localRotation = Quaternion.Euler( 0, -150, 0 );
					mMonsterSkin.root.localPosition = new Vector3(-85, -42, 0);
					PelnoTra.RoleLoader.SetNormalShader( mMonsterSkin.GetSkin( PelroTo.SkinComponentsType.Body ) );
				} );
			// The body model path is set only when the monster config exists; the idle animation
			// is requested either way.
			Cfgmonster monsterCfg = Cfgmonster.GetFromDict( cfg.monster_id );
			if(cfg != null && monsterCfg != null)
			{
				mMonsterSkin.SetSkinPath( PelroTo.SkinComponentsType.Body, monsterCfg.modelPath );
			}
			mMonsterSkin.CheckAnimation( "idle", PelroTo.SkinComponentsType.Count );
		}

		PelroTo.EntitySkin mMonsterSkin;
		GameObject mLock;
		Transform mMonsterOrigin;
	}
}
