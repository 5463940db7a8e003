/*
 * Turns local input and server messages into action commands for one character and feeds them to
 * that character's action controller. Local commands wait on a stack, while commands built from
 * network messages for remote characters wait on a queue. Each frame, Process first replays the
 * character's cached network messages through DoHandleMessage. Move and stop messages are merged
 * into the last pending move by trimming or relinking its path, so the character doesn't snap to
 * the new route. Process then hands every queued remote command to the controller and, for a local
 * character with an idle controller, at most one stacked local command.
 */
using UnityEngine;
using System.Collections.Generic;
using Common;
using Common.Collections.Generic;
using PelroTo;
using Network.Messages;
namespace PelnoTra
{
    public class ActionCmdQueue
    {
        /// <summary>
        /// Local commands are kept last-in first-out, so Process always takes the newest one. Older
        /// commands stay until a later idle frame or ClearInput.
        /// </summary>
        Stack<ActionCmd> m_activeInput = new Stack<ActionCmd>();
        /// <summary>
        /// Commands built from network messages, kept in arrival order. Process hands all of them
        /// to the controller and then empties the queue each frame.
        /// </summary>
        Common.Collections.Generic.Queue<ActionCmd> m_passiveInput = new Common.Collections.Generic.Queue<ActionCmd>();
        private Character m_host;
        /// <summary>
        /// The delegate is built once here and reused in HandleCachedNetMessages, so no new
        /// delegate is made for each frame's message replay.
        /// </summary>
        private System.Action<BaseMessage> m_msgHandler;
        public Character host
        {
            get { return m_host; }
        }

        public int activeCmdCount
        {
            get { return m_activeInput.Count; }
        }

        public int Count
        {
            get { return m_activeInput.Count + m_passiveInput.Count; }
        }

        public int passiveCmdCount
        {
            get { return m_passiveInput.Count; }
        }

        public ActionCmdQueue(Character host)
        {
            m_host = host;
            m_msgHandler = new System.Action<BaseMessage>(DoHandleMessage);
        }

        /// <summary>
        /// Popped local commands go back to the shared pool. The remote queue is only emptied, and
        /// its commands are not returned to the pool.
        /// </summary>
        public void ClearInput()
        {
            while (m_activeInput.Count > 0)
            {
                ActionCmd cmd = m_activeInput.Pop();
                SimplePool<ActionCmd>.sharedInstance.Free(ref cmd);
            }

            m_passiveInput.Clear();
        }

        public void QueueAction(ActionCmd cmd)
        {
            m_activeInput.Push(cmd);
        }

        /// <summary>
        /// A null command, such as a message that converted to nothing, is dropped here. Callers
        /// can therefore pass conversion results straight in.
        /// </summary>
        public void QueuePassiveAction(ActionCmd cmd)
        {
            if (cmd != null)
                m_passiveInput.Enqueue(cmd);
        }

        /// <summary>
        /// The newest queued remote command wins over anything already in the controller, because
        /// it will reach the controller after those.
        /// </summary>
        ActionCmdInstance GetCurrentAction()
        {
            if (m_passiveInput.Count > 0)
                return ActionCmdInstance.New(m_passiveInput.Last);

            return host.actionCmdController.imp.GetLast();
        }

        /// <summary>
        /// The navigator is tried only for a local character or a RemotePlayer, and only when
        /// Raycast2d returns false. In every other case a straight two-point path from the pool is
        /// returned instead.
        /// </summary>
        public List<Vector2> SearchPath(Vector2 startPosition, Vector2 endPosition)
        {
            if (host.IsLocal() || host is RemotePlayer)
            {
                Navigator navigator = host.scene.navigator;
                Vector2 unknown;
                if (!navigator.Raycast2d(startPosition, endPosition, out unknown))
                    return navigator.GetPath(startPosition, endPosition);
            }

            // For example, if the start and end are 0.0001 apart, the squared length is 1e-8. That
            // is below the threshold, so null comes back rather than a path of length zero.
            if ((endPosition - startPosition).sqrMagnitude > 0.0000001f)
            {
                List<Vector2> path = Path2dPool.sharedInstance.Allocate(2);
                path.Add(startPosition);
                path.Add(endPosition);
                return path;
            }

            return null;
        }

