/*
 * Base for each closet screen area. Each area keeps references to its node, the closet root, the
 * local player, the player's base career and the closet manager. Areas built with a type are kept
 * in a static registry keyed by that type, so a newer area of the same type replaces the older
 * one. The panel calls Refrash every frame to update each registered area, and Dispose removes the
 * entry and runs Release.
 */
using Closet.Model;
using PelnoTra;
using System;
using System.Collections.Generic;
using UnityEngine;
using Common;

namespace Closet.UI
{
	internal class ClosetUIBase : IDisposable
	{
		protected GameObject mFashionItemTem;

		protected GameObject mRoot;

		protected GameObject mClosetPanel;

		protected Career mCareer;

		protected LocalPlayer mLP;

		protected IClosetInternal mManager;

		protected eClosetUIType mUIType;

		/// <summary>
		/// Shared by every area. Only one area per type is reachable, and ClosetPanel empties it on
		/// teardown.
		/// </summary>
		protected static Dictionary<eClosetUIType, ClosetUIBase> mUIDic = new Dictionary<eClosetUIType, ClosetUIBase>();

		public ClosetUIBase(Transform node, Transform closetRoot, eClosetUIType uiType = eClosetUIType.None)
		{
			// A type value of 0 is not registered, so that area is never updated by Refrash.
			if (uiType != 0)
			{
				mUIType = uiType;
				if (mUIDic.ContainsKey(uiType))
				{
					mUIDic[uiType] = this;
				}
				else
				{
					mUIDic.Add(uiType, this);
				}
			}
			mManager = Singleton<ClosetManager>.Instance;
			mLP = GameUtil.GetLocalPlayer();
			int prop = mLP.props.GetBaseProp<int>(RolebaseAttribute.Career);
			mCareer = (Career)Database.Cfgplayer_desc.GetBaseCareer(prop);
			mRoot = node.gameObject;
			mClosetPanel = closetRoot.gameObject;
			// Every area needs this item template path under the closet root to exist.
			mFashionItemTem = closetRoot.FindChild("AnchorRight/Panel/ItemGrid/Item").gameObject;
		}

		public void Dispose()
		{
			// Removes whatever area is registered under this type, even if a newer area replaced
			// this one.
			if (mUIDic.ContainsKey(mUIType))
			{
				mUIDic.Remove(mUIType);
			}
			Release();
		}

		protected virtual void Release()
		{
		}

		public virtual void Show(bool show = true)
		{
			mRoot.SetActive(show);
		}

		public virtual void Update()
		{
		}

		public static void Clear()
		{
			mUIDic.Clear();
		}

		public static void Refrash()
		{
			if (mUIDic.Count == 0)
			{
				return;
			}
			foreach (KeyValuePair<eClosetUIType, ClosetUIBase> item in mUIDic)
			{
				if (item.Value != null)
				{
					item.Value.Update();
				}
			}
		}

		/// <summary>
		/// Returns the first registered area of type T, or null when none is registered.
		/// </summary>
		protected T GetUIArea<T>() where T : class
		{
			foreach (KeyValuePair<eClosetUIType, ClosetUIBase> item in mUIDic)
			{
				if (item.Value is T)
				{
					return item.Value as T;
				}
			}
			return null;
		}
	}
}
