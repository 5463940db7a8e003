/*
 * Shows the update download screen. It builds a progress bar from a prefab and stretches the
 * background to cover the screen. Callers then set the title, prompt, versions and total byte
 * size. Each frame OnUpdate animates dots after the title. Once m_bInited is true it also
 * refreshes the bar and the "current/total M" label from m_fCurrentSize. The value can be written
 * directly or through the ValueGeter callback, which runs just before it is read. Most setters do
 * nothing until the UI resources have loaded.
 */
using UnityEngine;

public class UpdatingPanel : UIScene
{
    const string               ms_newProgressBarPrefanPath = "Default/UI/LoadingPage/NewProgressBar";
    UnityEngine.GameObject     m_progressBarPrefab;
    UnityEngine.GameObject     m_progressAnchor;
    UnityEngine.GameObject     m_currentVersion;
    UnityEngine.GameObject     m_serverVersion;
    UnityEngine.GameObject     m_downloadInfo;
    UnityEngine.GameObject     m_versionInfo;
    UnityEngine.GameObject     m_currentVersionTitle;
    UnityEngine.GameObject     m_serverVersionTitle;
    UIProgressBar              m_progressBarObj;
    UILabel                    m_currentSize;
    UILabel                    m_title;
    UILabel                    m_prompt;
    /// <summary>
    /// Starts at 1 so the progress ratio has a nonzero divisor before SetTotalUpdateSize is called.
    /// </summary>
    public float               m_fTotalSize = 1;
    string                     m_fTotalSizeM = string.Empty;
    public GetValue            ValueGeter;
    /// <summary>
    /// Until a caller sets this, OnUpdate only animates the title dots and leaves the bar and size
    /// label untouched.
    /// </summary>
    public bool                m_bInited;
    public float               m_fCurrentSize = 0;
    string                     m_dot = "";
    string                     m_titleStr = "";
    UITexture                  m_bg;
    int                        m_frameCounter = 0;
    float                      m_nowTime = 0f;
    float                      m_yetTime = 0f;
    float                      m_yetProgress = 0f;

    public delegate void GetValue();

    protected override void OnUIResLoaded()
    {
        m_downloadInfo        = GetChild("DownloadInfo");
        m_versionInfo         = GetChild("VersionInfo");
        m_progressAnchor      = GetChild("ProgressBarAnchor");
        m_currentSize         = GetChild("DownloadInfo/CurrentSize").GetComponent<UILabel>();
        m_title               = GetChild("Title").GetComponent<UILabel>();
        m_prompt              = GetChild("Prompt").GetComponent<UILabel>();
        m_currentVersion      = GetChild("VersionInfo/CurrentVersion");
        m_serverVersion       = GetChild("VersionInfo/ServerVersion");
        m_currentVersionTitle = GetChild("VersionInfo/CurrentVersionTitle");
        m_serverVersionTitle  = GetChild("VersionInfo/ServerVersionTitle");
        m_prompt.text         = string.Empty;
        // Holds the instantiated child under the anchor, not the loaded asset, so InitPanel
        // positions and scales the copy in the scene.
        m_progressBarPrefab   = NGUITools.AddChild(m_progressAnchor, Res.ResManager.Instance.SyncLoadUIAsset<UnityEngine.GameObject>(ms_newProgressBarPrefanPath));


        InitPanel();
    }

    protected override void OnStart()
    {
        Common.CommonHelper.UIHelps.CloseOpenedUIPanel<LoadingPanel>();
    }

    protected override void OnPreDestroy()
    {
        if (null != m_bg)
        {
            Common.CommonHelper.UIHelps.UnloadTexture(ref m_bg);
        }
    }

