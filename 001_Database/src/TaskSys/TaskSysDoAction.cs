/*
 * Task steps that report completion when polled. A TaskAction answers done at once. A DelayAction
 * answers done once a real-time delay has passed, counted from its first poll. GotoTargetMapAction
 * walks or teleports the local player along a list of waypoints across map changes. It subscribes
 * to the scene's change-map and enter-scene signals in its constructor, and those handlers consume
 * waypoints as maps change. Callers give it a path with SetPath, then call StartMove, then poll
 * Arrival, and must call Release to drop the signal handlers.
 */
using System.Collections.Generic;
using UnityEngine;
using Common;

namespace TaskSys
{
    class TaskAction
    {
        /// <summary>
        /// Protected, so instances can only be created through derived classes.
        /// </summary>
        protected TaskAction()
        {
        }

        ~TaskAction()
        {
        }

           // 查询任务步骤是否完成，由每个步骤自己实现
        public virtual bool? IsOver()
        {
            // The default step counts as finished as soon as it is polled.
            return true;
        }
    }

    class DelayAction
    {
        public DelayAction(float time)
        {
            mDelayTime = time;
        }
        public bool? IsOver()
        {
            // A start time of 0 means not started, so the clock starts at the first IsOver call
            // rather than at construction. With a 2 second delay polled first at t=10, a poll at
            // t=11.5 gives false and a poll at t=12 gives true.
            if (mStartTime == 0)
            {
                mStartTime = Time.realtimeSinceStartup;
            }
            // realtimeSinceStartup is not affected by Time.timeScale, so the delay runs in
            // wall-clock time even when the game is slowed or paused.
            float diff = Time.realtimeSinceStartup - mStartTime;
            if (diff >= mDelayTime)
            {
                return true;
            }
            return false;
        }

        public float DelayTime
        {
            get { return mDelayTime; }
        }

        float mStartTime;
        float mDelayTime;
    }

    class GotoTargetMapAction
    {
        public GotoTargetMapAction()
        {
            // The handlers are removed in Release, when the task that owns this is released.
            Game.Sig.scene.slot_EnterScene += Scene_slot_EnterScene;
            Game.Sig.scene.slot_RequestChangeMap += Scene_slot_RequestChangeMap;
        }

        public void Release()
        {
            Game.Sig.scene.slot_EnterScene -= Scene_slot_EnterScene;
            Game.Sig.scene.slot_RequestChangeMap -= Scene_slot_RequestChangeMap;
        }

        /// <summary>
        /// A map transfer is starting, so the waypoint that led to it is dropped. In the only-fly
        /// mode nothing is left to walk, so the whole path is dropped.
        /// </summary>
        private void Scene_slot_RequestChangeMap(string name)
        {
            mIsChangingMap = true;
            mStartMove = false;

            if (mPath.Count > 0)
            {
                mPath.RemoveAt(0);
            }

            if (mChangeMapWay == (int)FlySceneType.OnlyFly) // 只能飞
            {
                mPath.Clear();
            }
        }

        /// <summary>
        /// The new map is loaded, so the next leg starts, or the path is emptied when no more
        /// walking is needed.
        /// </summary>
        void Scene_slot_EnterScene(int mapid)
        {
            mIsChangingMap = false;
            mStartMove = true;

            if (mChangeMapWay == (int)FlySceneType.CanWalk) // 都可以
            {
                MoveToNextMap();
            }
            else if(mChangeMapWay == (int)FlySceneType.CanWalkButNotFly) // 只能走
            {
                // In walk-only mode, reaching the target map's id ends the journey.
                if (mTargetMapCfg != null && mTargetMapCfg.id == mapid)
                {
                    mPath.Clear();
                }
                else
                {
                    MoveToNextMap();
                }
            }
            else if (mChangeMapWay == (int)FlySceneType.OnlyFly) // 只能飞
            {
                mPath.Clear();
            }
        }

        /// <summary>
        /// The list is stored by reference, not copied, so Clear and the signal handlers change the
        /// caller's list.
        /// </summary>
        public void SetPath(List<Vector3> path, Database.Cfgtask cfg = null)
        {
            if (cfg != null)
            {
                mChangeMapWay = cfg.isFly;
            }

            mPath = path;

            // Every mode except CanWalk needs the target map's config, both for the teleport in
            // StartMove and for the arrival check in Scene_slot_EnterScene.
            if (mChangeMapWay != (int)FlySceneType.CanWalk)
            {
                mTargetMapCfg = Database.Cfgmapsetting.Get(cfg.maps);
            }
        }

