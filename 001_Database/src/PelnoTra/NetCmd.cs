/*
 * Translates movement and skill network messages to and from ActionCmd objects, which carry their
 * data as values written one after another, and reads those values back. Movement paths are
 * Vector2 lists rented from Path2dPool. CheckPath copies a path into a new list, drops
 * near-duplicate points and frees the input list. The builders that take a ref path consume the
 * caller's list and null the reference, and MoveNavTo commands return their path to the pool in
 * onDestory. Readers such as GetFinalPosition and GetPathFromMoveToAction must read values in the
 * order the builders wrote them.
 */
using System.Collections.Generic;
using Network;
using Network.Messages;
using UnityEngine;
using PelroTo;

namespace PelnoTra
{
    internal static class NetCmd
    {
        /// <summary>
        /// Used as both m_period and m_overTime for the MoveTo, MoveNavTo and SimpleMove commands
        /// built here; MaxActionPeriod is used as m_period for skill and dash commands.
        /// </summary>
        public const float MaxMoveToPeriod = 60f;
        public const float MaxActionPeriod = 30f;
        public const float TinyActionPeriod = 0.5f;
        /// <summary>
        /// Squared distance below which CheckPath treats a point as a repeat of the one before it;
        /// 1e-7 corresponds to a distance of about 0.000316.
        /// </summary>
        public const float Epsilon_DisSq = 1e-07f;

        /// <summary>
        /// m_posX and m_posY carry the target, while m_posInfos carries the two-point path: the
        /// start, then the target.
        /// </summary>
        public static Network.Messages.U2GS_MoveTo CreateMessage_MoveTo(ulong code, Vector2 start, Vector2 target)
        {
            var msg = new Network.Messages.U2GS_MoveTo();
            msg.m_code = code;
            msg.m_posX = target.x;
            msg.m_posY = target.y;
            msg.m_posInfos = new Network.Messages.PosInfo_List(2);

            PosInfo startpath = new PosInfo();
            startpath.m_x = start.x;
            startpath.m_y = start.y;
            msg.m_posInfos.Add(startpath);

            PosInfo endpath = new PosInfo();
            endpath.m_x = target.x;
            endpath.m_y = target.y;
            msg.m_posInfos.Add(endpath);

            return msg;
        }

        /// <summary>
        /// The list must hold at least one point, because the last point is read before the loop.
        /// That point becomes the message target, and every point, including the first, is copied
        /// into m_posInfos in order.
        /// </summary>
        public static Network.Messages.U2GS_MoveTo CreateMessage_MoveTo(ulong code, List<Vector2> ptlist)
        {
            var msg = new Network.Messages.U2GS_MoveTo();
            msg.m_code = code;

            msg.m_posX = ptlist[ptlist.Count - 1].x;
            msg.m_posY = ptlist[ptlist.Count - 1].y;
            msg.m_posInfos = new Network.Messages.PosInfo_List(ptlist.Count);
            for (int i = 0; i < ptlist.Count; ++i)
            {
                PosInfo pathinfo = new PosInfo();
                pathinfo.m_x = ptlist[i].x;
                pathinfo.m_y = ptlist[i].y;

                msg.m_posInfos.Add(pathinfo);
            }


            return msg;
        }

        public static Network.Messages.U2GS_StopMove CreateMessage_StopMove(ulong code, Vector2 position)
        {
            var msg = new Network.Messages.U2GS_StopMove();
            msg.m_code = code;
            msg.m_posX = position.x;
            msg.m_posY = position.y;
            return msg;
        }

        /// <summary>
        /// Builds the message and sends it through the shared Networker in one step; the list is
        /// only read, so it stays with the caller.
        /// </summary>
        public static void SendMessage_MoveTo(ulong code, List<Vector2> ptlist)
        {
            var msg = CreateMessage_MoveTo(code, ptlist);

            Network.Networker.Instance.SendMessage(msg);
        }

