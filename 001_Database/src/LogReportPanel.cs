/*
 * Lists the newest local log folders as selectable rows and uploads the files in the selected
 * folders. Open reuses an existing panel or loads the prefab. OnUIResLoaded wires the close and
 * submit buttons and starts the InitLogs coroutine, which waits for the folder list and builds one
 * LogItem row per folder. OnSubmit reads every top-level file in each selected folder, sends
 * non-empty contents to two reporters, shows a prompt and closes the panel.
 */
using System.IO;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;
using Common;


class LogReportPanel : UIScene
{
    /// <summary>
    /// Caps how many of the last folders in the list returned by LogUploader.GetLogDirs are shown.
    /// </summary>
    public static int KMaxLog = 5; //最大上传log数
    /// <summary>
    /// Folder names from the rows are joined onto this path when files are read for upload.
    /// </summary>
    public static string KLogPath = Common.FileUtils.WritablePath + "/Log";
    List<LogItem> m_logs = new List<LogItem>();
    public static LogReportPanel Open()
    {
        var logPanel = Common.UIManager.Instance.FindUISceneByType<LogReportPanel>(false);
        if (logPanel == null)
        {
            logPanel = Common.UIManager.Instance.OpenScene<LogReportPanel>("UI/Panel/LogReport/LogReport", true, true);
        }
        else
        {
            // An existing panel is only made visible again; its rows are not rebuilt.
            logPanel.rootGameObject.SetActive(true);
        }
        return logPanel;
    }
    public static void Close()
    {
        var logPanel = Common.UIManager.Instance.FindUISceneByType<LogReportPanel>(false);
        if (logPanel != null)
        {
            logPanel.OnClose(null);
        }
    }

    /// <summary>
    /// 初始化UI完成的回调函数, 保证在此回调中调用成员控件
    /// </summary>
    protected override void OnUIResLoaded()
    {
        ResourcePatch.DoLog("On awake log panel");
        var closeTs = rootTransform.FindChild("Anchor/Close");
        if (closeTs)
        {
            UIEventListener.Get(closeTs.gameObject).onClick += OnClose;
        }
        var submitTs = rootTransform.FindChild("Anchor/Submit");
        if (submitTs)
        {
            UIEventListener.Get(submitTs.gameObject).onClick += OnSubmit;
        }

        Common.Root.coro.StartCoroutine(InitLogs());
    }

    private IEnumerator InitLogs()
    {
        List<string> sort_dirs = null;
        bool isLoad = false;
        // Polls every 0.5 seconds until GetLogDirs returns a list. The wait comes after each
        // check, so rows appear no sooner than half a second after load.
        while (!isLoad)
        {
            sort_dirs = LogUploader.GetLogDirs();
            isLoad = sort_dirs != null;
            yield return new WaitForSeconds(0.5f);
        }
        var grid = rootTransform.FindChild("Anchor/List/Grid");
        //InitLogItem
        GameObject prefab = Res.ResManager.Instance.SyncLoadUIAsset<GameObject>("UI/Panel/LogReport/LogItem", null);
        yield return prefab;
        //Check count
        int startNow;
        // Keeps the tail of the list. For example, 8 folders with KMaxLog 5 gives startNow 3, so
        // indices 3 to 7 are shown.
        if (sort_dirs.Count > KMaxLog)
        {
            startNow = sort_dirs.Count - KMaxLog;
        }
        else
        {
            startNow = 0;
        }
        for (int i_i = startNow; i_i < sort_dirs.Count; i_i++)
        {            
            var i = NGUITools.AddChild(grid.gameObject, prefab);
            if (i != null)
            {
                // The row is activated before AddComponent, so LogItem.Awake runs right away and
                // finds its label before dir is assigned.
                i.SetActive(true);
                var dir = sort_dirs[i_i].Replace('\\', '/');
                var item = i.AddComponent<LogItem>();
                // Only the last path segment is kept, after backslashes are turned into slashes;
                // OnSubmit joins this name back onto KLogPath.
                item.dir = dir.Substring(dir.LastIndexOf("/") + 1);
                m_logs.Add(item);
            }
        }
        grid.GetComponent<UIGrid>().repositionNow = true;
        grid.parent.GetComponent<UIScrollView>().ResetPosition();
    }

    void OnSubmit(GameObject go)
    {
        for (int i = 0; i < m_logs.Count; i++)
        {
            if (m_logs[i].selected)
            {
                // Subfolders are not searched; only the files directly inside the folder are read.
                var files = Directory.GetFiles(KLogPath + "/" + m_logs[i].dir, "*", SearchOption.TopDirectoryOnly);
                foreach (var file in files)
                {
                    var filePath = file;
                    filePath = filePath.Replace('\\', '/');
                    try
                    {
                        FileStream fs = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                        if (fs != null)
                        {
                            StreamReader sr = new StreamReader(fs, Encoding.UTF8);
                            string content = sr.ReadToEnd();
                            if (content.Length > 0)
                            {
                                // The report name is the folder name directly followed by the file
                                // name, with no separator; folder "a" and file "b.txt" give
                                // "ab.txt".
                                CrashReporter.Report("log", content, m_logs[i].dir + filePath.Substring(filePath.LastIndexOf('/') + 1));
                                LogUploader.LogHandler(
                                    PlatformHelper.SoftID.id + "_log",
                                    content, 
                                    LogType.Assert
                                );
                            }
                            sr.Close();
                            fs.Close();
                        }
                    }
                    catch (Exception)
                    {
                    }                    
                }
            }
        }

        Singleton<SinglePanelMgr>.Instance.MessagePanel(
            MsgType.SystemPrompt,
            Locale.TextManager.GetText_S(Locale.TextDef.system_log_submit_tips),
            null, null, 0, MsgPriority.Low, true, true);
        OnClose(null);
    }

    void OnClose(GameObject go)
    {
        Common.UIManager.Instance.CloseScene(this, true);
    }

    class LogItem : MonoBehaviour
    {
        private string m_dir = "";
        /// <summary>
        /// Rows start selected, so Submit uploads every listed folder unless the user unticks some.
        /// </summary>
        private bool m_selected = true;
        private UILabel m_label;
        void Awake()
        {
            UIEventListener.Get(this.gameObject).onClick += OnSelectItem;
            m_label = transform.FindChild("Name").GetComponent<UILabel>();
            UpdateUI();
        }
        void UpdateUI()
        {
            var selTs = this.transform.FindChild("Check/Sel");
            if (selTs)
            {
                selTs.gameObject.SetActive(m_selected);
            }            
        }
        void OnSelectItem(GameObject go)
        {
            // Goes through the property so that the check mark is refreshed.
            selected = !m_selected;
        }
        public string dir
        {
            get
            {
                return m_dir;
            }
            set
            {
                // The label is updated only if Awake has already found it.
                m_dir = value;
                if (m_label)
                {
                    m_label.text = this.dir;
                }
            }
        }
        public bool selected
        {
            get
            {
                return m_selected;
            }
            set
            {
                m_selected = value;
                UpdateUI();
            }
        }
    }

}
