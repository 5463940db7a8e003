/*
 * Walks the local player to a point, then waits until the player arrives and stops running.
 * OnBegin defers the move request through TimerUtil.AddFramesAction with 4. The path callback then
 * passes a non-empty path to NetCmd.SendMessage_MoveTo, moves the target to the path's last point
 * and may ask to mount up when the path is long enough. OnRefrash returns false until the deferred
 * action has run. After that, it compares the player's 2D position with the stored target, within
 * the radius plus 0.5.
 */
using Common;
namespace ActionSequence
{
    using PelnoTra;
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using UnityEngine;

    public class AUMoveToPosition : ActionUnit
    {
        private bool mIsBegin;
        private LocalPlayer mLP;
        private Vector3 mPosition;
        private float mRadiusDis;
        /// <summary>
        /// Keeps Impossible_2DPosition unless Action_MoveTo returns true; OnRefrash reads that
        /// value as nothing to wait for.
        /// </summary>
        private Vector2 mPos2D = GameUtil.Impossible_2DPosition;

        public AUMoveToPosition(Vector3 position, float radiusDis = 5f)
        {
            this.mPosition = position;
            this.mRadiusDis = radiusDis;
        }

        /// <summary>
        /// Acts only on the local player's code. It sums the segment lengths of the path: points
        /// (0,0), (3,4), (3,10) give 5 + 6 = 11. A mount-up is requested only when that total
        /// reaches GetMinDistanceForMountUp.
        /// </summary>
        private void CheckRequsetMountUp(ulong code, List<Vector2> ptlist)
        {
            if ((code == LPersistentData.playerCode) && (ptlist != null))
            {
                int i;
                if (ptlist.Count > 0)
                {
                    float totalDistance = 0f;
                    int segmentCount = ptlist.Count - 1;
                    for (i = 0; i < segmentCount; i++)
                    {
                        float sqr = (ptlist[i + 1] - ptlist[i]).sqrMagnitude;
                        // Repeated points add nothing and skip the square root.
                        if (sqr > 0f)
                        {
                            float distance = Mathf.Sqrt(sqr);
                            totalDistance += distance;
                        }
                    }
                    if (totalDistance >= MountDatas.datas.GetMinDistanceForMountUp())
                    {
                        Scene activeScene = WorldState.activeScene;
                        if (activeScene != null)
                        {
                            LocalPlayer lp = activeScene.Find<Character>(code) as LocalPlayer;
                            if (lp != null)
                            {
                                lp.RequsetMountUpEquiped();
                            }
                        }
                    }
                }
            }
        }

        public override bool OnBegin()
        {
            // Runs only when the timer fires, so mIsBegin and mLP are set later than OnBegin
            // returns. With no local player it returns false and mPos2D stays unset.
            Func<bool> action = () => {
                this.mIsBegin = true;
                this.mLP = GameUtil.GetLocalPlayer();
                if (this.mLP != null)
                {
                    bool ret = this.mLP.Action_MoveTo(this.mPosition, this.mRadiusDis, delegate (ulong code, List<Vector2> ptlist) {
                        // An empty path sends nothing and keeps the original target.
                        if (ptlist.Count != 0)
                        {
                            this.mPosition = ptlist[ptlist.Count - 1];
                            NetCmd.SendMessage_MoveTo(code, ptlist);
                            this.CheckRequsetMountUp(code, ptlist);
                        }
                    });
                    // mPos2D takes the target's x and z only when Action_MoveTo reports success.
                    // Otherwise it keeps its unset value and OnRefrash finishes at once.
                    this.mPos2D = !ret ? this.mPos2D : new Vector2(this.mPosition.x, this.mPosition.z);
                    return true;
                }
                return false;
            };
            TimerUtil.AddFramesAction(delegate {
                action();
            }, 4);
            return true;
        }

        public override bool OnEnd()
        {
            return base.OnEnd();
        }

        public override bool OnRefrash()
        {
            // Holds the step until the deferred action has run.
            if (!this.mIsBegin)
            {
                return false;
            }
            if (this.mPos2D != GameUtil.Impossible_2DPosition)
            {
                // Arrival allows 0.5 past the requested radius: with the default of 5, any
                // distance up to 5.5 counts.
                bool done = (this.mLP.position2d - this.mPos2D).magnitude <= (this.mRadiusDis + 0.5f);
                if (done)
                {
                    // A player whose skin has no animation player (not loaded, or unloaded)
                    // counts as stopped, so this step ends instead of throwing every frame and
                    // holding up every other queue.
                    if (this.mLP.animation != null && this.mLP.animation.IsPlaying("run"))
                    {
                        done = false;
                    }
                    else
                    {
                        done = true;
                    }
                }
                return done;
            }
            // No move was accepted, so there is nothing to wait for.
            return true;
        }
    }
}
