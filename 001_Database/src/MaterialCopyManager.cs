using PelnoTra;
using Locale;
using Network;
using Network.Messages;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Routes material and gold dungeon server messages to their panels and shows the gold dungeon
/// leave confirmation.
/// </summary>
public class MaterialCopyManager : Singleton<MaterialCopyManager>
{
	protected NetMessageReg m_msgReg;

	public override void Initialize()
	{
		// Registration is created once; calling Initialize again keeps the existing handlers, and
		// UnInitialize drops them.
		if (this.m_msgReg == null)
		{
			this.m_msgReg = new NetMessageReg(new KeyValuePair<MessageType, NetMessageHandler>[]
			{
				NetMessageReg.Bind<GS2U_MaterialInfo>(new Action<GS2U_MaterialInfo>(this.OnNetMessage)),
				NetMessageReg.Bind<GS2U_ChapterInfo>(new Action<GS2U_ChapterInfo>(this.OnNetMessage)),
				NetMessageReg.Bind<GS2U_MaterialCopyMapResult>(new Action<GS2U_MaterialCopyMapResult>(this.OnNetMessage)),
				NetMessageReg.Bind<GS2U_TowerInfo>(new Action<GS2U_TowerInfo>(this.OnNetMessage)),
				NetMessageReg.Bind<GS2U_MoneyDungeonCopyMapResult>(new Action<GS2U_MoneyDungeonCopyMapResult>(this.OnNetMessage)),
				NetMessageReg.Bind<GS2U_MoneyDungeonInfo>(new Action<GS2U_MoneyDungeonInfo>(this.OnNetMessage))
			});
		}
	}

	private void OnNetMessage(GS2U_MoneyDungeonInfo msg)
	{
		if (msg != null)
		{
			GoldCopy.Open(msg);
		}
	}

	private void OnNetMessage(GS2U_MoneyDungeonCopyMapResult msg)
	{
		if (msg != null)
		{
			GoldCopyResult.Open(msg);
		}
	}

	private void OnNetMessage(GS2U_TowerInfo msg)
	{
		if (msg != null && msg.m_info != null)
		{
			// Tower updates are dropped when the material panel is not open.
			MateriaCopyPanel panel = Common.UIManager.Instance.FindUISceneByType<MateriaCopyPanel>();
			if (panel != null)
			{
				panel.upgradeDefense(msg);
			}
		}
	}

	private void OnNetMessage(GS2U_MaterialInfo msg)
	{
		MateriaCopyPanel.Open(msg);
	}

	private void OnNetMessage(GS2U_ChapterInfo msg)
	{
		MateriaCopyPanel panel = Common.UIManager.Instance.FindUISceneByType<MateriaCopyPanel>();
		if (panel != null)
		{
			panel.ReffushChapterInfo(msg);
		}
	}

	private void OnNetMessage(GS2U_MaterialCopyMapResult msg)
	{
		MaterialCopyResultPanel.Open(msg);
	}

	/// <summary>
	/// 离开提示
	/// </summary>
	public void ShowOutTip()
	{
		Scene scene = WorldState.activeScene;
		if (scene == null)
		{
			return;
		}
		LocalPlayer lp = scene.GetLocalPlayer();
		if (lp == null)
		{
			return;
		}
		ButtonInformation m_tipsBtnYesDelegate = new ButtonInformation();
		ButtonInformation m_tipsBtnNoDelegate = new ButtonInformation();
		m_tipsBtnYesDelegate.buttonName = Singleton<TextManager>.Instance.GetText(TextDef.C_4);
		// On confirm the player's behaviour blackboard is cleared and the gold dungeon view closed
		// before the give-up request is sent.
		m_tipsBtnYesDelegate.buttonDelegate = delegate(GameObject obj)
		{
			PlayerController pc = lp.actionCmdController as PlayerController;
			PelnoTra.PlayerBT.Blackboard blackboard = (pc == null) ? null : pc.blackboard;
			if (blackboard != null)
			{
				blackboard.EraseAll();
			}
			GoldCopy gode = Common.UIManager.Instance.FindUISceneByType<GoldCopy>();
			if (gode != null)
			{
				Common.UIManager.Instance.CloseScene(gode, true);
			}
			U2GS_MoneyDungeonGiveup msg = new U2GS_MoneyDungeonGiveup();
			Networker.Instance.SendMessage(msg);
		};
		m_tipsBtnNoDelegate.buttonName = Singleton<TextManager>.Instance.GetText(TextDef.D_4);
		String str = string.Empty;
		str = TextManager.GetText_S(TextDef.map_play_leave_comfirm);
		Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, str, m_tipsBtnYesDelegate, m_tipsBtnNoDelegate, 0);
	}

	/// <summary>
	/// 卸载
	/// </summary>
	public void UnInitialize()
	{
		if (this.m_msgReg != null)
		{
			this.m_msgReg.Dispose();
			this.m_msgReg = null;
		}
	}
}
