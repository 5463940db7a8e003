/*
 * Draws a trail of arrow effects on the ground along a path toward a target point, and removes the
 * arrows as the player walks past them. State is static, so the static SetPathList,
 * AutoSetPathList, ClearPathList and SetCurPosition all act on the one trail, while Update on the
 * attached component walks it. A target set by SetCurPosition is turned into a path by the
 * player's path search, either on a timer or on a forced refresh. Both path setters split the path
 * into points 5 units apart and load one effect per point asynchronously, and cinema playback
 * hides the trail.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using Common;
using PelroTo;
using PelnoTra;
using Database;

public class PathHintMgr : MonoBehaviour
{
    /// <summary>
    /// Ground point of one arrow in the x/z plane, together with its effect instance so the arrow
    /// can be unloaded once passed.
    /// </summary>
    private struct PathNode
    {
        public Vector2 pos;
        public VFXffect indicator;

        public PathNode(Vector2 _pos, VFXffect _indicator)
        {
            pos = _pos;
            indicator = _indicator;
        }
    }
  
    /// <summary>
    /// Spacing between arrows in world units; also the pass radius used when a single arrow
    /// remains.
    /// </summary>
    private static float m_space = 5f;
    /// <summary>
    /// Paths shorter than this from start to end are not drawn, and a drawn trail is cleared once
    /// the player comes within this distance of its last point. Config may override the value.
    /// </summary>
    private static float m_disCondition = 10f;

    private static bool m_showPath = false;
    /// <summary>
    /// Set in Start and cleared in OnDestroy; the path setters and ClearPathList do nothing while
    /// it is false.
    /// </summary>
    private static bool m_isLoaded = false;

    private static string m_vfxPath = "VFX/other/vfx_26_104";

    /// <summary>
    /// Vector3.zero means no target, which stops Update from searching for paths.
    /// </summary>
    private static Vector3 m_curTargetPos = Vector3.zero;
    private Vector3 playerOldPos = Vector3.zero;
    /// <summary>
    /// Countdown in seconds until Update may search for a new path.
    /// </summary>
    private static float time = 0;
    /// <summary>
    /// Set by ClearPathList(true) so the next Update searches for a path at once instead of waiting
    /// for the countdown.
    /// </summary>
    private static bool forceShow = false;
    /// <summary>
    /// When set, the next SetPathList call is skipped and the flag is reset.
    /// </summary>
    public static bool isPlayerOperation = false;
    private static bool m_isCinemaPlaying = false;
    private float m_refreshTime = 0;

    private static List<PathNode> m_pathNodeList = new List<PathNode>();



    void Awake()
    {
        m_isCinemaPlaying = false;
        // Subscribed here and removed in OnDestroy, so the start and end of a cinema hide and show
        // the trail.
        Singleton<CinemaManager>.Instance.CinemaPlayEvent += Instance_CinemaPlayEvent;
    }

    void Start()
    {
        Singleton<VFXManager>.Instance.PreloadPrefab(m_vfxPath);

        Cfgglobalsetup dis = Cfgglobalsetup.Get("copyMapGroundposition_range");
        if (dis != null && dis.setpara != null)
        {
            m_disCondition = float.Parse(dis.setpara);
        }

        // This local hides the static countdown field, so Start leaves the countdown untouched.
        // guide_time is in milliseconds, and integer division keeps whole seconds, so 2500 gives
        // 2.
        int time = Cfgglobalsetup.GetInt("guide_time");
        m_refreshTime = time / 1000;

        m_isLoaded = true;
        isPlayerOperation = false;
    }

    void Update()
    {
        // Runs in one of two modes. While a trail is shown, it clears the trail near its end and
        // otherwise drops passed arrows. With no trail, a target set and auto-fight off, it
        // rebuilds the trail at once on forceShow, or every m_refreshTime seconds if the player
        // has moved more than 1 unit since the last rebuild.
        var localPlayer = PelnoTra.LPersistentData.localPlayer;
        if (localPlayer.actionCmdController != null)
        {
            if (m_showPath)
            {
                var Pos = localPlayer.position2d;
                // Checked before passed nodes, so reaching the end removes the whole trail at
                // once.
                if (m_pathNodeList.Count > 0 && Vector2.Distance(Pos, m_pathNodeList[m_pathNodeList.Count - 1].pos) < m_disCondition)
                {
                    ClearPathList();
                    return;
                }
                if (m_pathNodeList.Count > 0)
                {
                    CheckNodePassed(Pos);
                }
            }
            else if (m_curTargetPos != Vector3.zero)       
            {
                if (!localPlayer.IsAutoFightOn())
                {
                    if (forceShow)
                    {
                        AutoSetPathList(GetNewPathList());
                        forceShow = false;
                    }
                    else
                    {
                        time -= Time.deltaTime;
                        if (time <= 0)
                        {
                            if (Vector3.Distance(localPlayer.position, playerOldPos) > 1)
                            {
                                AutoSetPathList(GetNewPathList());
                                playerOldPos = localPlayer.position;
                            }
                            time = m_refreshTime;
                        }
                    }
                }
            }
        }
    }

    void OnDestroy()
    {
        // Must run before m_isLoaded is cleared, since ClearPathList returns early when it is
        // false.
        ClearPathList();
        Singleton<CinemaManager>.Instance.CinemaPlayEvent -= Instance_CinemaPlayEvent;
        m_isLoaded = false;
    }

    /// <summary>
    /// Replaces the trail with one built from the given path, which must hold at least one point.
    /// Each segment is split every m_space units and exact duplicates are skipped. For example,
    /// (0,0) to (12,0) yields (0,0), (5,0), (10,0), (12,0), while a 10-unit segment yields its end
    /// point only once.
    /// </summary>
    public static void SetPathList(List<Vector2> path)
    {
        ClearPathList();
        if (m_isLoaded == false) return;
        if (isPlayerOperation)
        {
            isPlayerOperation = false;
            return;
        }
        Vector2 start = path[0];
        Vector2 end = path[path.Count - 1];
        if (Vector2.Distance(start, end) < m_disCondition)
            return;

        m_pathNodeList = new List<PathNode>();
        List<Vector2> pathList = new List<Vector2>();
        for (int i = 1; i < path.Count; i++)
        {
            Vector2 pre = path[i - 1];
            if (!pathList.Contains(pre))
            {
                pathList.Add(pre);
            }
            Vector2 cur = path[i];
            Vector2 dirNor = (cur - pre).normalized;
            int count = (int)Mathf.Floor(Vector2.Distance(pre, cur) / m_space);
            for (int j = 1; j <= count; j++)
            {
                Vector2 tempPos = dirNor * j * m_space + pre;
                if (!pathList.Contains(tempPos))
                {
                    pathList.Add(tempPos);
                }
            }
            if (!pathList.Contains(cur))
            {
                pathList.Add(cur);
            }
        }

        Quaternion lastRotation = Quaternion.identity;
        bool lastNode = false;
        for (int i = 0; i < pathList.Count; i++)
        {
            // Each point is placed on the terrain, and its arrow faces the terrain point of the
            // next one.
            var pos = BaseScene.GetTerrainPosition(pathList[i].x, pathList[i].y);
            var nextPos = BaseScene.GetTerrainPosition(pathList[i].x, pathList[i].y);
            if (i < pathList.Count - 1)
            {
                nextPos = BaseScene.GetTerrainPosition(pathList[i + 1].x, pathList[i + 1].y);
            }
            else
            {
                lastNode = true;
            }


            // The callback may run after the loop has finished, so each callback reads its own copy
            // of lastNode, while lastRotation is a captured variable shared by every callback. The
            // rotation used for the last arrow depends on the order in which the callbacks complete.
            bool isLastNode = lastNode;
            Singleton<VFXManager>.Instance.LoadVFX<VFXffect>(
           m_vfxPath, false, (vfx, arrobj) =>
           {
               if (vfx != null)
               {
                   vfx.gameObject.layer = 18;
                   vfx.transform.position = pos;
                   if (!isLastNode)
                   {
                       vfx.transform.LookAt(nextPos);
                       lastRotation = vfx.transform.rotation;
                   }
                   else
                   {
                       vfx.transform.rotation = lastRotation;
                   }

                   PathNode temp = new PathNode(new Vector2(pos.x, pos.z), vfx);
                   m_pathNodeList.Add(temp);
               }
           });
        }
        // Set before the loads finish, so Update may briefly see an empty list; it only inspects
        // nodes when the count is positive.
        m_showPath = true;
    }

    /// <summary>
    /// Unloads every arrow and leaves trail mode, so Update goes back to tracking the target.
    /// Passing true also forces an immediate path rebuild there.
    /// </summary>
    public static void ClearPathList(bool need = false)
    {
        if (m_isLoaded == false)
            return;
        for (int i = m_pathNodeList.Count - 1; i >= 0; i--)
        {
            Singleton<VFXManager>.Instance.Unload(m_pathNodeList[i].indicator);
            m_pathNodeList.RemoveAt(i);
        }
        m_pathNodeList.Clear();
        m_showPath = false;

        if (need)
            forceShow = true;
    }

    /// <summary>
    /// Removing the final arrow ends trail mode, the same way a full clear does.
    /// </summary>
    private void RemovePathNode(int pathId = 0)
    {
        Singleton<VFXManager>.Instance.Unload(m_pathNodeList[pathId].indicator);
        m_pathNodeList.RemoveAt(pathId);
        if (m_pathNodeList.Count == 0)
        {
            m_showPath = false;
        }
    }

    /// <summary>
    /// 检查路径点是否已经被人物跨越过
    /// </summary>
    /// <param name="curPos"> 当前位置</param>
    private void CheckNodePassed(Vector2 curPos)
    {
        // The angle at the player between the directions to the first two arrows exceeds 90
        // degrees exactly when the player is inside the circle whose diameter joins the two
        // arrows; the first arrow then counts as passed. At most one arrow is removed per frame,
        // and a last single arrow goes once the player is within m_space of it.
        PathNode cur = m_pathNodeList[0];
        if (m_pathNodeList.Count >= 2)
        {
            PathNode next = m_pathNodeList[1];
            Vector2 curToCurDir = (curPos - cur.pos).normalized;
            Vector2 curToNextDir = (curPos - next.pos).normalized;
            float angle = Mathf.Acos(Vector2.Dot(curToCurDir, curToNextDir)) * Mathf.Rad2Deg;
            if (angle > 90)
            {
                RemovePathNode();
            }
        }
        else
        {
            if (Vector2.Distance(curPos, cur.pos) < m_space)
            {
                RemovePathNode();
            }
        }
    }

    public static void SetCurPosition(Vector2 curPos)
    {
        // Stores the target on the terrain and clears the trail, so Update's tracking mode builds
        // a new one.
        m_curTargetPos = BaseScene.GetTerrainPosition(curPos.x, curPos.y);
        ClearPathList();
    }

    private List<Vector2> GetNewPathList()
    {
        List<Vector2> path;
        Vector3 test = m_curTargetPos;

        // Asks the local player's path search for a route to the target; AutoSetPathList ignores a
        // null or one-point result.
        PelnoTra.LPersistentData.localPlayer.SearchPath(m_curTargetPos, 0,ref test, out path);
        return path;
    }

    /// <summary>
    /// Builds the trail the same way SetPathList does and is used by Update. It accepts null or
    /// short paths and ignores isPlayerOperation. It leaves m_showPath false after its
    /// ClearPathList, so Update keeps rebuilding on the timer instead of checking for passed
    /// arrows.
    /// </summary>
    public static void AutoSetPathList(List<Vector2> path)
    {
        ClearPathList();
        if (m_isLoaded == false || path == null) return;
        if (path.Count < 2)
            return;
        Vector2 start = path[0];
        Vector2 end = path[path.Count - 1];
        if (Vector2.Distance(start, end) < m_disCondition)
            return;

        m_pathNodeList = new List<PathNode>();
        List<Vector2> pathList = new List<Vector2>();
        for (int i = 1; i < path.Count; i++)
        {
            Vector2 pre = path[i - 1];
            if (!pathList.Contains(pre))
            {
                pathList.Add(pre);
            }
            Vector2 cur = path[i];
            Vector2 dirNor = (cur - pre).normalized;
            int count = (int)Mathf.Floor(Vector2.Distance(pre, cur) / m_space);
            for (int j = 1; j <= count; j++)
            {
                Vector2 tempPos = dirNor * j * m_space + pre;
                if (!pathList.Contains(tempPos))
                {
                    pathList.Add(tempPos);
                }
            }
            if (!pathList.Contains(cur))
            {
                pathList.Add(cur);
            }
        }

        Quaternion lastRotation = Quaternion.identity;
        bool lastNode = false;
        for (int i = 0; i < pathList.Count; i++)
        {
            var pos = BaseScene.GetTerrainPosition(pathList[i].x, pathList[i].y);
            var nextPos = BaseScene.GetTerrainPosition(pathList[i].x, pathList[i].y);
            if (i < pathList.Count - 1)
            {
                nextPos = BaseScene.GetTerrainPosition(pathList[i + 1].x, pathList[i + 1].y);
            }
            else
            {
                lastNode = true;
            }

            bool isLastNode = lastNode;
            Singleton<VFXManager>.Instance.LoadVFX<VFXffect>(
               m_vfxPath, false, (vfx, arrobj) =>
               {
                   if (vfx != null)
                   {
                       vfx.gameObject.layer = 18;
                       vfx.transform.position = pos;
                       if (!isLastNode)
                       {
                           vfx.transform.LookAt(nextPos);
                           lastRotation = vfx.transform.rotation;
                       }
                       else
                       {
                           vfx.transform.rotation = lastRotation;
                       }
                       // Matches the visibility that SetPathVisable applies when a cinema starts
                       // or ends.
                       vfx.gameObject.SetActive(!m_isCinemaPlaying);

                       PathNode temp = new PathNode(new Vector2(pos.x, pos.z), vfx);
                       m_pathNodeList.Add(temp);
                   }

               });
        }

        return;
    }

    private void SetPathVisable(bool isShow)
    {
        // Affects only arrows already in the list; arrows whose load completes later read
        // m_isCinemaPlaying themselves in AutoSetPathList.
        m_pathNodeList.ForEach((node) => { node.indicator.gameObject.SetActive(isShow); });
    }

    private void Instance_CinemaPlayEvent(int cinemaid, bool startOrOver)
    {
        // startOrOver is true at cinema start, which hides the trail, and false at its end, which
        // shows it again.
        m_isCinemaPlaying = startOrOver;
        SetPathVisable(!startOrOver);
    }
}