        public static void SendMessage_MoveTo(ulong code, Vector2 start, Vector2 target)
        {
            var msg = CreateMessage_MoveTo(code, start, target);

            Network.Networker.Instance.SendMessage(msg);
        }

        /// <summary>
        /// Returns false and leaves pos unchanged for ids other than the four handled here.
        /// MoveStop and Dash read the first Vector2 written into the command. MoveTo reads the
        /// second, so it yields its end.
        /// </summary>
        public static bool GetFinalPosition(ActionCmd cmd, ref Vector2 pos)
        {
            ActionCmdId cmdId = cmd.GetId();
            switch (cmdId)
            {
                case ActionCmdId.MoveStop:
                    {
                        using (var reader = cmd.CreateReader())
                        {
                            // The stop position is the only value a MoveStop command holds.
                            pos = reader.Read<Vector2>();
                        }
                    }
                    break;
                case ActionCmdId.MoveNavTo:
                    {
                        List<Vector2> ptlist = cmd.GetUserData() as List<Vector2>;
                        // pos changes only when the MoveNavTo path has at least two points, and
                        // then it takes the last point. true is still returned otherwise.
                        if (ptlist != null && ptlist.Count >= 2)
                        {
                            pos = ptlist[ptlist.Count - 1];
                        }
                    }
                    break;
                case ActionCmdId.MoveTo:
                    {
                        using (var reader = cmd.CreateReader())
                        {
                            // Skips the start point, which the two-point builders write first.
                            reader.Read<Vector2>();
                            pos = reader.Read<Vector2>();
                        }
                    }
                    break;
                case ActionCmdId.Dash:
                    {
                        using (var reader = cmd.CreateReader())
                        {
                            // A dash command holds just its target, as written by
                            // CreateDashAction.
                            pos = reader.Read<Vector2>();
                        }
                    }
                    break;
                default:
                    return false;
            }

            return true;
        }
        //! 这里返回了一个list不应该去释放，这是缓存
        //fromPool表示是不是要返回给对象池
        public static List<Vector2> GetPathFromMoveToAction(ActionCmd action, out bool fromPool)
        {
            List<Vector2> ptlist = null;
            fromPool = false;
            ActionCmdId cmdId = action.GetId();
            switch (cmdId)
            {
                case ActionCmdId.MoveTo:
                    {
                        // A MoveTo command keeps its points in the payload rather than in a list,
                        // so a fresh pooled list is filled with start and target and fromPool is
                        // set. MoveNavTo returns the command's own list, and any other id returns
                        // null with fromPool false.
                        ptlist = Path2dPool.sharedInstance.Allocate(2);

                        using (var reader = action.CreateReader())
                        {
                            ptlist.Add(reader.Read<Vector2>());
                            ptlist.Add(reader.Read<Vector2>());
                        }

                        fromPool = true;
                    } 
                    break;
                case ActionCmdId.MoveNavTo:
                    {
                        using (var reader = action.CreateReader())
                        {
                           ptlist = action.GetUserData() as List<Vector2>;
                        }
                    }
                    break;
            }

            return ptlist;
        }

        /// <summary>
        /// The payload order is skill id, serial, time, then the target count followed by each
        /// target code; when the target list is null, the count is not written at all.
        /// </summary>
        public static ActionCmd NetMsgToAction(GS2U_UseSkillToObject msg)
        {
            ActionCmd cmd = ActionCmd.New();
            cmd.SetId(ActionCmdId.Prepare);
            cmd.m_period = MaxActionPeriod;
            using (var writer = cmd.CreateWriter())
            {
                writer.Write(msg.m_skillId);
                writer.Write(msg.m_serial);
                writer.Write(msg.m_time);
                if (msg.m_targetCodeList != null)
                {
                    int count = msg.m_targetCodeList.Count;
                    writer.Write(count);
                    for (int i = 0; i < count; ++i)
                    {
                        writer.Write(msg.m_targetCodeList[i]);
                    }
                }
            }

            return cmd;
        }

