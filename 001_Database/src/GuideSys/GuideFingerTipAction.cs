/*
 * Shows a looping two-frame hand animation at the bottom-right corner of the target. It also
 * computes eight anchor points around the root from the target collider centre and the inherited
 * mSelfWidth and mSelfHeight. ComputeAnchor builds offsets from the box size, and ComputeAnchorSub
 * adds them to the root's local position. AdapterTB applies the per-step ui_offset from the
 * configuration.
 */
using System;
using Common;
using UnityEngine;

namespace GuideSys
{
    class GuideFingerTipAction : GuideUIAction
    {
        /// <summary>手指单帧动画</summary>
        private UISpriteAnimation mFingerAnimation;

        private BoxCollider mTarget;      //目标

        private Vector3 mAnchorLT;        //左上锚点位置
        private Vector3 mAnchorLB;        //左下锚点位置
        private Vector3 mAnchorRT;        //右上锚点位置
        private Vector3 mAnchorRB;        //右下锚点位置
        private Vector3 mAnchorLM;        //左中锚点位置
        private Vector3 mAnchorRM;        //右中锚点位置
        private Vector3 mAnchorTM;        //上中锚点位置
        private Vector3 mAnchorBM;        //下中锚点位置

        private Vector3 mAnchorLTDir;        //左上锚点方向向量
        private Vector3 mAnchorLBDir;        //左下锚点方向向量
        private Vector3 mAnchorRTDir;        //右上锚点方向向量
        private Vector3 mAnchorRBDir;        //右下锚点方向向量
        private Vector3 mAnchorLMDir;        //左中锚点方向向量
        private Vector3 mAnchorRMDir;        //右中锚点方向向量
        private Vector3 mAnchorTMDir;        //上中锚点方向向量
        private Vector3 mAnchorBMDir;        //下中锚点方向向量

        public GuideFingerTipAction(GameObject funcOpen, GuideSysPanel uiPanel, Action overAction) : base(funcOpen, uiPanel, overAction) 
        {
            mGuideActionType = GUIDEACTION.FingerTip;
        }
        public override void UIAction(BoxCollider target, string data = "", float waitingTime = 0, Action overAction = null, Database.CfgguideAction cfg = null)
        {
            base.UIAction(target, data, waitingTime);
            if (mRoot == null || target == null)
            {
                return;
            }

            // mTarget and mCfg must be set before ComputeAnchor and AdapterTB run, because both
            // read them.
            mTarget = target;
            mCfg = cfg;
            ComputeAnchor();         //计算需要用的片段的锚点信息
            //计算目标提示的位置
            Vector3 location = mTargetCenter;

            //考虑道具UI的偏移量
            location = AdapterTB(location);

            //加载目标提示
            mRoot.gameObject.SetActive(true);

            // Looked up on every call; if the root has no UISpriteAnimation child, the hand is
            // simply not shown.
            mFingerAnimation = mRoot.GetComponentInChildren<UISpriteAnimation>();

            if (mFingerAnimation != null)
            {
                mFingerAnimation.transform.localPosition = mTargetCornerRB;
                mFingerAnimation.ResetToBeginning();
                mFingerAnimation.namePrefix = "Hand";
                mFingerAnimation.SetSprites(new System.Collections.Generic.List<string> { "Hand_0", "Hand_1" });
                mFingerAnimation.isLoop = true;
                // Two frames at 2 per second: each hand frame lasts half a second, and the pair
                // repeats every second.
                mFingerAnimation.framesPerSecond = 2;
                mFingerAnimation.Play();
            }
        }

        private void ComputeAnchor()
        {
            Vector3 center = Vector3.zero;

            BoxCollider bc = mTarget as BoxCollider;
            if (bc != null)
            {
                center = bc.center;
            }

            //方向向量
            mAnchorLTDir = new Vector3(-mSelfWidth / 2, mSelfHeight / 2, 0) + center;
            // Example: width 200, height 100 and collider centre (0,10,0) give an LT offset of
            // (-100,60,0) and a BM offset of (0,-40,0).
            mAnchorLBDir = new Vector3(-mSelfWidth / 2, -mSelfHeight / 2, 0) + center;
            mAnchorRTDir = new Vector3(mSelfWidth / 2, mSelfHeight / 2, 0) + center;
            mAnchorRBDir = new Vector3(mSelfWidth / 2, -mSelfHeight / 2, 0) + center;
            mAnchorLMDir = new Vector3(-mSelfWidth / 2, 0, 0) + center;
            mAnchorRMDir = new Vector3(mSelfWidth / 2, 0, 0) + center;
            mAnchorTMDir = new Vector3(0, mSelfHeight / 2, 0) + center;
            mAnchorBMDir = new Vector3(0, -mSelfHeight / 2, 0) + center;

            //锚点位置
            ComputeAnchorSub(mRoot.transform.localPosition);
        }

        private void ComputeAnchorSub(Vector3 location)
        {
            mAnchorLT = location + mAnchorLTDir;
            mAnchorLB = location + mAnchorLBDir;
            mAnchorRT = location + mAnchorRTDir;
            mAnchorRB = location + mAnchorRBDir;
            mAnchorLM = location + mAnchorLMDir;
            mAnchorRM = location + mAnchorRMDir;
            mAnchorTM = location + mAnchorTMDir;
            mAnchorBM = location + mAnchorBMDir;
        }

        /// <summary>
        /// The offset applies only when ui_offset has exactly two values. For example, {20,-30}
        /// turns (0,0,0) into (20,-30,0). A null config or any other length returns location
        /// unchanged.
        /// </summary>
        private Vector3 AdapterTB(Vector3 location)
        {
            if (mCfg != null)
            {
                if (mCfg.ui_offset != null && mCfg.ui_offset.Length == 2)
                {
                    location.x += mCfg.ui_offset[0];
                    location.y += mCfg.ui_offset[1];
                }
            }
            return location;
        }
    }
}
