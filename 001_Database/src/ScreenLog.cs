/*
 * Keeps timestamped log, warning and error lines in a static in-memory list and creates a
 * persistent host object on the first log call. When quickHideUIMode is on, the same component
 * lets a right click cycle through three UI visibility modes.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Diagnostics;
using Common;

public class ScreenLog : MonoBehaviour
{
    public static bool isShowLog = false;        //是否显示screenlog
    private static ScreenLog _Instance = null;
    static List<LogLine> listLine = new List<LogLine>();
	static int maxCount = 300;
	static int unSeeCount = 0;
	static bool isShowConsole = false;
    /// <summary>
    /// DontDestroyOnLoad keeps the host alive across scene loads, so it is made only once. Like all
    /// GameObject creation, this has to happen on Unity's main thread.
    /// </summary>
    private static void CreateInstance()
    {
        if (_Instance != null)
            return;
        GameObject go = new GameObject("[ScreenLog]");
        _Instance = go.AddComponent<ScreenLog>();
        DontDestroyOnLoad(go);
    }
    static Vector2 scrollPosition = new Vector2(0, 0);
    int xPos = 400;
    int yPos = 300;
    int wValue = 40;
    int hValue = 30;
    private bool isZooming;

    public static bool quickHideUIMode = false;
    int uiMode = 1;
    /// <summary>
    /// 打印Log
    /// </summary>
    public static void Log(string content, params object[] arr)
    {
        AddLine(LOG_TYPE.LOG, content, arr);
    }

    /// <summary>
    /// The loop starts at frame 1 to leave out this method's own frame. File names and line numbers
    /// come back empty or zero when no debug symbols are available.
    /// </summary>
    public static void LogStackTrace()
    {
        StackTrace st = new StackTrace(true);
        StackFrame[] frames = st.GetFrames();
        string str = "";
        for (int i = 1; i < frames.Length; i++)
        {
            str += "\r\n" + frames[i].GetFileName() + ": " + frames[i].GetMethod().Name + "(" + frames[i].GetFileLineNumber() + ")";
        }
        Log(str);
    }

    /// <summary>
    /// 打印警告
    /// </summary>
    public static void LogWarning(string content, params object[] arr)
    {
        AddLine(LOG_TYPE.WARNING, content, arr);
    }

    /// <summary>
    /// 打印错误
    /// </summary>
    public static void LogError(string content, params object[] arr)
    {
        AddLine(LOG_TYPE.ERROR, content, arr);
    }

    /// <summary>
    /// The text always goes through string.Format, even with no arguments, so stray braces in
    /// content throw a FormatException.
    /// </summary>
    static void AddLine(LOG_TYPE type, string content, params object[] arr)
    {
        CreateInstance();
        string con = "(" + Time.realtimeSinceStartup + "): " + string.Format(content, arr);

        // The oldest line is dropped only after the count goes above maxCount, so the list settles
        // at 301 lines: at 301, one line is removed and one is added.
        if (listLine.Count > maxCount)
        {
            listLine.RemoveAt(0);
        }

        LogLine line;
        line.logType = type;
        line.content = con;

        listLine.Add(line);
        // Each entry moves the scroll offset down by 14 units. Lines added while the console is
        // hidden are counted in unSeeCount.
        scrollPosition.y += 14;

        if (!isShowConsole)
        {
            unSeeCount ++;
        }
    }

    enum LOG_TYPE
    {
        LOG = 0,
        WARNING,
        ERROR,
    }
    struct LogLine
    {
        public LOG_TYPE logType;
        public string content;
    }

    private float lastRightClickTime = 0.0f;
    void Update()
    {
        if (quickHideUIMode && Input.GetMouseButtonUp(1))
        {
            // Right clicks within half a second of the last accepted click are ignored, and they
            // do not move the timestamp.
            if (Time.time - lastRightClickTime < 0.5f)
            return;

            lastRightClickTime = Time.time;

            // Starting from 1, uiMode cycles 2, 3, 1. Mode 2 shows the UI without the HUD panel,
            // mode 3 hides all UI, and mode 1 shows both.
            uiMode++;

            if (uiMode > 3)
            {
                uiMode = 1;
            }
            switch (uiMode)
            {
                case 1:
                    {
                        UIManager.Instance.SetUIActive(true);

                        HUDSys.HUDPanel hudPanel = UIManager.Instance.FindUISceneByType<HUDSys.HUDPanel>(false);
                        if (hudPanel != null)
                        {
                            hudPanel.gameObject.SetActive(true);
                        }
                    }
                    break;
                case 2:
                    {
                        UIManager.Instance.SetUIActive(true);

                        HUDSys.HUDPanel hudPanel = UIManager.Instance.FindUISceneByType<HUDSys.HUDPanel>(false);
                        if (hudPanel != null)
                        {
                            hudPanel.gameObject.SetActive(false);
                        }
                    }
                    break;
                case 3:
                    {
                        UIManager.Instance.SetUIActive(false);
                    }
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Releases the static list and the instance reference on quit.
    /// </summary>
    void OnApplicationQuit()
    {
        _Instance = null;
        listLine.Clear();
        listLine = null;
    }
}
