/*
 * Supplies the UI layer with its game-side callbacks in a single ExMethodRegForUI.InitMethod call:
 * sound playback, help panels, prefab loading, mask display, panel close signals, logging, texture
 * unloading, message boxes and panel exclusion lookups. Each private method is a thin adapter that
 * turns the UI's arguments into a call on a game manager or signal.
 */
using Common;
using PelnoTra;
using UI;
using UnityEngine;

public class ExMethodForUI
{
	public static void Initialize()
	{
		ExMethodRegForUI.InitMethod(EventSoundPlay, EventSound.play, OpenHelpPanel, _LoadUIPrefab, OnOpenScene, EmitClosePanel, UIMask.Show, LogUploader.LogHandler, TextureLoader.UnloadTexture, CloseMessageBox, UIExclusionTable.GetPanelTypeID, UIExclusionTable.IsPanelExclusionary, GetBlockedGuidePanelName, EventShowHelpBtn);
	}

	/// <summary>
	/// Hides the object only when it is named "Help" and CfgPanelHelp has no entry for the panel.
	/// </summary>
	private static void EventShowHelpBtn(string panelName, GameObject obj)
	{
		if (Database.CfgPanelHelp.Get(panelName) == null && obj.name == "Help")
		{
			obj.SetActive(false);
		}
	}

	private static void EventSoundPlay(int type)
	{
		EventSound.play((EventSound.TEvent)type, false);
	}

	private static void OpenHelpPanel(string panel)
	{
		HelpManager.OpenHelpPanel(false, panel);
	}

	/// <summary>
	/// With sync set, the prefab is loaded, instantiated and passed to the callback before the
	/// method returns; otherwise ResManager loads it through the pool and calls the callback
	/// itself.
	/// </summary>
	private static void _LoadUIPrefab(string path, SpawnPool pool, bool sync = true, System.Action<Transform, string, object[]> callback = null, params object[] arr)
	{
		if (sync)
		{
			GameObject instance = (GameObject)Object.Instantiate(Res.ResManager.Instance.SyncLoadUIAsset<UnityEngine.Object>(path, AssetsUtils.m_extPrefab));
			callback(instance.transform, path, arr);
		}
		else
		{
			Res.ResManager.Instance.LoadAssetsFromPool(path, pool, callback, 0, arr);
		}
	}

	/// <summary>
	/// A monopolizing scene shows the mask for that scene; any other scene only refreshes the
	/// current mask state.
	/// </summary>
	private static void OnOpenScene(UIScene scene, bool isMonopolize)
	{
		if (isMonopolize)
		{
			UIMask.Show(true, scene);
		}
		else
		{
			UIMask.UpdateShow();
		}
	}

	private static void EmitClosePanel(string panel)
	{
		Game.Sig.scene.emit_ClosePanel(panel);
	}

	private static void CloseMessageBox()
	{
		Singleton<MessageBoxManager>.Instance.CloseMessageBox(false);
	}

	private static string GetBlockedGuidePanelName()
	{
		return UIPanelName.BlockedGuidePanel.ToString();
	}
}
