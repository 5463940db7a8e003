/*
 * Shakes a camera actor for the length of a cutscene action. Trigger records the camera's start
 * position. Each UpdateTime call moves the camera a fixed step toward a random point within rangeX
 * by rangeY of that start, along the camera's right and up axes, and picks a new point once it is
 * close enough. In the last 0.2 of the duration the target becomes the start point itself, and
 * reaching it stops the shake. End puts the camera back at the start.
 */
using System;

using UnityEngine;

using CinemaDirector;


namespace CinemaDirectorExtern
{
    [CutsceneItem("Camera", "CameraShake", CutsceneItemGenre.ActorItem)]
    public class ActorShake : CinemaActorAction
    {
        private Camera mCamera;

        private Vector3 mTargetPoint;
        private Vector3 mOriginPoint;
        private Vector3 mMoveDirection;
        private Vector3 mOldCameraPoint;
        private float mDistance;
        private bool mWillend;
        private bool mIsEnd;
        public float rangeX = 2f;
        public float rangeY = 2f;
        public float step = 1f;

        private System.Random mRandom = new System.Random();

        private bool isAravialToNextPoint = true;

        public ActorShake()
        {
        }

        public override void Trigger(GameObject Actor)
        {
            if (Actor == null)
            {
                return;
            }
            // When the actor has no Camera, mCamera becomes null, and UpdateTime and End then do
            // nothing.
            mCamera = Actor.GetComponent<Camera>();
            if (mCamera == null)
            {
                return;
            }

            mOriginPoint = mCamera.transform.position;
            isAravialToNextPoint = true;

            mWillend = false;
            mIsEnd = false;
            mDistance = 0f;
        }

        public override void End(GameObject Actor)
        {
            if (mCamera == null)
            {
                return;
            }
            mCamera.transform.position = mOriginPoint;
        }

        public override void UpdateTime(GameObject Actor ,float time, float deltaTime)
        {
            base.UpdateTime(Actor,time, deltaTime);

            if (mCamera == null)
            {
                return;
            }

            if (mIsEnd)
            {
                return;
            }

            if (isAravialToNextPoint)
            {
                // NextDouble is in [0,1), so with rangeX = 2 this gives a value in [-2, 2); for
                // example, a draw of 0.75 gives 0.75*4-2 = 1.
                double firstAxisValue = mRandom.NextDouble() * 2 * rangeX - rangeX;
                double secondAxisValue = mRandom.NextDouble() * 2 * rangeY - rangeY;

                // Near the end the next target is the origin itself, so the camera settles where
                // it started; mWillend makes the arrival check below stop all further moves.
                if ((this.Duration - time) < 0.2f)
                {
                    firstAxisValue = 0;
                    secondAxisValue = 0;
                    mWillend = true;
                }

                Vector3 chosenDir = mCamera.transform.up.normalized * (float)secondAxisValue + mCamera.transform.right.normalized * (float)firstAxisValue;

                mTargetPoint = mOriginPoint + chosenDir;

                // The direction is taken from the current position, not the origin, so the camera
                // travels from point to point.
                mMoveDirection = mTargetPoint - mCamera.transform.position;
                mDistance = mMoveDirection.magnitude;
                mMoveDirection = mMoveDirection.normalized;
                mOldCameraPoint = mCamera.transform.position;

                isAravialToNextPoint = false;
            }

            // Moves step units per call, however large deltaTime is.
            mCamera.transform.position += (mMoveDirection * step);

            // A target counts as reached once it is within one step, so with step 1 a target 0.8
            // away counts as reached without the camera being snapped onto it.
            if ((mTargetPoint - mCamera.transform.position).magnitude <= step)
            {
                isAravialToNextPoint = true;
                if (mWillend)
                {
                    mIsEnd = true;
                }
            }
        }
    }
}
