/*
 * Shows a small voice-playback popup beside a chat object and closes it once the clip's length has
 * elapsed. The static Open overloads reuse the existing panel or load it from its resource path,
 * then call Setup, which starts playback, sets the countdown and positions the panel.
 * OnUIResLoaded saves the master volume scale and lowers it to 0.2, and OnClose puts it back. A
 * background click, the static Close and timer expiry all end in OnClose, which stops any
 * AudioSource, restores the volume and closes the scene.
 */
using UnityEngine;
using Common;

class AudioPlayPanel : UIScene
{
    /// <summary>
    /// Master volume scale saved when the UI loads so OnClose can restore it; defaults to 1.
    /// </summary>
    private float m_volumeScale = 1f;

    #region static interface
    public static AudioPlayPanel Open(AudioClip clip, float len, GameObject go)
    {
        // A found panel is reactivated and set up again, so a repeat call replaces the clip and
        // timer on that panel instead of opening another.
        AudioPlayPanel m_ScenePanel = Common.UIManager.Instance.FindUISceneByType<AudioPlayPanel>(false);

        if (m_ScenePanel == null)
        {
            m_ScenePanel = Common.UIManager.Instance.OpenScene<AudioPlayPanel>("UI/Panel/ChatSystem/AudioPlayPanel");
        }
        else
        {
            m_ScenePanel.gameObject.SetActive(true);
        }

        m_ScenePanel.Setup(clip, len, go);

        return m_ScenePanel;
    }

    public static AudioPlayPanel Open(string clip, float len, GameObject go)
    {
        AudioPlayPanel m_ScenePanel = Common.UIManager.Instance.FindUISceneByType<AudioPlayPanel>(false);

        if (m_ScenePanel == null)
        {
            m_ScenePanel = Common.UIManager.Instance.OpenScene<AudioPlayPanel>("UI/Panel/ChatSystem/AudioPlayPanel");
        }
        else
        {
            m_ScenePanel.gameObject.SetActive(true);
        }

        m_ScenePanel.Setup(clip, len, go);

        return m_ScenePanel;
    }

    public static void Close()
    {
        AudioPlayPanel m_ScenePanel = Common.UIManager.Instance.FindUISceneByType<AudioPlayPanel>(false);

        if (m_ScenePanel != null)
        {
            m_ScenePanel.OnClose(null);
        }
    }
    #endregion

    private AudioSource audioSrc = null;
    private UISprite m_icon;
    private UILabel m_desc;
    private float m_timer;

    #region Impletement UIScene event
    protected override void OnUIResLoaded()
    {
        Transform trans = rootTransform.FindChild("Anchor/Desc");
        m_desc = trans == null ? null : trans.GetComponent<UILabel>();

        // 添加关闭的监听
        UIEventListener.Get(rootTransform.FindChild("Anchor/BG").gameObject).onClick = delegate(GameObject _go) { Close(); };

        trans = rootTransform.FindChild("Anchor/Icon");
        m_icon = trans == null ? null : trans.GetComponent<UISprite>();

        m_volumeScale = SoundSystem.masterVolumeScale;
        SoundSystem.masterVolumeScale = 0.2f;
    }
    #endregion

    #region Setup AudioPlayer
    private void Setup(AudioClip clip, float len, GameObject go)
    {
        audioSrc = Common.UnityUtils.RequireComponent<AudioSource>(rootGameObject);
        audioSrc.clip = clip;
        audioSrc.Play();

        // Countdown in seconds; the label shows it with two decimals and a trailing apostrophe,
        // e.g. 3.5 becomes 3.50'.
        m_timer = len;

        if (m_desc)
        {
            m_desc.text = m_timer.ToString("f2") + "'";
            m_desc.color = Color.green;
        }

        Reposition(go);
    }

    private void Setup(string clip, float len, GameObject go)
    {
        // This overload hands the clip to the voice plugin, so no AudioSource is created here.
        VoicePlugin.Interface.PlayAudio(clip);

        m_timer = len;

        if (m_desc)
        {
            m_desc.text = m_timer.ToString("f2") + "'";
            m_desc.color = Color.green;
        }

        Reposition(go);
    }
    #endregion
    #region Reposition

    private void Reposition(GameObject go)
    {
        UISprite bg = rootTransform.FindChild("Anchor/BG").GetComponent<UISprite>();

        if (go != null && bg)
        {
            // 目标物体NGUI下的位置
            float r = UIRoot.GetPixelSizeAdjustment(rootGameObject);
            Vector3 pos = UICamera.currentCamera.WorldToScreenPoint(go.transform.position);

            // The background size is divided by the NGUI pixel adjustment to get screen pixels,
            // then the panel is shifted right by one width and up by 0.6 of a height from the
            // target's screen point.
            var w = ((UIWidget)bg).width / r;
            var h = ((UIWidget)bg).height / r;
            pos.x = pos.x + w;
            pos.y = pos.y + h * 0.6f;

            var offset = new Vector3(w, h, 0);

            // Clamps so a w by h box centred on pos stays on screen; e.g. w = 200 and pos.x = 50
            // gives 50 - 100 < 0, so pos.x becomes 100.
            if (pos.x - offset.x / 2f < 0f)
            {
                pos.x = offset.x / 2f;
            }
            if (pos.x + offset.x / 2f > ScreenTool.width)
            {
                pos.x = ScreenTool.width - offset.x / 2f;
            }
            if (pos.y - offset.y / 2f < 0f)
            {
                pos.y = offset.y / 2f;
            }
            if (pos.y + offset.y / 2f > ScreenTool.height)
            {
                pos.y = ScreenTool.height - offset.y / 2f;
            }
            rootTransform.position = UICamera.currentCamera.ScreenToWorldPoint(pos);
        }
        else
        {
            // Without a target or background sprite, the panel is placed at screen point (0.5,
            // 0.5) at zero depth.
            Vector3 pos = new Vector3(0.5f, 0.5f, 0);
            rootTransform.position = UICamera.currentCamera.ScreenToWorldPoint(pos);
        }
    }
    #endregion

    public override void OnUpdate()
    {
        // Counts down by frame time; once below zero the panel closes itself through OnClose,
        // which also restores the volume.
        m_timer -= Time.deltaTime;

        if (m_timer < 0) OnClose(null);

        if(m_desc)
            m_desc.text = m_timer.ToString("f2") + "'";
    }

    #region Private impletements
    private void OnClose(GameObject go)
    {
        if (audioSrc != null)
        {
            audioSrc.Stop();
        }

        SoundSystem.masterVolumeScale = m_volumeScale;

        UIManager.Instance.CloseScene(this);
    }
    #endregion
}
