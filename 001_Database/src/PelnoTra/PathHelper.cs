/*
 * Static helpers for 2D movement paths stored as lists of Vector2: distance tolerances, rewriting
 * a queued move action's path, joining paths, and finding which segment a point lies on. Path
 * lists come from Path2dPool. The LinkPath overloads allocate a new pooled list and free the list
 * they take by ref, so callers must not use that input afterwards. ReplaceMoveActionPath turns a
 * path into either a two-point MoveTo command or a MoveNavTo command that owns the pooled list and
 * frees it in its onDestory callback. GetCurMovingPathIndex reads back which segment a move
 * command is on.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using PelroTo;
using Math = System.Math;
using Common;

namespace PelnoTra
{
    public static class PathHelper
    {
        public const string LogFileName = "ActionCmdQueue";
        /// <summary>
        /// Constants named DisSq are squared distances, so 16f corresponds to a distance of 4 and
        /// 1f to a distance of 1.
        /// </summary>
        public const float Error_Stop_DisSq = 1f;
        public const float Error_FixPathStart_DisSq = 2f;
        public const float Error_Next_Move = 1f;
        public const float Error_InternalDisSq = 1f;
        public const float Error_DisSq_ForTransition = 16f;
        public const float Error_Next_MoveStart = 4f;
        /// <summary>
        /// Squared tolerance of about 0.00032 units, used for point equality, for dropping
        /// duplicate points when linking, and for spotting zero-length segments.
        /// </summary>
        public const float Epsilon_DisSq = 0.0000001f;
        /// <summary>
        /// Compared with the perpendicular distance itself, not its square, in IndexOfPointOnPath.
        /// </summary>
        public const float Epsilon_PointOnPath = 0.00001f;

        public static bool PosEquals(ref Vector2 left, ref Vector2 right)
        {
            return (left - right).sqrMagnitude < Epsilon_DisSq;
        }
        /// <summary>
        /// A path needs at least two points to form one segment.
        /// </summary>
        public static bool IsValidPath(List<Vector2> path)
        {
            return path != null && path.Count >= 2;
        }
        /// <summary>
        /// Calls are removed at compile time unless UNITY_EDITOR is defined, and the index found is
        /// discarded.
        /// </summary>
        [Conditional("UNITY_EDITOR")]
        public static void DebugCheckPointIsOnPath(
            List<Vector2> curPath, ref Vector2 pt)
        {
            IndexOfPointOnPath(curPath, ref pt);
        }
        /// <summary>
        /// Returns the same list it is given; ReplaceMoveActionPath passes the path through it when
        /// storing it as user data.
        /// </summary>
        public static List<Vector2> DebugCheckPath(
            ref List<Vector2> path)
        {
            return path;
        }

        #region Replace & Link
        /// <summary>
        /// Rewrites the action in place and takes ownership of path. It returns false and leaves
        /// the action untouched when path has fewer than two points.
        /// </summary>
        public static bool ReplaceMoveActionPath(
            ActionCmdInstance action,
            ref List<Vector2> path)
        {
            if (path == null || path.Count < 2)
            {
                return false;
            }

            action.ResetTimer();
            // A running action has its registers cleared, so progress such as the segment index
            // that GetCurMovingPathIndex reads from register 0 does not carry over to the new
            // path.
            if (action.state == ActionCmdState.Running)
            {
                action.ClearRegs();
            }

            // The previous MoveNavTo path is freed before it is replaced. Clearing the user data
            // means the old onDestory callback finds null and does not free the list a second
            // time.
            if(action.m_cmd.GetId() == ActionCmdId.MoveNavTo)
            {
                var old = action.m_cmd.GetUserData() as List<Vector2>;
                if (old != null)
                {
                    Path2dPool.sharedInstance.Free(ref old);
                    action.m_cmd.SetUserData(null);
                }
            }

            // A single segment is stored as start and end through the writer as a MoveTo, so the
            // pooled list is no longer needed and goes back to the pool.
            if (path.Count == 2)
            {
                action.m_cmd.SetId(ActionCmdId.MoveTo);
                using (var writer = action.m_cmd.CreateWriter())
                {
                    writer.Write(path[0]);
                    writer.Write(path[1]);
                }

                action.m_cmd.SetUserData(null);
                Path2dPool.sharedInstance.Free(ref path);
            }
            else
            {
                // Longer paths keep the list itself as user data. The callback frees it when the
                // command is destroyed.
                action.m_cmd.SetId(ActionCmdId.MoveNavTo);
                action.m_cmd.SetUserData(DebugCheckPath(ref path));
                action.m_cmd.onDestory = _this =>
                {
                    var list = _this.GetUserData() as List<Vector2>;
                    if (list != null)
                    {
                        Path2dPool.sharedInstance.Free(ref list);
                    }
                };
            }
            return true;
        }
        /// <summary>
        /// Straight-line variant: always makes a MoveTo holding start and end, with no pooled list
        /// attached, and always returns true.
        /// </summary>
        public static bool ReplaceMoveActionPath(
            ActionCmdInstance action,
            ref Vector2 start,
            ref Vector2 end)
        {
            action.ResetTimer();
            if (action.state == ActionCmdState.Running)
            {
                action.ClearRegs();
            }


            action.m_cmd.SetId(ActionCmdId.MoveTo);
            action.m_cmd.SetUserData(null);

            using (var writer = action.m_cmd.CreateWriter())
            {
                writer.Write(start);
                writer.Write(end);
            }

            return true;
        }

        /// <summary>
        /// Copies curPath and appends pos unless pos matches the last point within Epsilon_DisSq.
        /// For example, [A,B] plus C gives [A,B,C], while [A,B] plus B gives [A,B]. curPath must be
        /// non-empty and is freed.
        /// </summary>
        public static List<Vector2> LinkPath(
            ref List<Vector2> curPath,
            ref Vector2 pos)
        {
            var ret = Path2dPool.sharedInstance.Allocate(curPath.Count + 1);
            for (int i = 0; i < curPath.Count; ++i)
            {
                ret.Add(curPath[i]);
            }
            if ((pos - ret[ret.Count - 1]).sqrMagnitude > Epsilon_DisSq)
            {
                ret.Add(pos);
            }
            Path2dPool.sharedInstance.Free(ref curPath);
            return ret;
        }
        /// <summary>
        /// Appends path from startIndex onward, skipping any point within Epsilon_DisSq of the last
        /// point kept. For example, curPath [A,B] with path [B,C,C,D] gives [A,B,C,D]. curPath is
        /// freed even when null is returned; path is not freed.
        /// </summary>
        public static List<Vector2> LinkPath(
            ref List<Vector2> curPath,
            List<Vector2> path,
            int startIndex = 0)
        {
            var ret = Path2dPool.sharedInstance.Allocate(curPath.Count + path.Count);
            for (int i = 0; i < curPath.Count; ++i)
            {
                ret.Add(curPath[i]);
            }

            var lastPos = curPath[curPath.Count - 1];
            for (int i = startIndex; i < path.Count; ++i)
            {
                if ((lastPos - path[i]).sqrMagnitude > Epsilon_DisSq)
                {
                    ret.Add(path[i]);
                    lastPos = path[i];
                }
            }

            Path2dPool.sharedInstance.Free(ref curPath);
            if (ret.Count < 2) return null;

            return ret;
        }
        /// <summary>
        /// Builds a list from path[startIndex..] without adding cur itself; cur is only used to
        /// drop a leading duplicate. For example, cur A with path [A,B,C] gives [B,C]. path is
        /// freed, and the result is null when fewer than two points remain.
        /// </summary>
        public static List<Vector2> LinkPath(
            ref Vector2 cur,
            ref List<Vector2> path,
            int startIndex = 0)
        {
            var ret = Path2dPool.sharedInstance.Allocate(path.Count + 1);
            var lastPos = cur;
            for (int i = startIndex; i < path.Count; ++i)
            {
                if ((lastPos - path[i]).sqrMagnitude > Epsilon_DisSq)
                {
                    ret.Add(path[i]);
                    lastPos = path[i];
                }
            }

            Path2dPool.sharedInstance.Free(ref path);
            if (ret.Count < 2) return null;

            return ret;
        }
        #endregion

        /// <summary>
        /// Returns the first segment index i, from startIndex on, whose segment path[i]→path[i+1]
        /// contains point, or -1 if none does.
        /// </summary>
        public static int IndexOfPointOnPath(List<Vector2> path, 
            ref Vector2 point, int startIndex = 0)
        {
            int ret = -1;
            float minDist = float.MaxValue;
            for (int i = startIndex; i < path.Count - 1; ++i)
            {
                var interval = path[i + 1] - path[i];
                var sqrMagni = interval.sqrMagnitude;
                if (Math.Abs(sqrMagni) > Epsilon_DisSq)
                {
                    var v0 = point - path[i];
                    var dot = MathLib.VectorDot(ref v0, ref interval);
                    // A negative dot product means the point lies behind the segment start, so
                    // this segment is skipped.
                    if (dot < 0)
                        continue;

                    var magni = (float)Math.Sqrt(sqrMagni);
                    var invMagni = 1f / magni;
                    interval.x *= invMagni;
                    interval.y*= invMagni;

                    Vector2 normal;
                    normal.x = -interval.y;
                    normal.y = interval.x;

                    var dist = MathLib.VectorDot(ref v0, ref normal);

                    if (dist < minDist)
                    {
                        minDist = dist;
                    }

                    // The point is on the segment when its perpendicular distance is near zero and
                    // its distance from the start is no more than the segment length. For the
                    // segment (0,0)→(2,0), the point (1,0) gives 1 ≤ 4 and matches, while (3,0)
                    // gives 9 > 4 and moves on.
                    if (Mathf.Abs(dist) < Epsilon_PointOnPath && v0.sqrMagnitude <= sqrMagni)
                    {
                        ret = i;
                        break;
                    }
                }
                else
                {
                    // For a zero-length segment the point must coincide with its start.
                    var dist = (point - path[i]).sqrMagnitude;
                    if (dist < Epsilon_DisSq)
                    {
                        ret = i;
                        break;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// MoveTo has a single segment, so it reports 0. MoveNavTo reports the segment index held
        /// in register 0. Any other command id gives -1.
        /// </summary>
        public static int GetCurMovingPathIndex(ActionCmdInstance action)
        {
            int index = -1;
            switch (action.m_cmd.GetId())
            {
                case ActionCmdId.MoveTo:
                    index = 0;
                    break;
                case ActionCmdId.MoveNavTo:
                    action.TryGetRegs(0, out index);
                    break;
            }
            return index;
        }
    }
}
