/*
 * Extends the dialog box action to place the dialog at an offset from the panel centre taken from
 * the step configuration. The base UIAction centres the root, fills in the text and starts the
 * fade. This override then computes anchors from the dialog collider and moves the root by
 * ui_offset.
 */
using System;
using Common;
using UnityEngine;

namespace GuideSys
{
    class GuideFunctionOpenAction : GuideDiaBoxAction
    {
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

        public GuideFunctionOpenAction(GameObject funcOpen, GuideSysPanel uiPanel,Action overAction,string rescontrol) : base(funcOpen, uiPanel, overAction) 
        {
            mGuideActionType = GUIDEACTION.MenuFunctionOpen;
        }
        public override void UIAction(BoxCollider target, string data = "", float waitingTime = 0, Action overAction = null, Database.CfgguideAction cfg = null)
        {
            // The base call runs first and sets the root to local zero, which the offset position
            // below then replaces.
            base.UIAction(target, data, waitingTime);
            if (mRoot == null || target == null)
            {
                return;
            }
            mCfg = cfg;
            ComputeAnchor();         //计算需要用的片段的锚点信息
            //计算目标提示的位置
            Vector3 location = Vector3.zero;

            //考虑道具UI的偏移量
            location = AdapterTB(location);
            mRoot.transform.localPosition = location;
        }
        /// <summary>
        /// Here the centre comes from the dialog's own collider, not the target's; the offsets use
        /// the mSelfWidth and mSelfHeight recorded by the base constructor.
        /// </summary>
        private void ComputeAnchor()
        {
            Vector3 center = Vector3.zero;

            BoxCollider bc = mDialogRoot.GetComponent<BoxCollider>();
            if (bc != null)
            {
                center = bc.center;
            }

            //方向向量
            mAnchorLTDir = new Vector3(-mSelfWidth / 2, mSelfHeight / 2, 0) + center;
            // Example: mSelfWidth 300, mSelfHeight 120 and centre zero give an LB offset of
            // (-150,-60,0) and an RT offset of (150,60,0).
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
        /// <summary>
        /// Called after the base UIAction has set the root to zero, so each anchor equals its
        /// offset.
        /// </summary>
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
        /// Example: ui_offset {0,150} moves the dialog from (0,0,0) to (0,150,0). Without exactly
        /// two values, the dialog stays centred.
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
