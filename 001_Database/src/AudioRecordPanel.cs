/*
 * Shows a voice-recording status overlay whose look changes with a three-way state: recording,
 * option or failed. Open loads the panel or reactivates the existing one and sets the recording
 * cap; once resources load, the widgets are cached and the panel enters the recording state.
 * Assigning the state property calls SetState, which swaps the icon, text and colour and resets
 * the bar animation. Each frame, OnUpdate steps the bars and fills the timer while recording, and
 * closes the panel a little over a second after entering the failed state.
 */
using System.Collections.Generic;
using UnityEngine;
using Common;

internal class AudioRecordPanel : UIScene
{
    public enum TState
    {
        None = -1,
        Recording,
        Option,
        Failed,
        End,
    }

    /// <summary>
    /// Recording cap in seconds, replaced by Open; used as the divisor for the fill ratio, so it
    /// must be positive for the fill to stay in 0..1.
    /// </summary>
    private float KMaxTime = 15f;
    private const float KFailedDispTime = 1f;
    private const float KAnimExTime = 0.2f;
    /// <summary>
    /// Starts at None so the first change to any real state goes through SetState.
    /// </summary>
    private TState m_state = TState.None;
    private UISprite m_iconFrame;
    private UISprite m_icon;
    private UILabel m_desc;
    private UILabel m_val;

    private Vector3 m_iconOriPos = Vector3.zero;
    private List<Transform> m_anims = new List<Transform>();
    /// <summary>
    /// Only advanced in the failed state, where it counts toward automatic closing.
    /// </summary>
    private float m_timer;
    /// <summary>
    /// Set when resources load rather than in SetState, so elapsed time runs from panel load.
    /// </summary>
    private float m_recordStartTime;
    private float m_recordTimer;
    private int m_animIndex;

    public static AudioRecordPanel Open(float maxTime)
    {
        AudioRecordPanel uiScene = UIManager.Instance.FindUISceneByType<AudioRecordPanel>();
        if (uiScene == null)
        {
            uiScene = UIManager.Instance.OpenScene<AudioRecordPanel>("UI/Panel/ChatSystem/AudioRecordPanel", true, true);
        }
        else
        {
            uiScene.gameObject.SetActive(true);
        }

        // Runs for both a fresh and a reused panel, so each open replaces the previous cap.
        uiScene.KMaxTime = maxTime;

        return uiScene;
    }
    public static void Close()
    {
        AudioRecordPanel uiScene = UIManager.Instance.FindUISceneByType<AudioRecordPanel>();
        if (uiScene != null)
        {
            uiScene.OnClose(null);
        }
    }

    protected override void OnUIResLoaded()
    {
        m_recordStartTime = Time.time;

        Transform desc = rootTransform.FindChild("Anchor/Desc");
        m_desc = desc == null ? null : desc.GetComponent<UILabel>();
        Transform time = rootTransform.FindChild("Anchor/Time");
        m_val = time == null ? null : time.GetComponent<UILabel>();
        Transform timer = rootTransform.FindChild("Anchor/Timer");
        m_iconFrame = timer == null ? null : timer.GetComponent<UISprite>();
        if (m_iconFrame)
        {
            m_iconFrame.fillAmount = 0f;
        }
        Transform icon = rootTransform.FindChild("Anchor/Icon");
        if (icon)
        {
            m_icon = icon.GetComponent<UISprite>();
            m_iconOriPos = icon.localPosition;
        }
        Transform parent = rootTransform.FindChild("Anchor/Record");
        if (parent)
        {
            // Bars are gathered in hierarchy order, which becomes the order they light up, and
            // start hidden.
            for (int ix = 0; ix < parent.childCount; ix++)
            {
                m_anims.Add(parent.GetChild(ix));
                m_anims[ix].gameObject.SetActive(false);
            }
        }

        SetState(TState.Recording);
    }

    public TState state
    {
        get { return m_state; }
        set
        {
            // Reassigning the current state is ignored, so the bar animation and its timer aren't
            // restarted.
            if (m_state != value)
            {
                SetState(value);
            }
        }
    }

    private void SetState(TState val)
    {
        m_state = val;
        string sprName = "";
        string desc = "";
        Color col = Color.white;

        // None and End match no case, leaving an empty sprite name and text in white.
        switch (m_state)
        {
            case TState.Recording:
                {
                    m_animIndex = 0;
                    m_recordTimer = 0f;
                    sprName = "voice_re";
                    desc = Locale.TextManager.GetText_S(Locale.TextDef.chat_audio_state_recording);
                    col = Color.white;
                }
                break;
            case TState.Option:
                {
                    sprName = "voice_ca";
                    desc = Locale.TextManager.GetText_S(Locale.TextDef.chat_audio_state_option);
                    col = Color.red;
                }
                break;
            case TState.Failed:
                {
                    sprName = "voice_war";
                    desc = Locale.TextManager.GetText_S(Locale.TextDef.chat_audio_state_failed);
                    col = Color.white;
                }
                break;
        }

        if (m_desc)
        {
            m_desc.text = desc;
            m_desc.color = col;
        }
        if (m_icon)
        {
            // Only the recording icon keeps its authored position; other states move it to the
            // anchor origin.
            m_icon.transform.localPosition = m_state == TState.Recording ? m_iconOriPos : Vector3.zero;
            UISpriteData iData = m_icon.atlas.GetSprite(sprName);
            m_icon.spriteName = sprName;
            // Width and height come from the atlas entry when it exists; otherwise the previous
            // size stays.
            if (iData != null)
            {
                m_icon.width = iData.width;
                m_icon.height = iData.height;
            }
        }
        if (m_iconFrame)
        {
            m_iconFrame.gameObject.SetActive(m_state == TState.Recording);
        }
        if (m_val)
        {
            m_val.gameObject.SetActive(m_state == TState.Recording);
        }
        // All bars are hidden here; OnUpdate lights them again during recording.
        for (int ix = 0; ix < m_anims.Count; ix++)
        {
            m_anims[ix].gameObject.SetActive(false);
        }
    }

    public override void OnUpdate()
    {
        // Closes once more than KFailedDispTime seconds have built up in the failed state.
        if (m_state == TState.Failed)
        {
            m_timer += Time.deltaTime;
            if (m_timer > KFailedDispTime)
            {
                OnClose(null);
                return;
            }
        }
        else if (m_state == TState.Recording)
        {
            m_recordTimer += Time.deltaTime;
            // Every 0.2 seconds one more bar lights up; with 3 bars the index runs 1, 2, 3, 0,
            // showing one, two, all three, then none.
            if (m_recordTimer > KAnimExTime)
            {
                m_recordTimer = 0f;
                m_animIndex++;
                // Wrapping only above Count lets the step at Count light every bar.
                if (m_animIndex > m_anims.Count)
                {
                    m_animIndex = 0;
                }
                for (int ix = 0; ix < m_anims.Count; ix++)
                {
                    m_anims[ix].gameObject.SetActive(ix < m_animIndex);
                }
            }
            // Elapsed time is clamped to the cap, e.g. 7.5 s of 15 fills half the frame and reads
            // "7.50'".
            float val = Time.time - m_recordStartTime;
            val = val > KMaxTime ? KMaxTime : val;
            if (m_iconFrame)
            {
                m_iconFrame.fillAmount = val / KMaxTime;
            }
            if (m_val)
            {
                m_val.text = val.ToString("f2") + "\'";
            }
        }
    }

    void OnClose(GameObject go)
    {
        UIManager.Instance.CloseScene(this, true);
    }
}