        /// <summary>
        /// Finds where the character will be once its pending moves finish. It starts from the
        /// current position and replaces it with the final point of the newest remote command that
        /// has one.
        /// </summary>
        Vector2 GetFinalPosition2d()
        {
            Vector2 pos = host.position2d;
            bool bFound = false;
            if (m_passiveInput.Count > 0)
            {
                Common.Collections.Generic.Queue<ActionCmd>.Reversed_Iterator it = m_passiveInput.RBegin();
                while (it)
                {
                    if (NetCmd.GetFinalPosition(it.Value, ref pos))
                    {
                        bFound = true;
                        break;
                    }
                    it.Next();
                }
            }

            if (!bFound)
            {
                // If no queued command gives a position, this walks the controller's instances
                // from newest to oldest. The walk stops at the first instance whose state is not
                // Done, so when the newest one is still running, the current position is kept.
                Common.Collections.Generic.Queue<ActionCmdInstance>.Reversed_Iterator it = host.actionCmdController.imp.GetLastNode();
                while (it)
                {
                    if (it.Value.state != ActionCmdInstance.State.Done)
                        break;
                    if (NetCmd.GetFinalPosition(it.Value.m_cmd, ref pos))
                    {
                        bFound = true;
                        break;
                    }
                    it.Next();
                }
            }

            return pos;
        }

        /// <summary>
        /// Same lookup as GetCurrentAction. The result may wrap a queued remote command, so later
        /// edits to its m_cmd change what Process will queue.
        /// </summary>
        ActionCmdInstance GetLastAction()
        {
            if (m_passiveInput.Count > 0)
                return ActionCmdInstance.New(m_passiveInput.Last);

            return host.actionCmdController.imp.GetLast();
        }

        void OnNetMessage(GS2U_AttackResultHandled msg)
        {
            host.skillCache.CacheNetMessage(msg);
        }

        /// <summary>
        /// For a remote character, the skill use becomes a queued command. For the local character,
        /// the message is only stored in the skill cache.
        /// </summary>
        void OnNetMessage(GS2U_UseSkillToObject msg)
        {
            if (!host.IsLocal())
                QueuePassiveAction(NetCmd.NetMsgToAction(msg));
            else
                host.skillCache.CacheNetMessage(msg);
        }

        void OnNetMessage(GS2U_UseSkillToPos msg)
        {
            if (!host.IsLocal())
                QueuePassiveAction(NetCmd.NetMsgToAction(msg));
            else
                host.skillCache.CacheNetMessage(msg);
        }

        void OnNetMessage(GS2U_AttackOffsetEffect msg)
        {
            host.skillCache.CacheNetMessage(msg);
        }

        void OnNetMessage(GS2U_BreakSkill msg)
        {
            host.skillCache.CacheNetMessage(msg);
        }

