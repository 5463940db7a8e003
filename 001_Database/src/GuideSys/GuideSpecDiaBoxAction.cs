/*
 * Places a guide dialog box next to a target and nudges it back toward the screen. UIAction first
 * derives the dialog's anchor offsets from its size and collider center. Without a special
 * location, it puts the dialog below or above the target and flips the dialog art toward a side
 * with room. With a special location, it places the dialog from a fixed anchor rule instead. The
 * special location comes from the write-only GuideSpecialLocation property, which UIAction reads.
 */
using System;
using UnityEngine;
using Common;

namespace GuideSys
{
    /// <summary>
    /// 特定的对话框弹出来的位置  试炼岛
    /// </summary>
    internal class GuideSpecDiaBoxAction : GuideDiaBoxAction
    {
        /// <summary>
        /// Eight points at the dialog's corners and edge midpoints, each the dialog position plus
        /// the matching Dir offset.
        /// </summary>
        private Vector3 mAnchorLT;
        private Vector3 mAnchorLB;
        private Vector3 mAnchorRT;
        private Vector3 mAnchorRB;
        private Vector3 mAnchorLM;
        private Vector3 mAnchorRM;
        private Vector3 mAnchorTM;
        private Vector3 mAnchorBM;

        /// <summary>
        /// Offsets from the dialog's position to those eight points: half the dialog size in x and
        /// y, shifted by the collider center.
        /// </summary>
        private Vector3 mAnchorLTDir;
        private Vector3 mAnchorLBDir;
        private Vector3 mAnchorRTDir;
        private Vector3 mAnchorRBDir;
        private Vector3 mAnchorLMDir;
        private Vector3 mAnchorRMDir;
        private Vector3 mAnchorTMDir;
        private Vector3 mAnchorBMDir;

        public GuideSpecDiaBoxAction(GameObject specDialogBox, GuideSysPanel uiPanel, Action overAction = null)
            : base(specDialogBox, uiPanel, overAction) 
        {
            mGuideActionType = GUIDEACTION.SpecialDialogBox;
        }

        /// <summary>
        /// Read by UIAction: None uses the automatic placement, and any other value goes through
        /// SpcialLocation.
        /// </summary>
        private eGuideSpecialLocation mGuideSpecialLocation;
        public eGuideSpecialLocation GuideSpecialLocation
        {
            set { mGuideSpecialLocation = value; }
        }

        public override void UIAction(BoxCollider target, string data = "", float waitingTime = 0f, Action overAction = null, Database.CfgguideAction cfg = null)
        {
            base.UIAction(target, data, waitingTime);

            if (mRoot == null || target == null)
            {
                return;
            }
            // Replaces any click handler on the dialog with one that does nothing.
            UIEventListener.Get(mDialogRoot.gameObject).onClick = delegate(GameObject go) { };

            this.mCfg = cfg;

            mSprite.alpha = 1;

            // 1.锚点计算
            ComputeAnchor();

            // 1.目标附近规则
            Vector3 location = Vector3.zero;

            // 是否出现在中下 中上
            if (mGuideSpecialLocation == eGuideSpecialLocation.None)
            {
                // Below the target is chosen when the bottom margin fits the dialog height, with
                // the dialog center half its height under the target's bottom edge. Above is tried
                // only if below does not fit. If neither fits, location stays at zero.
                if ((mMarginBottom) >= mSelfHeight)
                {
                    Vector3 pos = mTargetBottom;
                    pos.y -= mSelfHeight / 2;
                    location = pos;
                    location = AdapterLR(location);
                }
                else if ((mMarginTop) >= mSelfHeight)
                {
                    Vector3 pos = mTargetTop;
                    pos.y += mSelfHeight / 2;
                    location = pos;
                    location = AdapterLR(location);
                }

                // 是否出现在左中 右中
                if (mMarginLeft >= mSelfWidth)
                {
                    // The flip is chosen apart from the vertical placement, preferring the left
                    // when its margin fits the dialog width; it changes only the art, not
                    // location.
                    TurnLeftOrRight(true);
                }
                else if (mMarginRight >= mSelfWidth)
                {
                    TurnLeftOrRight(false);
                }
            }
            else
            {
                // Special placement ignores the margins except for the left-edge clamp in
                // AdapterSpecial.
                location = SpcialLocation(location);
                location = AdapterSpecial(location);
            }
            mRoot.transform.localPosition = location;
        }

        // X无需适配 延目标垂直扩张
        private Vector3 AdapterTB(Vector3 location)
        {
            // Spare room above if the dialog were centered on the target vertically. For example,
            // margin 10, target height 40 and dialog height 100 give -20, so the dialog moves down
            // 20; the bottom check below moves it up in the same way.
            int OffsetTop = mMarginTop + mTargetHeight / 2 - mSelfHeight / 2;
            if (OffsetTop < 0)
            {
                location += new Vector3(0, OffsetTop, 0);
            }

            int OffsetBottom = mMarginBottom + mTargetHeight / 2 - mSelfHeight / 2;
            if (OffsetBottom < 0)
            {
                location += new Vector3(0, -OffsetBottom, 0);
            }
            // The config ui_offset is added last, and only when it has exactly two values.
            if (mCfg != null && mCfg.ui_offset != null)
            {
                if (mCfg.ui_offset.Length == 2)
                {
                    location.x += mCfg.ui_offset[0];
                    location.y += mCfg.ui_offset[1];
                }
            }
            return location;
        }

