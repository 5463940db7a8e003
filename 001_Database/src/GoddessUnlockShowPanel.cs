/*
 * Plays the presentation for unlocking a goddess card: a background texture chosen by card id with
 * scale and alpha tweens, plus a matching effect. Open keeps the card config in a static field;
 * OnUIResLoaded starts both loads after a 0.1 second timer whose id is kept so OnPreDestroy can
 * cancel it. Clicking the mask sends the unlock message, closes the panel and opens TransformPanel
 * on that card.
 */
using UnityEngine;
using Database;
using Network.Messages;
using PelroTo;
using Common;

public class GoddessUnlockShowPanel : UIScene {

	UnityEngine.GameObject mask;
	UITexture unlockGoddessBg;
	VFXffect effect;
	UnityEngine.Transform vfxRoot;

	/// <summary>
	/// Static so Open can hand the card to the loads and the mask click.
	/// </summary>
	static Cfgtransform curCardCfg;

	private TweenAlpha tweenAlpha;
	private TweenScale tweenScale;
	private int timeID;
	/// <summary>
	/// 打卡女神展示界面
	/// </summary>
	/// <param name="cfg"></param>
	/// <returns></returns>
	public static GoddessUnlockShowPanel Open(Cfgtransform cfg)
	{
		curCardCfg = cfg;
		GoddessUnlockShowPanel panel = Common.UIManager.Instance.FindUISceneByType<GoddessUnlockShowPanel>();
		if (panel == null)
		{
			panel = Common.UIManager.Instance.OpenScene<GoddessUnlockShowPanel>("UI/Panel/Transform/GoddessUnlockShowPanel", true, true);
		}
		else
		{ panel.gameObject.SetActive(true); }
		return panel;
	}

	protected override void OnUIResLoaded()
	{
		InitComponent();
		BindListener();
		timeID = TimerUtil.SetTimeOut(0.1f, () => {
			// Skips the loads if the panel was destroyed before the timer fired.
			if (this != null)
			{
				UnlockGoddess();
			}
		});
	}

	protected override void OnPreDestroy()
	{
		base.OnPreDestroy();
		TimerUtil.RemoveTimeOut(timeID);
	}

	void InitComponent()
	{
		mask = base.rootTransform.FindChild("Offset/mask").gameObject;
		unlockGoddessBg = base.rootTransform.FindChild("Offset/goddessPanel/goddessBg").gameObject.GetComponent<UITexture>();
		vfxRoot = base.rootTransform.FindChild("Offset/vfxPanel").gameObject.GetComponent<UnityEngine.Transform>();

		tweenAlpha = this.unlockGoddessBg.gameObject.GetComponent<TweenAlpha>();
		tweenScale = this.unlockGoddessBg.gameObject.GetComponent<TweenScale>();
	}

	/// <summary>
	/// 获取背景图
	/// </summary>
	/// <param name="currCardId"></param>
	/// <returns></returns>
	string GetTexBgRes(int currCardId)
	{
		// Card ids cycle through four backgrounds: 1, 5 and 9 take the first, 2 and 6 the second,
		// while 4 and 8 become 4 and fall to the default. GetUnlockVFV uses the same mapping.
		currCardId = currCardId % 4 == 0 ? 4 : currCardId % 4;
		switch (currCardId)
		{
			case 1:
				return "Luna_Kind1";
			case 2:
				return "Luna_War1";
			case 3:
				return "Luna_Wisdom1";
			default:
				return "Luna_Night1";
		}
	}

	/// <summary>
	/// 获取解锁特效
	/// </summary>
	/// <param name="currCardId"></param>
	/// <returns></returns>
	string GetUnlockVFV(int currCardId)
	{
		currCardId = currCardId % 4 == 0 ? 4 : currCardId % 4;
		switch (currCardId)
		{
			case 1:
				return "ui/vfx_25_76";
			case 2:
				return "ui/vfx_25_77";
			case 3:
				return "ui/vfx_25_78";
			default:
				return "ui/vfx_25_79";
		}
	}

	void BindListener()
	{
		UIEventListener.Get(mask).onClick = (go) =>
		{
			// Unloads the effect, if it has loaded yet, before the message is sent and the panel
			// closed.
			if (effect != null)
			{
				Singleton<VFXManager>.Instance.Unload(effect);
				effect = null;
			}
			U2GS_UnlockCard msg = new U2GS_UnlockCard();
			msg.m_cardID = (byte)curCardCfg.CardID;
			Network.Networker.Instance.SendMessage(msg);
			Close();
			GuideSys.GuideSysManager.GetInstance().ReStart(this);
			TransformPanel.Open(true, curCardCfg.CardID);
		};
	}

	void UnlockGoddess()
	{
		TextureLoader.AsyncLoadTexture("Textures/UI/" + GetTexBgRes(curCardCfg.CardID), retObject =>
		{
			Texture2D tex2d = retObject as Texture2D;
			if (tex2d != null)
			{
				if (unlockGoddessBg != null)
				{
					this.unlockGoddessBg.mainTexture = tex2d;
				}
				this.m_dynaUsedTextures.Add(tex2d);

				// The tweens play only when both components were found on the background.
				if (this.tweenScale != null && this.tweenAlpha != null)
				{
					this.tweenScale.PlayForward();
					this.tweenAlpha.PlayForward();
				}
			}
			else
			{
				TextureLoader.UnloadTexture(ref tex2d);
			}
		}, 0);

		Singleton<VFXManager>.Instance.LoadVFX<VFXffect>(GetUnlockVFV(curCardCfg.CardID), true, (vfx_halo, arrObj) =>
		{
			if (vfx_halo == null)
			{
				return;
			}
			//check closed, return
			if (Common.UIManager.Instance.FindUISceneByType<GoddessUnlockShowPanel>() == null)
			{
				Singleton<VFXManager>.Instance.Unload(vfx_halo);
				return;
			}

			if (arrObj == null)
			{
				Singleton<VFXManager>.Instance.Unload(vfx_halo);
				return;
			}
			UnityUtils.SetLayerRecursively(vfx_halo.transform, PelroTo.LayerUtils.UITop, true);
			// Parented under the first object handed back with the callback, on the UITop layer,
			// at scale 100.
			vfx_halo.transform.SetParent((Transform)arrObj[0]);
			vfx_halo.transform.localPosition = Vector3.zero;
			vfx_halo.transform.localScale = Vector3.one * 100;

			// Kept so the mask click can unload it.
			effect = vfx_halo;

		}, vfxRoot);
	}

	public static void Close()
	{
		var panel = Common.UIManager.Instance.FindUISceneByType<GoddessUnlockShowPanel>();
		if (panel != null)
		{
			Common.UIManager.Instance.CloseScene(panel, true);
		}
	}
}
