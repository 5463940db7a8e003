/*
 * A result panel that plays a sound, loads a background texture and shows a once-per-second
 * countdown on its quit button. The countdown is built from the finish time of the current map's
 * setting. Clicking quit clears local player state and asks the server to leave the copy map.
 * OnUIResLoaded starts the countdown with InvokeRepeating, and OnPreDestroy cancels it.
 */
using PelnoTra;
using UnityEngine;
using Common;
using Network;
using Network.Messages;
using Locale;

public class GoddessCopyResultPanel : UIScene
{
    private GameObject QuitButton;

    private string[] BGPath = new string[]
    {
        "Textures/UI/Base_Bg_9",
        "",
        "",
    };

    private float m_curCount = 0;
    private float m_endTime = 0;

    public static GoddessCopyResultPanel Open()
    {
        // Passes true to the lookup, unlike Close, which uses the default.
        GoddessCopyResultPanel panel = UIManager.Instance.FindUISceneByType<GoddessCopyResultPanel>(true);
        if (panel == null)
        {
            panel = UIManager.Instance.OpenScene<GoddessCopyResultPanel>("UI/Panel/GoddessCopyResult/GoddessCopyResultPanel");
        }
        else
        {
            panel.gameObject.SetActive(true);
        }
        return panel;
    }

    public static void Close()
    {
        GoddessCopyResultPanel panel = UIManager.Instance.FindUISceneByType<GoddessCopyResultPanel>();
        if (panel != null)
        {
            UIManager.Instance.CloseScene(panel);
        }
    }

    public override UISceneType sceneType
    {
        get
        {
            return UISceneType.Loading;
        }
    }

    protected override void OnUIResLoaded()
    {
        QuitButton = _rootGameObject.transform.Find("Anchor/missTextInfo/quit").gameObject;
        UIEventListener.Get(QuitButton).onClick = QuitGoddessCFCopy;

        Database.Cfgmapsetting dgSetting = Database.Cfgmapsetting.Get(WorldState.activeScene.mapId);

        // m_endTime is an absolute time on the unscaled clock; for example, finish_time 30 at
        // unscaledTime 100.7 gives 100 + 30 = 130.
        m_curCount = dgSetting.finish_time;
        m_endTime = (int)Time.unscaledTime + m_curCount;
        // The first call fires immediately, then once per second.
        InvokeRepeating("CountDown", 0, 1);

        _LoadTexture(_rootTransform.Find("Anchor/missTextInfo/Offset/BG").GetComponent<UITexture>(), BGPath[0]);

        EventSound.play("pvp_lose");
    }

    public void QuitGoddessCFCopy(GameObject go)
    {
        PelnoTra.Scene tmpscene = WorldState.activeScene;
        // With no active scene or local player the method returns before the leave message is
        // sent, so the click does nothing.
        if (tmpscene == null)
            return;
        PelnoTra.LocalPlayer mainplayer = tmpscene.GetLocalPlayer();
        if (mainplayer == null)
            return;
        MainPanel panel = Singleton<SinglePanelMgr>.Instance.TryGetMainPanel();
        if (panel != null && panel.m_controlSkill != null)
        {
            panel.m_controlSkill.m_wakeTemp.SetActive(false);
        }
        PelnoTra.PlayerController playerController = mainplayer.actionCmdController as PelnoTra.PlayerController;
		PelnoTra.PlayerBT.Blackboard blackboard = playerController == null ? null : playerController.blackboard;
		if (blackboard != null) {
			// Clears the player controller's blackboard before leaving; a controller that isn't a
			// PlayerController is skipped.
			blackboard.EraseAll();
		}
        Network.Messages.U2GS_LeaveCopyMap testQucickStart = new Network.Messages.U2GS_LeaveCopyMap();
        Network.Networker.Instance.SendMessage(testQucickStart);
    }

    void CountDown()
    {
        print("当前剩余时间" + m_curCount);
        print("结束时间" + m_endTime);
        // Continuing the example, at unscaledTime 101.7 this gives 130 - 101 = 29.
        m_curCount = m_endTime - (int)Time.unscaledTime;
        // At zero the label is no longer updated, so it keeps the last value written (1). The
        // repeating invoke keeps running until OnPreDestroy.
        if (m_curCount <= 0)
        {
            m_curCount = 0;
            return;
        }
        // The localized text is a format string whose {0} receives the remaining whole seconds.
        QuitButton.transform.Find("txtlabel").GetComponent<UILabel>().text = string.Format(Singleton<TextManager>.Instance.GetText(Locale.TextDef.quit_strings), m_curCount.ToString());
    }

    protected override void OnPreDestroy()
    {
        CancelInvoke("CountDown");
    }

    private void _LoadTexture(UITexture bgTexture, string path)
    {

        TextureLoader.AsyncLoadTexture(path,
            delegate(UnityEngine.Object retObject)
            {
                Texture2D atlasTexture = retObject as Texture2D;
                // Each loaded result is either kept and tracked in m_dynaUsedTextures or unloaded
                // right away.
                if (bgTexture != null && atlasTexture != null)
                {
                    bgTexture.mainTexture = atlasTexture;

                    // add textures that need to unload to be added to _dynaUsedTextures
                    m_dynaUsedTextures.Add(atlasTexture);
                }
                else
                {
                    // ensure the texture is unloaded
                    TextureLoader.UnloadTexture(ref atlasTexture);
                }
            });
    }

}
