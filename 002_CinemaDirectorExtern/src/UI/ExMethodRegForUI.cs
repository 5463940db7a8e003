/*
 * Static table of callbacks through which this UI code reaches the host: sounds, help panels,
 * prefab loading, scene open and close, masking, log forwarding, texture unloading, message boxes
 * and panel-type rules. Every slot is null until InitMethod runs. InitMethod then overwrites all
 * fourteen at once, so a null argument clears that slot. UIButtonDefine and UICanvas read the
 * fields directly and check for null at most call sites.
 */
using System;
using BrameroResources;
using UnityEngine;
using UI;
using Common;

namespace UI
{
	public class ExMethodRegForUI {
		public delegate void dlgtEventSoundPlay(int type);
		internal static dlgtEventSoundPlay _EventSoundPlay;
		/// <summary>
		/// Same int-to-void shape as dlgtEventSoundPlay; UIButtonDefine invokes this slot with its
		/// TBtnType cast to int.
		/// </summary>
		public delegate void dlgtEventSoundPlay2(int type);
		internal static dlgtEventSoundPlay2 _EventSoundPlay2;
		public delegate void dlgtOpenHelpPanel(string name);
		internal static dlgtOpenHelpPanel _OpenHelpPanel;
		/// <summary>
		/// UICanvas passes the scene id and monopolize flag as arr, and its callback reads them
		/// back as parms[0] and parms[1], so it relies on the loader handing arr through.
		/// </summary>
		public delegate void dlgtLoadUIPrefab(string path, SpawnPool pool, bool sync = true, Action<Transform, string, object[]> callback = null, params object[] arr);
		internal static dlgtLoadUIPrefab _LoadUIPrefab;
		public delegate void dlgtOnOpenScene(UIScene scene, bool isMonopolize);
		internal static dlgtOnOpenScene _OnOpenScene;
		public delegate void dlgtEmitClosePanel(string sceneName);
		internal static dlgtEmitClosePanel _EmitClosePanel;
		public delegate void dlgtUIMaskShow(bool isShow, UIScene scene);
		internal static dlgtUIMaskShow _UIMaskShow;
		public delegate void dlgtLogUploaderLogHandler(string condition, string stackTrace, LogType type);
		internal static dlgtLogUploaderLogHandler _LogUploaderLogHandler;
		/// <summary>
		/// The ref parameter lets the callee replace or clear the caller's texture variable.
		/// </summary>
		public delegate void dlgtUnloadTexture(ref Texture2D texture);
		internal static dlgtUnloadTexture _UnloadTexture;
		public delegate void dlgtCloseMessageBox();
		internal static dlgtCloseMessageBox _CloseMessageBox;
		public delegate int dlgtGetPanelTypeID(string panelName);
		internal static dlgtGetPanelTypeID _GetPanelTypeID;
		public delegate bool dlgtIsPanelExclusionary(int fromType, int toType);
		internal static dlgtIsPanelExclusionary _IsPanelExclusionary;
		public delegate string dlgtGetBlockedGuidePanelName();
		internal static dlgtGetBlockedGuidePanelName _GetBlockedGuidePanelName;
		public delegate void dlgEventShowHelpBtn(string panelName, GameObject obj);
		internal static dlgEventShowHelpBtn _EventShowHelpBtn;
		

		/// <summary>
		/// Arguments are positional: dlgt1 to dlgt14 fill the slots in declaration order. The two
		/// sound delegates share a signature, so swapping them still compiles.
		/// </summary>
		public static void InitMethod(dlgtEventSoundPlay dlgt1,
                                      dlgtEventSoundPlay2 dlgt2,
                                      dlgtOpenHelpPanel dlgt3,
                                      dlgtLoadUIPrefab dlgt4,
                                      dlgtOnOpenScene dlgt5,
                                      dlgtEmitClosePanel dlgt6,
                                      dlgtUIMaskShow dlgt7,
                                      dlgtLogUploaderLogHandler dlgt8,
                                      dlgtUnloadTexture dlgt9,
                                      dlgtCloseMessageBox dlgt10,
                                      dlgtGetPanelTypeID dlgt11,
                                      dlgtIsPanelExclusionary dlgt12,
                                      dlgtGetBlockedGuidePanelName dlgt13,
                                      dlgEventShowHelpBtn dlgt14)
		{
			_EventSoundPlay = dlgt1;
			_EventSoundPlay2 = dlgt2;
			_OpenHelpPanel = dlgt3;
			_LoadUIPrefab = dlgt4;
			_OnOpenScene = dlgt5;
			_EmitClosePanel = dlgt6;
			_UIMaskShow = dlgt7;
			_LogUploaderLogHandler = dlgt8;
			_UnloadTexture = dlgt9;
			_CloseMessageBox = dlgt10;
			_GetPanelTypeID = dlgt11;
			_IsPanelExclusionary = dlgt12;
			_GetBlockedGuidePanelName = dlgt13;
			_EventShowHelpBtn = dlgt14;
		}
	}
}
