/*
 * Static helpers for the resource patch flow: checking that a scene's packed asset exists, asking
 * the player to quit and update resources, and writing error logs to the patch log channel.
 * Choosing the update button sets the update flags and hooks a one-time exit handler before
 * returning to the start screen.
 */
using System;
using Common;
using BrameroResources;
using PelnoTra;

using UnityEngine;

public class ResourcePatch
{
    public static bool bSkip;
    public static bool bUpdateToNewLevel;

    public static void DoLog(string text)
    {
        ULogFile.sharedInstance.LogEx("PatchsLog", text);
    }

    /// <summary>
    /// In RESOURCESLOAD mode no file check is made and the result is true. Otherwise the checked
    /// path is the asset root plus /ab/scenes/output/, the level name and .upg.
    /// </summary>
    public static  bool CheckSceneAssetFile(int mapId, string levelName)
    {
        if (Global.LoadMode == GAMELOADMODE.RESOURCESLOAD)
            return true;

        string levelAssetName = Common.FileUtils.GetAssetRoot() + "/ab/scenes/output/" + levelName + ".upg";
        return Selrifen.Code.Logic.UpdateSystem.Instance.CheckSceneResExist(mapId, levelAssetName, null);
    }

    public static bool g_updateToNewResLeve = false;

    /// <summary>
    /// Removes itself from the exit signal, so it runs once for each subscription the update button
    /// makes.
    /// </summary>
    private static void ExitSceneFunc()
    {
        Singleton<SinglePanelMgr>.Instance.updatingPanel.ShowVersionInfo(false);
        Game.Sig.scene.slot_ExitGame -= ExitSceneFunc;
    }

    public static bool canUpdateToNextRes()
    {
        return false;
    }

    public static void checkWhetherCanUpdateToNextRes(GameObject go)
    {
        ButtonInformation button = new ButtonInformation();
        button.buttonName = Locale.TextManager.GetText_S(Locale.TextDef.C_4);
        button.buttonFunc = null;
        button.buttonDelegate = (GameObject _go) =>
        {
            bUpdateToNewLevel = true;
            bSkip = false;
            g_updateToNewResLeve = true;
            Game.Sig.scene.slot_ExitGame += ExitSceneFunc;
            LoginLogic.QuitToStartGame(true);
        };

        ButtonInformation button2 = new ButtonInformation();
        button2.buttonName = Locale.TextManager.GetText_S(Locale.TextDef.D_4);
        button2.buttonFunc = null;
        button2.buttonDelegate = (GameObject _go) =>
        { };

        // The "[ff0000]" prefix is an NGUI color tag that shows the tip in red.
        string tip = "[ff0000]" + Locale.TextManager.GetText_S(Locale.TextDef.login_updateAssets);
        if (Singleton<LocalVersion>.Instance.developer)
        {
            tip = tip + "lost scene: " ;
        }
        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, tip, button, button2);
    }

    #region 请求版本信息的回调函数

    /// <summary>
    /// Has the shape of Unity's log callback. Only errors and exceptions are written, and if
    /// building or writing that entry throws, a second entry carries the exception message in place
    /// of the stack.
    /// </summary>
    public static void _OnDebugLogCallbackHandler(string name, string stack, LogType type)
    {
        if (type == LogType.Error || type == LogType.Exception)
        {
            try
            {
                ULogFile.sharedInstance.LogWarningEx("PatchsLog", name + " Time Info : " + UnityEngine.Time.time + "/" + UnityEngine.Time.frameCount + "\n" + stack);
            }
            catch (Exception e)
            {
                ULogFile.sharedInstance.LogWarningEx("PatchsLog", name + " Time Info : " + UnityEngine.Time.time + "/" + UnityEngine.Time.frameCount + "\n" + e.Message);
            }
        }
    }

    #endregion
}