        /// <summary>
        /// Merges a new server path into the last move. Most branches point the current move toward
        /// newPath[0] and then queue a move along newPath. If nothing fits, the move is stopped at
        /// newPath[0] and newPath is queued. Every path returns true.
        /// </summary>
        bool UpdateAction_MoveTo_MoveTo(ActionCmdInstance action, Vector2 curPos, List<Vector2> newPath, Vector2 oriEndPos)
        {
            bool bLocalEnd = false;
            // bLocalEnd marks a path list that was built here, which the finally block returns to
            // the pool.
            List<Vector2> curPath = NetCmd.GetPathFromMoveToAction(action.m_cmd, out bLocalEnd);
            try
            {
                if (curPath != null)
                {
                    Vector2 newEndPos = newPath[0];

                    Vector2 curDir = newEndPos - curPos;
                    float curDirSqrLen = curDir.sqrMagnitude;
                    // If the end point is already at the new path's start, the current move simply
                    // takes newPath over, and no further command is queued.
                    if (curDirSqrLen < 0.0000001f)
                    {
                        PathHelper.ReplaceMoveActionPath(action, ref newPath);
                        return true;
                    }

                    // modify local path
                    int curMovingPointIdx = PathHelper.GetCurMovingPathIndex(action);
                    // curPath[curMovingPointIdx + 1] requires that the current segment is not the
                    // last point of the path.
                    Vector2 projPos = curPath[curMovingPointIdx];
                    Vector2 localDir = curPath[curMovingPointIdx + 1] - projPos;
                    // The new start is looked up on the current path, beginning at the segment
                    // being walked, so points already passed are not matched.
                    int newEndLoc = PathHelper.IndexOfPointOnPath(curPath, ref newEndPos, curMovingPointIdx);
                    float dotResult = Vector2.Dot(localDir, curDir);
                    // When the new start lies on the current segment and in front of the mover
                    // (non-negative dot product), a short path to it replaces the rest of the
                    // current move.
                    if (newEndLoc == curMovingPointIdx && dotResult >= 0.0f)
                    {
                        List<Vector2> newLocalPath = SearchPath(curPos, newEndPos);
                        if (PathHelper.IsValidPath(newLocalPath))
                        {
                            PathHelper.ReplaceMoveActionPath(action, ref newLocalPath);
                            QueuePassiveAction(NetCmd.CreateMoveToAction(ref newPath));
                            return true;
                        }
                    }
                    else if (newEndLoc > curMovingPointIdx)
                    {
                        // When the new start lies on a later segment, the current path is cut
                        // there: the current position, the next point if distinct, the points up
                        // to that segment, and then the new start.
                        List<Vector2> newLocalPath = Path2dPool.sharedInstance.Allocate(curPath.Count);
                        newLocalPath.Add(curPos);
                        int followingPointIdx = curMovingPointIdx + 1;
                        Vector2 firstPt = curPath[followingPointIdx];
                        if ((firstPt - curPos).sqrMagnitude > 0.0000001f)
                            newLocalPath.Add(firstPt);
                        for (int i = followingPointIdx + 1; i <= newEndLoc; i++)
                        {
                            newLocalPath.Add(curPath[i]);
                        }
                        Vector2 newLocalEndPos = newPath[0];
                        List<Vector2> newMergePath = PathHelper.LinkPath(ref newLocalPath, ref newLocalEndPos);
                        PathHelper.ReplaceMoveActionPath(action, ref newMergePath);
                        QueuePassiveAction(NetCmd.CreateMoveToAction(ref newPath));
                        return true;
                    }
                    else
                    {
                        // When the new start is off the current path, a fresh search is used if
                        // the start lies ahead. If it lies behind, the code links straight into
                        // newPath instead of turning back.
                        if (dotResult >= 0.0f)
                        {
                            List<Vector2> newLocalPath = SearchPath(curPos, newPath[0]);
                            if (PathHelper.IsValidPath(newLocalPath))
                            {
                                PathHelper.ReplaceMoveActionPath(action, ref newLocalPath);
                                QueuePassiveAction(NetCmd.CreateMoveToAction(ref newPath));
                                return true;
                            }
                        }
                        else
                        {
                            int startingPointIdx = 0;
                            // When the start is less than 1 unit behind and newPath has at least
                            // two points, newPath[0] is skipped. For example, with curDirSqrLen
                            // 0.25 and three points, the link goes to newPath[1].
                            if (curDirSqrLen < 1.0f && newPath.Count >= 2)
                                startingPointIdx = 1;
                            Vector2 firstPointOnPath = newPath[startingPointIdx];
                            Vector2 newCurDir = firstPointOnPath - curPos;
                            if (newCurDir.sqrMagnitude > 0.0000001f)
                            {
                                List<Vector2> newLocalPath = SearchPath(curPos, firstPointOnPath);
                                if (PathHelper.IsValidPath(newLocalPath))
                                {
                                    List<Vector2> linkedPath = PathHelper.LinkPath(ref newLocalPath, newPath, startingPointIdx);
                                    PathHelper.ReplaceMoveActionPath(action, ref linkedPath);
                                    return true;
                                }
                            }
                            else if (startingPointIdx == 1 && newPath.Count == 2)
                            {
                                // The only target is the point already reached, so a stop there is
                                // all that's left.
                                QueuePassiveAction(NetCmd.CreateMoveStopAction(firstPointOnPath));
                                return true;
                            }
                        }
                    }
                }

                QueuePassiveAction(NetCmd.CreateMoveStopAction(newPath[0])); // need stop move since we queued a new path
                QueuePassiveAction(NetCmd.CreateMoveToAction(ref newPath));
                return true;
            }
            finally
            {
                // The finally block runs on every return, so a pooled path read from the action is
                // freed whichever branch was taken.
                if (bLocalEnd) {
                    Path2dPool.sharedInstance.Free(ref curPath);
                }
            }
        }