        /// <summary>
        /// Same layout as the object overload but without the time field.
        /// </summary>
        public static ActionCmd NetMsgToAction(GS2U_UseSkillToPos msg)
        {
            ActionCmd cmd = ActionCmd.New();
            cmd.SetId(ActionCmdId.Prepare);
            cmd.m_period = MaxActionPeriod;
            using (var writer = cmd.CreateWriter())
            {
                writer.Write(msg.m_skillId);
                writer.Write(msg.m_serial);
                if (msg.m_targetCodeList != null)
                {
                    int count = msg.m_targetCodeList.Count;
                    writer.Write(count);
                    for (int i = 0; i < count; ++i)
                    {
                        writer.Write(msg.m_targetCodeList[i]);
                    }
                }
            }

            return cmd;
        }

        public static List<Vector2> GetMoveInfoPathList(GS2U_MoveInfo msg)
        {
            // A null message or a null or empty position list gives null and takes nothing from the pool.
            var msgPathList = (msg == null || msg.m_posInfos == null || msg.m_posInfos.Count == 0) ? null : Path2dPool.sharedInstance.Allocate(msg.m_posInfos.Count);
            if (msgPathList == null)
            {
                return null;
            }

            Vector2 pt;
            for (int i = 0; i < msg.m_posInfos.Count; ++i)
            {
                PosInfo pathinfo = msg.m_posInfos[i];
                pt.x = pathinfo.m_x;
                pt.y = pathinfo.m_y;
                msgPathList.Add(pt);
            }

            // CheckPath copies the points into a second pooled list without near-duplicate points
            // and frees the first list, so the caller owns only the returned list.
            msgPathList = NetCmd.CheckPath(ref msgPathList, true);

            return msgPathList;
        }

        /// <summary>
        /// Takes over the path and always nulls the caller's reference, even when fewer than two
        /// points give a null command. The id is chosen from the point count before compaction, so
        /// the three points [A, B, B] make a MoveNavTo whose stored path is just [A, B].
        /// </summary>
        public static ActionCmd CreateMoveToAction(ref List<Vector2> path)
        {
            ActionCmd cmd = null;
            if (path != null && path.Count >= 2)
            {
                cmd = ActionCmd.New();
                cmd.m_period = MaxMoveToPeriod;
                cmd.m_overTime = MaxMoveToPeriod;

                // Two points are written into the payload directly, and no user data is kept.
                if (path.Count == 2)
                {
                    cmd.SetId(ActionCmdId.MoveTo);
                    using (var writer = cmd.CreateWriter())
                    {
                        writer.Write(path[0]);
                        writer.Write(path[1]);
                    }
                    cmd.SetUserData(null);
                }
                else
                {
                    cmd.SetId(ActionCmdId.MoveNavTo);
                    cmd.SetUserData(NetCmd.CheckPath(ref path, true));
                    // Returns the compacted path to the pool when the command is destroyed,
                    // because the command holds that list from here on.
                    cmd.onDestory = (_this) =>
                        {
                            List<Vector2> userPaths = _this.GetUserData() as List<Vector2>;
                            if (userPaths != null)
                            {
                                Path2dPool.sharedInstance.Free(ref userPaths);
                            }
                        };
                }

                
            }

            path = null;

            return cmd;
        }

        /// <summary>
        /// Accepts exactly two points and writes start, end, then resetflag. Any other count gives
        /// null, and the caller's reference is nulled in both cases.
        /// </summary>
        public static ActionCmd CreateSimpleMoveAction(ref List<Vector2> path, uint resetflag = 0u)
        {
            ActionCmd cmd = null;
            if (path != null && path.Count == 2)
            {
                cmd = ActionCmd.New();
                cmd.m_period = MaxMoveToPeriod;
                cmd.m_overTime = MaxMoveToPeriod;
                cmd.SetId(ActionCmdId.SimpleMove);
                using (var writer = cmd.CreateWriter())
                {
                    writer.Write(path[0]);
                    writer.Write(path[1]);
                    writer.Write(resetflag);
                }
                cmd.SetUserData(null);
            }

            path = null;

            return cmd;
        }

