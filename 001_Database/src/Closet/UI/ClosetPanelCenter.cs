/*
 * Holds the closet's 3D player model. It opens the closet camera, builds the model under the
 * "Player" node, and turns it as the "Drag" node is dragged. When mSwitch is set, it counts
 * fashion results and rebuilds the model once the count reaches mValueTrigger. Release closes the
 * camera and unsubscribes.
 */
using Closet.Model;
using Common;
using PelnoTra;
using System.Collections.Generic;
using UnityEngine;

namespace Closet.UI
{
	internal class ClosetPanelCenter : ClosetUIBase
	{
		/// <summary>
		/// Counting of fashion results happens only while this is true; ResetCore clears it
		/// together with both counters.
		/// </summary>
		private bool mSwitch;

		private int mValueTrigger;

		private int mResultValue;

		private PlayerSkinUI mPlayerSkinUI;

		private Transform mPlayerOrigain;

		private GameObject mPlayerDrag;

		public ClosetPanelCenter(Transform node, Transform root)
			: base(node, root, eClosetUIType.CpCenter)
		{
			mPlayerOrigain = node.FindChild("Player");
			mPlayerDrag = node.FindChild("Drag").gameObject;
			CreatePlayer();
			UIManager.Instance.OpenCamera(Common.CameraType.INNER_SCENE_CLOSET_CAMERA);
			UIEventListener.Get(mPlayerDrag.gameObject).onDrag = OnDrag_Role;
			mManager.FashionOperateResultEvent += MManager_FashionOperateResultEvent;
		}

		protected override void Release()
		{
			if (UIManager.Instance != null)
			{
				UIManager.Instance.CloseCamera(Common.CameraType.INNER_SCENE_CLOSET_CAMERA);
			}
			mManager.FashionOperateResultEvent -= MManager_FashionOperateResultEvent;
		}

		/// <summary>
		/// Calls SaveStartState before building the model. The model starts with a one-element
		/// fashion list holding 0.
		/// </summary>
		private void CreatePlayer()
		{
			mManager.SaveStartState();
			GameUtil.AddRole(ref mPlayerSkinUI);
			if (mPlayerSkinUI != null)
			{
				mPlayerSkinUI.SetModelParent(mPlayerOrigain.gameObject, null, new Vector3(0f, 180f, 0f), 1);
				mPlayerSkinUI.canDrag = true;
				SetFashion(new int[1]);
			}
		}

		/// <summary>
		/// Refreshes the skin only when showing, and only if a model exists.
		/// </summary>
		public void ShowPlayer(bool show)
		{
			mPlayerOrigain.gameObject.SetActive(show);
			if (show && mPlayerSkinUI != null)
			{
				mPlayerSkinUI.Update();
			}
		}

		/// <summary>
		/// Resets the model node's position, rotation and scale on every call before applying the
		/// given fashion ids.
		/// </summary>
		public void SetFashion(params int[] fashionId)
		{
			mPlayerOrigain.transform.localPosition = new Vector3(-150f, -250f, 0f);
			mPlayerOrigain.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
			mPlayerOrigain.transform.localScale = new Vector3(100f, 100f, 100f);
			mPlayerSkinUI.SetModelParent(mPlayerOrigain.gameObject, null, new Vector3(0f, 180f, 0f), 5);
			mPlayerSkinUI.SetFashion(new List<int>(fashionId));
		}

		public void Reset()
		{
		}

		public override void Update()
		{
			base.Update();
		}

		/// <summary>
		/// Turns the model's body parent around the vertical axis by the negative horizontal drag
		/// delta. It returns early while the model, skin or body is not loaded yet.
		/// </summary>
		public void OnDrag_Role(GameObject go, Vector2 m)
		{
			if (mPlayerSkinUI == null)
			{
				return;
			}
			if (mPlayerSkinUI.skin == null)
			{
				return;
			}
			if (mPlayerSkinUI.skin.body == null)
			{
				return;
			}
			mPlayerSkinUI.skin.body.transform.parent.Rotate(0f, -m.x, 0f);
		}

		private void MManager_FashionOperateResultEvent(Network.Messages.GS2U_FashionResult msg)
		{
			if (!mSwitch)
			{
				return;
			}
			mResultValue++;
			if (mResultValue >= mValueTrigger)
			{
				ResetCore();
			}
		}

		/// <summary>
		/// Destroys and rebuilds the model, which calls SaveStartState again, then clears the
		/// counting state.
		/// </summary>
		private void ResetCore()
		{
			if (mPlayerSkinUI != null)
			{
				mPlayerSkinUI.Destroy();
				CreatePlayer();
			}
			mValueTrigger = 0;
			mResultValue = 0;
			mSwitch = false;
		}
	}
}