        /// <summary>
        /// Only remote characters follow server move paths. A one-point path that fails validation
        /// is treated as a stop at that point.
        /// </summary>
        void OnNetMessage(GS2U_MoveInfo msg)
        {
            if (!host.IsLocal())
            {
                if (host == null || host.transform == null) return;
                List<Vector2> path = NetCmd.GetMoveInfoPathList(msg);
                if (path == null)
                    return;

                Vector2 oriEndPos = path[path.Count - 1];
                if (!PathHelper.IsValidPath(path))
                {
                    if (path.Count == 1)
                        HandleStopMove(path[0]);
                    return;
                }

                bool bHandled = false;
                // Planning starts from the predicted end of pending moves, not from the current
                // position, so new paths chain onto queued movement.
                Vector2 curPos = GetFinalPosition2d();
                ActionCmdInstance action = GetLastAction();
                if (action != null)
                {
                    ActionCmdId nActionID = ActionCmdEx.GetId(action.m_cmd);
                    if (nActionID == ActionCmdId.MoveTo
                        || nActionID == ActionCmdId.MoveNavTo)
                    {
                        // If the last action is a move, merging into it fully handles the message,
                        // and the connecting path below is skipped.
                        bHandled = UpdateAction_MoveTo_MoveTo(action, curPos, path, oriEndPos);
                        return;
                    }
                }

                if (!bHandled)
                {
                    // If the path doesn't start at the predicted position, a searched path to its
                    // start is prepended. When the search fails, the raw path is queued as it is.
                    if ((path[0] - curPos).sqrMagnitude > 0.0000001f)
                    {
                        List<Vector2> toPathStart = SearchPath(curPos, path[0]);
                        if (PathHelper.IsValidPath(toPathStart))
                        {
                            path = PathHelper.LinkPath(ref toPathStart, path, 0);
                            QueuePassiveAction(NetCmd.CreateMoveToAction(ref path));
                            return;
                        }
                    }

                    QueuePassiveAction(NetCmd.CreateMoveToAction(ref path));
                }
            }
        }