        /// <summary>
        /// Returns false until movement has started, and true once the path is null or empty. While
        /// a map change is in progress, and while waypoints remain, it returns false.
        /// </summary>
        public bool? Arrival()
        {
            if (!mStartMove)
            {
                return false;
            }

            if (mPath == null)
            {
                return true;
            }

            if (mPath.Count == 0)
            {
                return true;
            }

            if (mIsChangingMap)
            {
                return false;
            }

            if (mPath.Count == 0)
            {
                return true;
            }

            return false;
        }

        public bool? StartMove()
        {
            mStartMove = true;
            if (mPath == null)
            {
                return true;
            }

            if (mPath.Count == 0)
            {
                return true;
            }

            // Every link is null-checked, so a missing player or missing props counts as not in
            // combat.
            bool enCombat = PelnoTra.LPersistentData.localPlayer != null
                            && PelnoTra.LPersistentData.localPlayer.props != null
                            && PelnoTra.LPersistentData.localPlayer.props.IsInCombatState();
            // The player walks in CanWalk mode, and in CanWalkButNotFly mode only while in combat.
            // Every other case teleports straight to mTargetMapCfg.
            if (mChangeMapWay == (int)FlySceneType.CanWalk || (mChangeMapWay == (int)FlySceneType.CanWalkButNotFly && enCombat)) // 都可以
            {
                MoveToNextMap();
            }
            else
            {
                GameUtil.TeleportToMap(mTargetMapCfg, null);
            }
            return true;
        }

        /// <summary>
        /// Only the first waypoint is walked to. Later waypoints are reached one at a time, as
        /// RequestChangeMap removes the current one and EnterScene calls this method again.
        /// </summary>
        private void MoveToNextMap()
        {
            if (mPath.Count > 0)
            {
                // 寻路中
                PelnoTra.LocalPlayer lp = GameUtil.GetLocalPlayer();
                if (lp != null)
                {
                    // The callback reports the move to the server, then checks whether the route
                    // is long enough to mount up.
                    lp.Action_MoveTo(mPath[0], (code, ptlist) =>
                    {
                        PelnoTra.NetCmd.SendMessage_MoveTo(code, ptlist);
                        CheckRequsetMountUp(code, ptlist);
                    });
                }
            }
        }

        public bool HavePathData()
        {
            return mPath.Count > 0;
        }

        /// <summary>
        /// Adds up the length of the route's segments and requests a mount when the total reaches
        /// the configured minimum. For example, points (0,0), (3,4), (3,10) give 5 + 6 = 11.
        /// Zero-length segments add nothing.
        /// </summary>
        private void CheckRequsetMountUp(ulong code, List<Vector2> ptlist)
        {
            if (code == PelnoTra.LPersistentData.playerCode) // 只有自己需要执行
            {
                if (ptlist != null && ptlist.Count > 0)
                {
                    float total_distance = 0.0f;
                    for (int i = 0; i < ptlist.Count - 1; ++i)
                    {
                        Vector2 sqrDistance = (ptlist[i + 1] - ptlist[i]);
                        float mag = sqrDistance.sqrMagnitude;
                        if (mag > 0.0f)
                        {
                            float dist = Mathf.Sqrt(mag);
                            total_distance += dist;
                        }
                    }

                    if (total_distance >= MountDatas.datas.GetMinDistanceForMountUp())
                    {
                        PelnoTra.Scene scene = WorldState.activeScene;
                        if (scene != null)
                        {
                            // Mounting is requested only when the character found for the code is
                            // the local player itself.
                            PelnoTra.Character character = scene.Find<PelnoTra.Character>(code);
                            PelnoTra.LocalPlayer localPlayer = character as PelnoTra.LocalPlayer;
                            if (localPlayer != null)
                            {
                                localPlayer.RequsetMountUpEquiped();
                            }
                        }
                    }
                }
            }
        }

        public void Clear()
        {
            mPath.Clear();
        }
  
        private Database.Cfgmapsetting mTargetMapCfg = null;
        private int mChangeMapWay = (int)FlySceneType.CanWalk;
        /// <summary>
        /// Starts true and is cleared only by an enter-scene signal.
        /// </summary>
        private bool mIsChangingMap = true;
        private bool mStartMove = false;

        private List<Vector3> mPath = new List<Vector3>();
    }
}