    void InitPanel()
    {
        if (null != m_progressBarPrefab)
        {
            m_progressBarPrefab.transform.localPosition      = new Vector3(0, 0, 0);
            m_progressBarPrefab.transform.localScale         = new Vector3(1.2f, 1f, 1f);
            UIProgressBar uiBar                              = m_progressBarPrefab.GetComponentInChildren<UIProgressBar>();

            if (null != uiBar)
            {
                // Starts at 0.05 so a small part of the bar is visible before any progress
                // arrives.
                uiBar.value         = 0.05f;
                m_progressBarObj    = uiBar;
            }
        }

        m_currentSize.text = "0M";

        InitBackGroundSize();
    }
    void InitBackGroundSize()
    {
        if (null != GetChild("Texture"))
        {
            UITexture tex           = GetChild("Texture").GetComponent<UITexture>();

            if (null != tex)
            {
                float scale         = Common.CommonHelper.UIHelps.activeScale;
                float overScale     = 1.01f;
                float resultWidth   = ScreenTool.width * scale * overScale;
                float resultHeight  = ScreenTool.height * scale * overScale;
                // Uses the larger of the two ratios so the texture covers the whole screen.
                // Example: a 1920x1080 screen at scale 1 gives 1939.2x1090.8. A 1024x512 texture
                // has ratios 1.894 and 2.130, so it becomes 2181x1090 after the int cast
                // truncates.
                float overRate      = resultWidth / (float)tex.width > resultHeight / (float)tex.height ? resultWidth / (float)tex.width : resultHeight / (float)tex.height;
                tex.width           = (int)(tex.width * overRate);
                tex.height          = (int)(tex.height * overRate);
            }
        }
    }
    public void SetVersionInfor(string currentVersion, string serverVersion)
    {
        GetChild("VersionInfo/CurrentVersion").GetComponent<UILabel>().text = currentVersion;
        // An empty server version falls back to the current version, so both labels match.
        GetChild("VersionInfo/ServerVersion").GetComponent<UILabel>().text  = serverVersion == "" ? currentVersion : serverVersion;
    }

    public void SetTotalUpdateSize(float totalSize)
    {
        m_fTotalSize  = totalSize;
        // Converts bytes to MiB with one decimal place. For example, 5242880 gives "/5.0M", which
        // OnUpdate appends to the current size.
        m_fTotalSizeM = "/" + (totalSize / 1048576.0f).ToString("F1") + "M";
    }

    public void SetTitle(string title)
    {
        // Calls made before loading are dropped, not queued, so the title must be set again
        // afterwards.
        if (!hasLoaded)
        {
            return;
        }

        m_titleStr  = title;
        m_title.text = title;
    }

    public void SetPrompt(string prompt)
    {
        if (!hasLoaded)
        {
            return;
        }

        m_prompt.text = prompt;
    }

    public void HideLabels()
    {
        if (!hasLoaded)
        {
            return;
        }

        m_downloadInfo.SetActive(false);
        m_versionInfo.SetActive(false);
    }

    public void ShowLabels()
    {
        if (!hasLoaded)
        {
            return;
        }

        m_downloadInfo.SetActive(true);
        m_versionInfo.SetActive(true);
    }

    public void HideDownloadInfo(bool hide = true)
    {
        // Rebinds m_downloadInfo from the panel instance registered with the UI manager instead of
        // checking hasLoaded. A missing child is logged together with the stack trace.
        UpdatingPanel obj = Common.UIManager.Instance.FindUISceneByType<UpdatingPanel>();
        if (obj != null)
        {
            m_downloadInfo = obj.GetChild("DownloadInfo");
            if (m_downloadInfo != null)
            {
                m_downloadInfo.SetActive(!hide);
            }
            else
            {
                Common.ULogFile.sharedInstance.Log(" NULL from: " + StackTraceUtility.ExtractStackTrace());
            }
        }
    }

    public void ShowVersionInfo(bool bShow = true)
    {
        if (!hasLoaded)
        {
            return;
        }

        m_currentVersion.SetActive(bShow);
        m_serverVersion.SetActive(bShow);
    }

    public void ShowProgressBar(bool bShow = true)
    {
        if (null != m_progressAnchor)
        {
            m_progressAnchor.SetActive(bShow);
        }
    }

    public override void OnUpdate()
    {
        if (m_bInited)
        {
            if (null != ValueGeter)
                ValueGeter();
            // Example: 2621440 of 5242880 bytes gives a value of 0.5 and the text "2.5M/5.0M".
            m_progressBarObj.value = m_fCurrentSize / m_fTotalSize;
            m_currentSize.text = (m_fCurrentSize / 1048576.0f).ToString("F1") + "M" + m_fTotalSizeM;
        }

        m_frameCounter++;
        // The counter runs 1 to 240 and then resets. The dots read "" until frame 60, "." from 60,
        // ".." from 120 and "..." from 180 until the reset.
        if (m_frameCounter > 240)
        {
            m_frameCounter = 0;
            m_dot = "";
        }
        if (m_frameCounter == 60)
            m_dot = ".";
        if (m_frameCounter == 120)
            m_dot = "..";
        if (m_frameCounter == 180)
            m_dot = "...";

        // Rebuilt each frame from m_titleStr, so SetTitle only changes the base text and the dots
        // follow it.
        m_title.text = string.Format("{0}{1}", m_titleStr, m_dot);
    }
};