        /// <summary>
        /// Ends the current move at stopPos. If stopPos is already the path's end, the path is left
        /// alone. Otherwise the path is cut at stopPos when it lies ahead on the path, or replaced
        /// by a searched path when it lies off the path. A stop is always queued, and true is
        /// returned.
        /// </summary>
        bool Link_MoveStop(ActionCmdInstance action, Vector2 curPos, List<Vector2> curPath, Vector2 stopPos)
        {
            Vector2 bndPt = curPath[curPath.Count - 1];
            bool ptEquals = PathHelper.PosEquals(ref bndPt, ref stopPos);
            if (!ptEquals)
            {
                int curLocalMovingPathIdx = PathHelper.GetCurMovingPathIndex(action);

                int stopPosOnCurPathIdx = PathHelper.IndexOfPointOnPath(curPath, ref stopPos, curLocalMovingPathIdx);
                // A stopPos found on a segment before the current one changes nothing, and only
                // the stop command is queued.
                if (stopPosOnCurPathIdx >= 0)
                {
                    if (stopPosOnCurPathIdx == curLocalMovingPathIdx)
                        PathHelper.ReplaceMoveActionPath(action, ref curPos, ref stopPos);
                    else if (stopPosOnCurPathIdx > curLocalMovingPathIdx)
                    {
                        List<Vector2> newPath = Path2dPool.sharedInstance.Allocate(curPath.Count);
                        newPath.Add(curPos);
                        int followingPointIdx = curLocalMovingPathIdx + 1;

                        Vector2 firstPt = curPath[followingPointIdx];
                        if ((firstPt - curPos).sqrMagnitude > 0.0000001f)
                            newPath.Add(firstPt);
                        for (int i = followingPointIdx + 1; i <= stopPosOnCurPathIdx; i++)
                            newPath.Add(curPath[i]);
                        List<Vector2> linkPath = PathHelper.LinkPath(ref newPath, ref stopPos);
                        PathHelper.ReplaceMoveActionPath(action, ref linkPath);
                    }
                }
                else
                {
                    List<Vector2> alternativePath = SearchPath(curPos, stopPos);
                    if (PathHelper.IsValidPath(alternativePath))
                    {
                        PathHelper.ReplaceMoveActionPath(action, ref alternativePath);
                    }
                }
            }

            QueuePassiveAction(NetCmd.CreateMoveStopAction(stopPos));
            return true;
        }

        /// <summary>
        /// For the local character, pt only matters when it is more than 1 unit away (squared
        /// distance above 1). For a remote character, the last move is trimmed, finished or
        /// followed by a new move to pt.
        /// </summary>
        void HandleStopMove(Vector2 pt)
        {
            if (host.IsLocal())
            {
                Vector2 dist = host.position2d - pt;
                if (dist.sqrMagnitude > 1.0f) host.RayCastToGroundXOZ(pt);
            }
            else if (host != null && host.transform != null)
            {
                // Work is measured from the predicted end of pending moves, so a stop that was
                // already reached is not walked again.
                Vector2 finalPos = GetFinalPosition2d();

                Vector2 projPos = pt - finalPos;
                float projPosSqrLen = projPos.sqrMagnitude;
                ActionCmdInstance action = GetLastAction();
                if (action != null)
                {
                    bool lastEndPosIsLocal;
                    List<Vector2> lastPath = NetCmd.GetPathFromMoveToAction(action.m_cmd, out lastEndPosIsLocal);
                    try
                    {
                        if (PathHelper.IsValidPath(lastPath))
                        {
                            if (projPosSqrLen > 0.0000001f)
                            {
                                // Link_MoveStop always returns true, so this branch always ends
                                // the handling.
                                if (Link_MoveStop(action, finalPos, lastPath, pt))
                                    return;
                            }
                            else
                            {
                                // The stop is already reached, so the move is finished. Its id is
                                // set to UnDefine so that Process skips the command if it is still
                                // waiting in the remote queue.
                                action.Finish();
                                ActionCmdEx.SetId(action.m_cmd, ActionCmdId.UnDefine);
                                QueuePassiveAction(NetCmd.CreateMoveStopAction(pt));
                                return;
                            }
                        }
                    }
                    finally
                    {
                        // This frees only a path built for this call, as flagged by
                        // GetPathFromMoveToAction. A path still owned by the action is kept.
                        if (lastEndPosIsLocal)
                            Path2dPool.sharedInstance.Free(ref lastPath);
                    }
                }

                // When no move can be trimmed, the character walks to pt if a path is found.
                // Otherwise a stop at pt is queued.
                if (projPosSqrLen > 0.0000001f)
                {
                    List<Vector2> searchedPath = SearchPath(finalPos, pt);
                    if (PathHelper.IsValidPath(searchedPath))
                    {
                        QueuePassiveAction(NetCmd.CreateMoveToAction(ref searchedPath));
                        return;
                    }
                }

                QueuePassiveAction(NetCmd.CreateMoveStopAction(pt));
            }
        }