        // Y无需适配 延目标水平扩张
        private Vector3 AdapterLR(Vector3 location)
        {
            // Same clamp on X. With margin 20, target width 40 and dialog width 200: 20 + 20 - 100
            // = -60, so the dialog moves 60 units right.
            int OffsetLeft = mMarginLeft + mTargetWidth / 2 - mSelfWidth / 2;
            if (OffsetLeft < 0)
            {
                location += new Vector3(-OffsetLeft, 0, 0);
            }

            // Mirror of the left case: a negative value moves the dialog left by that amount. If
            // both sides overflow, both shifts apply.
            int OffsetRight = mMarginRight + mTargetWidth / 2 - mSelfWidth / 2;
            if (OffsetRight < 0)
            {
                location += new Vector3(OffsetRight, 0, 0);
            }
            // As in AdapterTB, a two-value ui_offset is added after the clamps.
            if (mCfg != null && mCfg.ui_offset != null)
            {
                if (mCfg.ui_offset.Length == 2)
                {
                    location.x += mCfg.ui_offset[0];
                    location.y += mCfg.ui_offset[1];
                }
            }
            return location;
        }

        // 特殊情况处理
        private Vector3 AdapterSpecial(Vector3 location)
        {
            // The sign matches AdapterLR's left case, so an overflow moves the dialog
            // right, by 60 units in the same example.
            int OffsetLeft = mMarginLeft + mTargetWidth / 2 - mSelfWidth / 2;
            if (OffsetLeft < 0)
            {
                location += new Vector3(-OffsetLeft, 0, 0);
            }
            // Unlike AdapterLR, there is no right-edge clamp and no ui_offset here.
            return location;
        }

        /// <summary>
        /// 计算锚点
        /// </summary>
        private void ComputeAnchor()
        {
            // Offsets start from the collider center when the dialog root has a BoxCollider, and
            // from the position itself otherwise.
            Vector3 offSet = Vector3.zero;
            BoxCollider temp = mDialogRoot.GetComponent<BoxCollider>();
            if (temp != null)
            {
                offSet = temp.center;
            }
            // With a 200 by 100 dialog and collider center (10, 0), this offset is (-90, 50).
            mAnchorLTDir = new Vector3(-mSelfWidth / 2, mSelfHeight / 2, 0) + offSet;
            mAnchorLBDir = new Vector3(-mSelfWidth / 2, -mSelfHeight / 2, 0) + offSet;
            mAnchorRTDir = new Vector3(mSelfWidth / 2, mSelfHeight / 2, 0) + offSet;
            mAnchorRBDir = new Vector3(mSelfWidth / 2, -mSelfHeight / 2, 0) + offSet;
            mAnchorLMDir = new Vector3(-mSelfWidth / 2, 0, 0) + offSet;
            mAnchorRMDir = new Vector3(mSelfWidth / 2, 0, 0) + offSet;
            mAnchorTMDir = new Vector3(0, mSelfHeight / 2, 0) + offSet;
            mAnchorBMDir = new Vector3(0, -mSelfHeight / 2, 0) + offSet;

            // Uses the root position from before this call's placement, because UIAction computes
            // the anchors before it sets mRoot.transform.localPosition.
            ComputeAnchorSub(mRoot.transform.localPosition);
        }

        /// <summary>
        /// 计算锚点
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
        /// 特殊位置
        /// </summary>
        /// <param name="location"></param>
        /// <returns></returns>
        private Vector3 SpcialLocation(Vector3 location)
        {
            switch (mGuideSpecialLocation)
            {
                case eGuideSpecialLocation.None:
                    return location;
                case eGuideSpecialLocation.ButtomMid://引导盒子交互按钮位于头顶
                    // Puts the dialog so that its top-middle point lands on the target's
                    // left-bottom corner. With mAnchorTMDir (0, 50) and that corner at (-200,
                    // -100), the result is (-200, -150).
                    return mTargetCornerLB - mAnchorTMDir;
                default:
                    return location;
            }
        }

        private void TurnLeftOrRight(bool isLeft)
        {
            // true shows bedeckLeft, hides bedeckRight and mirrors the dialog sprite horizontally;
            // false shows bedeckRight and leaves the sprite unflipped.
            GameUtil.GetComponent<UISprite>(mDialogRoot, "bedeckRight").gameObject.SetActive(!isLeft);
            GameUtil.GetComponent<UISprite>(mDialogRoot, "bedeckLeft").gameObject.SetActive(isLeft);
            mDialogRoot.GetComponent<UISprite>().flip = isLeft ? UISprite.Flip.Horizontally : UISprite.Flip.Nothing;
        }
    }
}
