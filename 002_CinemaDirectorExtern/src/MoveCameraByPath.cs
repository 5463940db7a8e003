/*
 * Plays a camera fly-through made of numbered segments, each pairing a move path with an optional
 * view path at the same list index. Play or View starts the first segment by registering its paths
 * with iTweenPath and tweening the camera and the view target along them. Each Update, Tick turns
 * the camera toward its travel direction or toward the view target. Once the segment's duration
 * has passed, Tick starts the next segment a frame later, or restores the starting pose when none
 * is left.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MoveCameraByPath : MonoBehaviour
{
    /// <summary>
    /// Time.time when the current segment began; Tick measures elapsed segment time from it.
    /// </summary>
    float m_startTime = 0;
    bool m_start = false;
    Vector3 m_startPos = Vector3.zero;
    Quaternion m_startQuatern = Quaternion.identity;
    Vector3 m_lastPos = Vector3.zero;
    Vector3 m_curPos = Vector3.zero;
    /// <summary>
    /// Duration of the current segment in seconds, set by InitRunTime.
    /// </summary>
    float m_viewTime = 20.0f;
    /// <summary>
    /// Besides showing the button, a false value marks a running sequence, which is the only case
    /// in which Tick advances segments.
    /// </summary>
    bool m_showGUI = true;
    /// <summary>
    /// Index of the next segment to fetch; GetCurrentCurve increments it and StopViewCam resets it
    /// to 0.
    /// </summary>
    int m_curIndex;
    bool adjustViewDirAuto = true;
    iTweenPathEX m_curmovePath;
    iTweenPathEX m_curviewPath;
    public ViewState viewState;

    /// <summary>
    /// movePaths and viewPaths are paired by index; viewPaths may be shorter, which gives segments
    /// with no view target.
    /// </summary>
    public List<iTweenPathEX> movePaths = new List<iTweenPathEX>();
    public List<iTweenPathEX> viewPaths = new List<iTweenPathEX>();
	
    void Start()
    {
        m_startPos = transform.position;
        m_startQuatern = transform.rotation;
        m_showGUI = true;
    }
	
    void Update()
    {
        Tick();
    }

    void OnGUI()
    {
        if(m_showGUI)
		{
            if(GUI.Button(new Rect(10, 10, 150, 80), "Run Camera"))
			{
                Play();
            }            
        }        
    }

    public void View()
    {
        Play();
    }

    /// <summary>
    /// Called every frame from Update and does nothing until RunViewCam sets m_start.
    /// </summary>
    public void Tick()
    {
        if(m_start)
        {
            m_curPos = transform.position;
            if(adjustViewDirAuto)
			{
                // Skipping a zero movement keeps LookRotation from receiving a zero vector while
                // the camera stands still.
                if(m_curPos != m_lastPos)
                {
                    UpdateDirection(m_curPos - m_lastPos);
                }               
            }
            else 
			{
                if(m_curviewPath != null)
                {
                    transform.LookAt(m_curviewPath.gameObject.transform);
                }
            }
            
            m_lastPos = m_curPos;
            if(!m_showGUI)
            {
                float cur = Time.time;
                // Example: a segment started at 100 with m_viewTime 15 advances on the first frame
                // after 115.
                if(cur - m_startTime > m_viewTime)
                {
                    if(movePaths.Count > m_curIndex)
                    {
                        m_showGUI = false;
                        iTween.Stop();
                        // The next segment starts one frame after iTween.Stop, so the stopped
                        // tweens are gone before new ones are added.
                        StartCoroutine(WaitFrameToDo(1,
                        (_str) =>
                        {
                            if (GetCurrentCurve(out m_curmovePath, out m_curviewPath))
                            {
                                InitRunTime();
                                RunViewCam(m_curmovePath, m_curviewPath);
                            }
                            else
                            {
                                Debug.LogError("没有设置相机移动曲线");
                                m_showGUI = true;
                                StopViewCam();
                            }
                        }));
                    }                    
                    else
                    {
                        m_showGUI = true;
                        StopViewCam();
                    }
                }
            }            
        }
    }

    /// <summary>
    /// GetCurrentCurve advances m_curIndex, so calling Play again continues from the next segment.
    /// </summary>
    void Play()
    {
        if(GetCurrentCurve(out m_curmovePath, out m_curviewPath))
        {
            InitRunTime();            
            RunViewCam(m_curmovePath, m_curviewPath);
            m_showGUI = false;
            viewState = ViewState.PLAYING;
        }
        else
        {
            Debug.LogError("没有设置相机移动曲线");
        }
    }

    /// <summary>
    /// Uses the longer of the two paths. Example: move 10 s and view 15 s give 15. With no move
    /// path, the previous value remains.
    /// </summary>
    public void InitRunTime()
    {
        if(m_curmovePath != null)
        {            
            m_viewTime = m_curmovePath.totalePlayTime;
            if(m_curviewPath != null)
            {
                m_viewTime = Mathf.Max(m_curmovePath.totalePlayTime, m_curviewPath.totalePlayTime);
            }
        }
    }

    public void InitCurve(iTweenPathEX tagPath)
    {
        if(tagPath == null) {
            return;
        }
        // Registers under the lowercased name only once, so reusing a path does not add a
        // duplicate key.
        if(!iTweenPath.paths.ContainsKey(tagPath.pathName.ToLower()))
        {
            iTweenPath.paths.Add(tagPath.pathName.ToLower(), tagPath as iTweenPath);
        }
    }

    /// <summary>
    /// Either path may be null. Only a missing move path leaves the camera in place, and the timer
    /// still starts.
    /// </summary>
    public void RunViewCam(iTweenPathEX movePath, iTweenPathEX viewPath)
    {
        InitCurve(movePath);
        InitCurve(viewPath);
        var tmpMove = movePath;
        if (tmpMove != null)
        {
            Vector3[] path = iTweenPath.GetPath(tmpMove.pathName);
            if (path != null)
            {
                // Placing the camera on the first point and setting m_lastPos to it means the
                // first frame's direction comes from path movement, not from a jump.
                transform.position = path[0];
                m_curPos = transform.position;
                m_lastPos = m_curPos;
                iTween.MoveTo(gameObject, iTween.Hash("position", transform, "path", path, "time", tmpMove.totalePlayTime, "easetype", "linear"));
                m_showGUI = false;
            }
        }

        var tmpView = viewPath;
        if (tmpView != null)
        {
            Vector3[] path1 = iTweenPath.GetPath(tmpView.pathName);
            if (path1 != null)
            {
                tmpView.gameObject.transform.position = path1[0];
                iTween.MoveTo(tmpView.gameObject, iTween.Hash("path", path1, "time", tmpView.totalePlayTime, "easetype", "linear"));
            }
        }

        m_startTime = Time.time;
        m_start = true;
    }
    /// <summary>
    /// Also clears every registered path, so later runs register them again through InitCurve.
    /// </summary>
    public void StopViewCam()
    {
        iTween.Stop();
        iTweenPath.paths.Clear();
        m_start = false;
        m_curIndex = 0;
        transform.position = m_startPos;
        transform.rotation = m_startQuatern;
        viewState = ViewState.END;
    }

    private void UpdateDirection(Vector3 dir)
    {
        transform.rotation = Quaternion.LookRotation(dir);
    }

    public enum ViewState
    {
        DEFAULT = 0,
        PLAYING = 1,
        END = 2,
    }

    /// <summary>
    /// Returns false only when no move path exists at the index. For a non-null move path, the
    /// result is always true: adjustViewDirAuto is true when the path asks for it or when there is
    /// no view path.
    /// </summary>
    bool GetCurrentCurve(out iTweenPathEX movePath, out iTweenPathEX viewPath)
    {
        //  当前
        movePath = m_curIndex < movePaths.Count ? movePaths[m_curIndex] : null;
        viewPath = m_curIndex < viewPaths.Count ? viewPaths[m_curIndex] : null;

        if (movePath != null)
        {
            adjustViewDirAuto = movePath.adjustViewDirAuto ? true : viewPath == null;
            if (adjustViewDirAuto || viewPath != null)
            {
                m_curIndex++;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Waits for the given number of end-of-frame points, then calls func; the string it passes is
    /// ignored by Tick's callback.
    /// </summary>
    IEnumerator WaitFrameToDo(int frames = 1, System.Action<string> func = null)
    {
        int f = 0;
        while (f < frames)
        {
            yield return new WaitForEndOfFrame();
            f++;
        }

        func?.Invoke("test");
    }
}