        void OnNetMessage(GS2U_StopMove msg)
        {
            Vector2 pt = new Vector2(msg.m_posX, msg.m_posY);
            HandleStopMove(pt);
        }

        void OnNetMessage(GS2U_DashTo msg)
        {

        }

        /// <summary>
        /// Sends each message to its typed handler by id. Ids not listed here are ignored.
        /// </summary>
        void DoHandleMessage(BaseMessage msg)
        {
            switch (msg.GetId())
            {
            case MessageType.MSG_GS2U_AttackResult:
                OnNetMessage(msg as GS2U_AttackResultHandled);
                break;
            case MessageType.MSG_GS2U_UseSkillToObject:
                OnNetMessage(msg as GS2U_UseSkillToObject);
                break;
            case MessageType.MSG_GS2U_UseSkillToPos:
                OnNetMessage(msg as GS2U_UseSkillToPos);
                break;
            case MessageType.MSG_GS2U_MoveInfo:
                OnNetMessage(msg as GS2U_MoveInfo);
                break;
            case MessageType.MSG_GS2U_StopMove:
                OnNetMessage(msg as GS2U_StopMove);
                break;
            case MessageType.MSG_GS2U_BreakSkill:
                OnNetMessage(msg as Network.Messages.GS2U_BreakSkill);
                break;
            case MessageType.MSG_GS2U_AttackOffsetEffect:
                OnNetMessage(msg as Network.Messages.GS2U_AttackOffsetEffect);
                break;
            }
        }

        /// <summary>
        /// Replays this frame's queued messages for the host's lifeIndex and then clears the
        /// per-frame cache, so no message is handled twice.
        /// </summary>
        void HandleCachedNetMessages(Character host)
        {
            NetMsgCache cache = host.netMsgCache;
            cache.ForEachQueuedMessage(m_msgHandler, host.lifeIndex);
            cache.ClearPerFrameCache();
        }

        /// <summary>
        /// Call once per frame. Messages are handled first, so the commands they queue reach the
        /// controller in this same call. The method always returns true.
        /// </summary>
        public virtual bool Process(QActionCmdController ctrl, float dt)
        {
            HandleCachedNetMessages(ctrl.host);

            ActionCmd cmd = null;

            if (m_passiveInput.Count > 0)
            {
                Common.Collections.Generic.Queue<ActionCmd>.Iterator it = m_passiveInput.Begin();
                while (it)
                {
                    // Commands set to UnDefine, for example by HandleStopMove, are dropped. The
                    // rest go in arrival order.
                    if (ActionCmdEx.GetId(it.Value) != ActionCmdId.UnDefine)
                        ctrl.QueueActionImmediately(it.Value);
                    it.Next();
                }
                m_passiveInput.Clear();
            }

            ctrl.imp.TrimHead();
            // A local command is released only when the controller has no commands left after
            // trimming, so a local character runs one of them at a time.
            if (host.IsLocal() && ctrl.imp.GetCmdNum() == 0 && m_activeInput.Count > 0)
            {
                cmd = m_activeInput.Pop();
                // The popped command leaves the stack whether or not it is allowed. A command
                // whose action is disabled is not queued.
                if (host.IsActionEnable(ActionCmdEx.GetId(cmd)))
                {
                    ctrl.QueueActionImmediately(cmd);
                }
            }

            return true;
        }
    }
}
