/*
 * Leaf that walks the player to the board's move target, stopping within radiusDistance. If the
 * direct move fails and the point is blocked, entry tries the four diagonal neighbours one unit
 * away. The path callback sends the path to the server and, for the local player, asks to mount
 * the equipped mount when the path is long enough. Entry also sets IsAutoMoving and clears combat
 * and the lock-attack flag.
 */
using UnityEngine;
using System;
using Game;
using BehaviorTree;
using System.Collections.Generic;
using PelroTo;

namespace PelnoTra.PlayerBT
{
    /// <summary>
    /// 人物行动_移动不带静态触发物：用于“移动”，在此节点状态中人物为移动状态
    /// </summary>
    internal class Action_MoveToPosition : NodeTerminal
    {
        public Action_MoveToPosition(Precondition pred = null, string name = "Action_MoveToPosition", params Node[] children)
            : base(pred, name, children)
        {
            if (null == pred)
            {
                pred = new FPrecondition(
                    delegate(Blackboard o)
                    {
                        return (o.owner != null) && (o.owner.pfsm != null) && (!o.owner.pfsm.IsExistCanNotMoveState());
                    },
                    "FPrecondition Action_MoveToPosition");
            }
        }

        protected override void DoEnter(object input)
        {
            Blackboard board = input as Blackboard;

            PlayerController controller = board.controller;
            LocalPlayer lp = board.owner;

            // Without an owner nothing is done, including the combat cleanup below.
            if (lp == null)
                return;

            if (lp.IsActionEnable(ActionCmdId.Move))
            {
                controller.Clear();

                if (controller.IsActionExecuting())
                {
                    controller.StopAction();
                }

                // Neighbours are tried only when this call returns false.
                if (!lp.Action_MoveTo(board.moveTarget, board.radiusDistance, ProccessMoveTo))
                { 
                    // 拆分，位置被block了 
                    var navigator = lp.scene.navigator;

                    Vector3 targetPos = board.moveTarget;

                    bool isBlocked = false;

                    // Neighbours are tried only when the target point itself is blocked.
                    if (navigator != null && navigator.IsBlocked(targetPos))
                    {
                        for (int i = -1; i <= 1 && !isBlocked; ++i)
                        {
                            for (int j = -1; j <= 1; ++j)
                            {
                                // Skipping i == 0 and j == 0 leaves only the diagonals; for a
                                // target at x 10, z 5 the order is (9,4), (9,6), (11,4), (11,6).
                                if (i == 0) continue;
                                if (j == 0) continue;

                                var dpos = targetPos;
                                dpos.x += i;
                                dpos.z += j;

                                if (navigator.IsBlocked(dpos))
                                    continue;

                                // The first neighbour that accepts the move sets isBlocked, and
                                // that ends both loops.
                                if (lp.Action_MoveTo(dpos, board.radiusDistance, ProccessMoveTo))
                                {
                                    isBlocked = true;
                                    break;
                                }
                            }
                        }
                    }
                }

                // Set whenever Move is enabled, whether or not any move was issued.
                board.IsAutoMoving = true;
            }

            // 清除作战模式下服务器自动产生的对不同于LocalPlayer的目标
            board.EraseCombat();
            CombatUtil.ClearLPLockAttackFlag(board);
        }

        /// <summary>
        /// The server message is sent before the mount check.
        /// </summary>
        static void ProccessMoveTo(ulong code, List<Vector2> ptlist)
        {
            NetCmd.SendMessage_MoveTo(code, ptlist);
            CheckRequsetMountUp(code, ptlist);
        }

        /// <summary>
        /// 检查是否请求坐骑上坐骑
        /// </summary>
        static void CheckRequsetMountUp(ulong code, List<Vector2> ptlist)
        {
            // Only paths whose code is the local player's own code are checked; null or empty
            // lists return at once.
            if (code != LPersistentData.playerCode)
                return;
            if (null == ptlist)
                return;
            if (ptlist.Count <= 0)
                return;

            var totalLen = 0f;
            // Sums the segment lengths: (0,0), (3,4), (3,10) gives 5 + 6 = 11, a single point
            // gives 0, and zero-length segments are skipped.
            for (var i = 0; i != ptlist.Count - 1; ++i)
            {
                var dpos = ptlist[i + 1] - ptlist[i];
                var sql = dpos.sqrMagnitude;

                if (sql <= 0)
                    continue;

                var xy = UnityEngine.Mathf.Sqrt(sql);
                totalLen += xy;
            }

            // The mount request goes through the active scene's character that has this code.
            if (totalLen >= MountDatas.datas.GetMinDistanceForMountUp())
            {
                var scene = WorldState.activeScene;
                if (null != scene)
                {
                    var lp = scene.Find<Character>(code) as LocalPlayer;
                    if (null != lp)
                        lp.RequsetMountUpEquiped();
                }
            }
        }
    }
}