        /// <summary>
        /// Writes only the target, which is the value GetFinalPosition reads back for Dash.
        /// </summary>
        public static ActionCmd CreateDashAction(Vector2 targetPos2d)
        {
            ActionCmd cmd = ActionCmd.New();
            if (cmd != null)
            {
                cmd.m_period = MaxActionPeriod;
                cmd.SetId(ActionCmdId.Dash);
                using (var writer = cmd.CreateWriter())
                {
                    writer.Write(targetPos2d);
                }
            }

            return cmd;
        }

        /// <summary>
        /// Always yields a MoveTo command, because the pooled list holds exactly two points.
        /// </summary>
        public static ActionCmd CreateMoveToAction(Vector2 start, Vector2 target)
        {
            List<Vector2> path = Path2dPool.sharedInstance.Allocate(2);
            path.Add(start); path.Add(target);

            return NetCmd.CreateMoveToAction(ref path);
        }

        /// <summary>
        /// The message's position list must be non-null, since its Count is read directly. More
        /// than two points become a MoveNavTo with a compacted pooled path that is freed on
        /// destroy. Exactly two are written into the payload as a MoveTo, and fewer give null.
        /// </summary>
        public static ActionCmd NetMsgToAction(GS2U_MoveInfo msg)
        {
            ActionCmd cmd = ActionCmd.New();
            cmd.m_period = MaxMoveToPeriod;
            cmd.m_overTime = MaxMoveToPeriod;

            if (msg.m_posInfos.Count > 2)
            {
                cmd.SetId(ActionCmdId.MoveNavTo);
                List<Vector2> msgPathList = Path2dPool.sharedInstance.Allocate(msg.m_posInfos.Count);

                Vector2 pt;
                for (int i = 0; i < msg.m_posInfos.Count; ++i)
                {
                    PosInfo pathinfo = msg.m_posInfos[i];
                    pt.x = pathinfo.m_x;
                    pt.y = pathinfo.m_y;
                    msgPathList.Add(pt);
                }

                cmd.SetUserData(NetCmd.CheckPath(ref msgPathList, true));

                cmd.onDestory = (_this) =>
                    {
                        List<Vector2> userPaths = _this.GetUserData() as List<Vector2>;
                        if (userPaths != null)
                        {
                            Path2dPool.sharedInstance.Free(ref userPaths);
                        }
                    };
            }
            else if (msg.m_posInfos.Count == 2)
            {
                cmd.SetId(ActionCmdId.MoveTo);
                using (var writer = cmd.CreateWriter())
                {
                    Vector2 pt;
                    for (int i = 0; i < msg.m_posInfos.Count; ++i)
                    {
                        pt.x = msg.m_posInfos[i].m_x;
                        pt.y = msg.m_posInfos[i].m_y;
                        writer.Write(pt);
                    }
                }
            }
            else
            {
                return null;
            }

            return cmd;
        }

        /// <summary>
        /// Unlike the move builders above, this sets neither m_period nor m_overTime.
        /// </summary>
        public static ActionCmd CreateMoveStopAction(Vector2 pos)
        {
            ActionCmd cmd = ActionCmd.New();
            cmd.SetId(ActionCmdId.MoveStop); 
            using (var writer = cmd.CreateWriter())
            {
                writer.Write(pos);    
            }

            return cmd;
        }

        /// <summary>
        /// Produces the same single-position MoveStop payload as CreateMoveStopAction, taking the
        /// position from the server's stop message.
        /// </summary>
        public static ActionCmd NetMsgToAction(GS2U_StopMove msg)
        {
            ActionCmd cmd = ActionCmd.New();
            cmd.SetId(ActionCmdId.MoveStop);
            using (var writer = cmd.CreateWriter())
            {
                writer.Write(new Vector2(msg.m_posX, msg.m_posY));
            }

            return cmd;
        }

