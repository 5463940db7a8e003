/*
 * Base class for one kind of on-screen guide effect, bound to a child GameObject of the guide
 * panel. The constructor sizes the sibling WaitingPanel to the panel. UIAction converts a target
 * BoxCollider into a center, edges, corners, size and distances to the screen edges, all in the
 * local space of mRoot's parent, and marks the action started. Subclasses call the base UIAction
 * first and return when mIsStartAction is still false. Close hides the root, fires the over action
 * once and resets the started flag.
 */
using System;
using UnityEngine;
using Database;
using Common;
namespace GuideSys
{
    /// <summary>
    /// 引导动作
    /// </summary>
    class GuideUIAction
    {
        protected CfgguideAction mCfg;
        /// <summary>
        /// 是有点击了开始引导
        /// </summary>
        protected bool mIsStartAction = false;

        protected bool mIsWaiting = false;

        private Common.CommonHelper.Clocks mWaitingClock;

        private GameObject mWaitingUIObj;

        protected GUIDEACTION mGuideActionType;
        /// <summary>
        /// 子步骤结束以后　回调
        /// </summary>
        protected Action mOverAction;
        /// <summary>
        /// 鼠标按下时执行的动作
        /// </summary>
        protected Action mMouseDownAction;
        public bool IsWaiting
        {
            get
            {
                return this.mIsWaiting;
            }
        }

        public GUIDEACTION GuideActionType
        {
            get
            {
                return this.mGuideActionType;
            }
        }

        protected GuideSysPanel mUIPanel;
        protected GameObject mRoot;

        // target坐标
        protected Vector3 mTargetTop;
        protected Vector3 mTargetLeft;
        protected Vector3 mTargetRight;
        protected Vector3 mTargetBottom;
        protected Vector3 mTargetCenter;
        protected Vector3 mTargetCornerLT;
        protected Vector3 mTargetCornerLB;
        protected Vector3 mTargetCornerRT;
        protected Vector3 mTargetCornerRB;

        //四个边到边界的距离
        protected int mMarginTop;
        protected int mMarginLeft;
        protected int mMarginRight;
        protected int mMarginBottom;

        protected int mTargetWidth;
        protected int mTargetHeight;

        protected int mWidth;
        protected int mHeight;

        protected int mSelfWidth;
        protected int mSelfHeight;

        protected GuideUIAction(GameObject guideUI, GuideSysPanel uipanel, Action overAction = null)
        {
            this.mRoot = guideUI;
            mUIPanel = uipanel;
            this.mWidth = mUIPanel.Width;
            this.mHeight = mUIPanel.Height;
            this.mOverAction = overAction;

            // guideUI must have a parent, and a WaitingPanel sibling found there is expected to
            // carry a UISprite.
            Transform t = guideUI.transform.parent.FindChild("WaitingPanel");
            if (t != null)
            {
                var bg = t.GetComponent<UISprite>();
                bg.width = uipanel.Width;
                bg.height = uipanel.Height;

                this.mWaitingUIObj = t.gameObject;
            }
        }

        public virtual void UIAction(BoxCollider target, string data, float waitingTime, Action overAction = null, CfgguideAction cfg = null)
        {
            if (this.mRoot == null)
            {
                return;
            }
            // Size is re-read each call so that layout follows the current resolution.
            this.mWidth = mUIPanel.Width;
            this.mHeight = mUIPanel.Height;
            Vector3 centerOffset = Vector3.zero;
            Vector3 size = Vector3.zero;
            if (target != null)
            {
                // Center goes from world space into the local space of mRoot's parent. The size is
                // scaled only by the target's own localScale.
                centerOffset = target.transform.TransformPoint(target.center);
                size = target.size;//caculate in local space
                size.x *= target.transform.localScale.x;
                size.y *= target.transform.localScale.y;
                centerOffset = mRoot.transform.parent.InverseTransformPoint(centerOffset);//caculate in local space
                // Absolute values keep a mirrored (negative) scale from producing a negative size.
                // For example, size (100, 40) with scale (2, -1) becomes (200, 40).
                size.x = Math.Abs(size.x);
                size.y = Math.Abs(size.y);
                size.z = Math.Abs(size.z);
                centerOffset.z = 0;
            }

            // With a null target, every point is the origin and the width and height are 0.
            this.mTargetTop = new Vector3(centerOffset.x, centerOffset.y + size.y / 2, centerOffset.z);
            this.mTargetLeft = new Vector3(centerOffset.x - size.x / 2, centerOffset.y, 0);
            this.mTargetRight = new Vector3(centerOffset.x + size.x / 2, centerOffset.y, 0);
            this.mTargetBottom = new Vector3(centerOffset.x, centerOffset.y - size.y / 2, centerOffset.z);
            this.mTargetCenter = centerOffset;

            this.mTargetCornerLT = new Vector3(this.mTargetLeft.x, this.mTargetTop.y, 0);
            this.mTargetCornerLB = new Vector3(this.mTargetLeft.x, this.mTargetBottom.y, 0);
            this.mTargetCornerRT = new Vector3(this.mTargetRight.x, this.mTargetTop.y, 0);
            this.mTargetCornerRB = new Vector3(this.mTargetRight.x, this.mTargetBottom.y, 0);

            this.mMarginTop = (int)(mHeight / 2 - this.mTargetTop.y);
            this.mMarginLeft = (int)(mWidth / 2 + this.mTargetLeft.x);
            this.mMarginRight = (int)(mWidth / 2 - this.mTargetRight.x);
            this.mMarginBottom = (int)(mHeight / 2 + this.mTargetBottom.y);
            this.mTargetWidth = (int)size.x;
            this.mTargetHeight = (int)size.y;
            /*----以上是基本设置--->>>>以下是特定设置-------*/
            mCfg = null;
            mIsStartAction = true;
        }

        public virtual void Close()
        {
            if (this.mRoot != null)
            {
                this.mRoot.SetActive(false);
            }
            // The root is hidden before the over action runs; the over action may close another
            // action, such as the mask.
            if (mOverAction != null)
            {
                mOverAction();
            }
            this.mOverAction = null;
            this.mWaitingClock = null;
            this.mIsStartAction = false;
        }

        public virtual void Refrash()
        {
            if (this.mIsStartAction == false)
            {
                return;
            }


        }

        public virtual void SetMouseDownAction(Action action)
        {
            mMouseDownAction = action;
        }
        /// <summary>
        /// No-op by default; GuideSysPanel calls it on every cached action before the scene is
        /// destroyed.
        /// </summary>
        public virtual void Release()
        {
        }

        public virtual void AnalyzeRes(string resControl) { }
    }
}