        /// <summary>
        /// The path must hold at least one point, since the first one is always kept. Each later
        /// point is compared with the point before it in the input, not with the last point kept.
        /// Example: (0,0), (0,0.0001), (1,0): the second step has squared length 1e-8, below 1e-7,
        /// so the result is (0,0), (1,0). With usePool, the input list goes back to the pool and
        /// only the returned list stays valid.
        /// </summary>
        public static List<Vector2> CheckPath(ref List<Vector2> path, bool usePool)
        {
            List<Vector2> newpath = null;
            if (usePool)
            {
                newpath = Path2dPool.sharedInstance.Allocate(path.Count);
            }
            else
            {
                newpath = new List<Vector2>(path.Count);
            }
            newpath.Add(path[0]);
            for (int i = 1; i < path.Count; ++i)
            {
                if ((path[i] - path[i - 1]).sqrMagnitude >= Epsilon_DisSq)
                {
                    newpath.Add(path[i]);
                }
            }

            if (usePool)
            {
                Path2dPool.sharedInstance.Free(ref path);
            }

            return newpath; 
        }

        /// <summary>
        /// Treats MoveNavTo, MoveTo and Move as moving; IsMoveAction below also accepts MoveStop.
        /// Neither method counts Dash or SimpleMove.
        /// </summary>
        public static bool IsMovingAction(ActionCmd action)
        {
            ActionCmdId cmdId = action.GetId();
            switch (cmdId)
            {
                case ActionCmdId.MoveNavTo:
                case ActionCmdId.MoveTo:
                case ActionCmdId.Move:
                    return true;
            }

            return false;
        }

        public static bool IsMoveAction(ActionCmd action)
        {
            ActionCmdId cmdId = action.GetId();
            switch (cmdId)
            {
                case ActionCmdId.MoveTo:
                case ActionCmdId.MoveNavTo:
                case ActionCmdId.Move:
                case ActionCmdId.MoveStop:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Maps world X and Z coordinates onto a Vector2 and passes them on to the Vector2
        /// overload.
        /// </summary>
        public static void InitStartPose(PelroTo.Entity entity, float startX, float startZ, float endX, float endZ)
        {
            InitStartPose(entity, new Vector2(startX, startZ), new Vector2(endX, endZ));
        }

        /// <summary>
        /// Snaps the entity to the ground at the start point, then replaces any queued commands
        /// with a move along the path. The path is handed on, and the caller's reference nulled,
        /// only when it has at least two points and the entity has a controller; otherwise the list
        /// stays with the caller.
        /// </summary>
        public static void InitStartPose(PelroTo.Entity entity, float startX, float startZ, ref List<Vector2> pathList)
        {
            entity.RayCastToGroundXOZ(new Vector2(startX, startZ));

            if (pathList != null && pathList.Count >= 2)
            {
                PelroTo.ActionCmdController controller = entity.actionCmdController;
                if (controller != null)
                {
                    controller.Clear();
                    controller.QueuePassiveAction(CreateMoveToAction(ref pathList));
                }
            }
        }

        /// <summary>
        /// A move is queued only when both end.x and end.y are non-zero, so an end such as (5, 0)
        /// only snaps the entity to the start point.
        /// </summary>
        public static void InitStartPose(PelroTo.Entity entity, Vector2 start, Vector2 end)
        {
            entity.RayCastToGroundXOZ(start);

            if (end.x != 0 && end.y != 0)
            {
                PelroTo.ActionCmdController controller = entity.actionCmdController;
                if (controller != null)
                {
                    controller.Clear();
                    controller.QueuePassiveAction(CreateMoveToAction(start, end));
                }
            }
        }

        /// <summary>
        /// Sends only the dash target; no entity code is included.
        /// </summary>
        public static void SendMessage_DashTo(Vector2 dashToPos)
        {
            var msg = new Network.Messages.U2GS_DashTo();
            msg.m_posX = dashToPos.x;
            msg.m_posY = dashToPos.y;

            Network.Networker.Instance.SendMessage(msg);
        }
    }
}
