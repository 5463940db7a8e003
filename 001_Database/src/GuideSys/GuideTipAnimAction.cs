/*
 * Frames the target with four corner arrow sprites (lt, lb, rt, rb), each tweening along its own
 * diagonal away from the target's center. UIAction sizes the frame from the base class's target
 * width and height plus a fixed margin and optional config adjustments, then places the root at
 * the target's center. AnalyzeRes sets the scale and tween offset from the step's resControl
 * string. GuideSysPanel calls AnalyzeRes only when it reuses an existing instance.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using Common;

/// <summary>
/// 提示屏幕外面Boder上的提示箭头
/// </summary>
namespace GuideSys
{
    class GuideTipAnimAction : GuideUIAction
    {
        /// <summary>
        /// Added to the 8-unit outward tween distance of each corner.
        /// </summary>
        float mOffsetValue = 0;
        UISprite mLT = null;
        UISprite mLB = null;
        UISprite mRT = null;
        UISprite mRB = null;
        private const int Guide_Arrow_Width = 32;
        private const int Guide_Arrow_Height = 32;
        /// <summary>
        /// 缩放 用来处理不同分辨率下的不同显示效果
        /// </summary>
        float mScaleValue = 1;

        /// <summary>
        /// Each corner sprite is forced to 32 by 32 before any scaling.
        /// </summary>
        public GuideTipAnimAction(GameObject tipAnim, GuideSysPanel uiPanel, Action overAction = null)
            : base(tipAnim, uiPanel, overAction)
        {
            this.mGuideActionType = GUIDEACTION.TipAnim;
            mLT = GameUtil.GetComponent<UISprite>(mRoot, "lt");
            mLB = GameUtil.GetComponent<UISprite>(mRoot, "lb");
            mRT = GameUtil.GetComponent<UISprite>(mRoot, "rt");
            mRB = GameUtil.GetComponent<UISprite>(mRoot, "rb");
            mLT.width = Guide_Arrow_Width;
            mLT.height = Guide_Arrow_Height;
            mLB.width = Guide_Arrow_Width;
            mLB.height = Guide_Arrow_Height;
            mRT.width = Guide_Arrow_Width;
            mRT.height = Guide_Arrow_Height;
            mRB.width = Guide_Arrow_Width;
            mRB.height = Guide_Arrow_Height;
        }

        public override void UIAction(BoxCollider target, string data = "", float waitingTime = 0, Action overAction = null, Database.CfgguideAction cfg = null)
        {
            // The base UIAction clears mCfg, so cfg has to be stored after this call and not
            // before.
            base.UIAction(target, data, waitingTime, null, null);
            if (!this.mIsStartAction)
            {
                return;
            }

            //处理model等没有BoxCollider的情况。
            if (this.mRoot == null || target == null)
            {
                return;
            }
            this.mCfg = cfg;

            // Subtracting a negative margin from the magnitude below moves each corner outward by
            // 8 + mOffsetValue units.
            float margin = -8f - mOffsetValue;

            //配置中 target 自带一定大小的外框 此处加多一点外框效果
            int addMargin = 15;
            // Example: a 100 by 60 target gives 115 by 75. Integer halving then puts LT at (-57,
            // 37).
            int curWidth = mTargetWidth + addMargin;
            int curHeight = mTargetHeight + addMargin;

            if (mCfg != null && mCfg.box_modification != null && mCfg.box_modification.Length == 2)
            {
                curWidth = curWidth + (int)mCfg.box_modification[0];
                curHeight = curHeight + (int)mCfg.box_modification[1];
            }
            Vector3 scale = (mScaleValue) * Vector3.one;
            mLT.transform.localScale = scale;
            mLB.transform.localScale = scale;
            mRT.transform.localScale = scale;
            mRB.transform.localScale = scale;

            mLT.transform.localPosition = new Vector3(-curWidth / 2, curHeight / 2, 0);
            mLB.transform.localPosition = new Vector3(-curWidth / 2, -curHeight / 2, 0);
            mRT.transform.localPosition = new Vector3(curWidth / 2, curHeight / 2, 0);
            mRB.transform.localPosition = new Vector3(curWidth / 2, -curHeight / 2, 0);

            if (mCfg != null && mCfg.box_offset != null && mCfg.box_offset.Length == 2)
            {
                // The offset moves only the root; corner positions stay relative to it, so the
                // tween endpoints do not change.
                mRoot.transform.localPosition = new Vector3(mTargetCenter.x + mCfg.box_offset[0], mTargetCenter.y + mCfg.box_offset[1], mTargetCenter.z);
            }
            else
            {
                mRoot.transform.localPosition = mTargetCenter;
            }

            // Tweens from the corner to a point further out on the same ray. For LT at (-57, 37),
            // the magnitude is about 67.97, and with offset 0 the end point is about 75.97 along
            // the same direction.
            mLT.GetComponent<TweenPosition>().to = (mLT.transform.localPosition.magnitude - margin) * mLT.transform.localPosition.normalized; // local 反方向
            mLT.GetComponent<TweenPosition>().from = mLT.transform.localPosition;

            mLB.GetComponent<TweenPosition>().to = (mLB.transform.localPosition.magnitude - margin) * mLB.transform.localPosition.normalized; // local 反方向
            mLB.GetComponent<TweenPosition>().from = mLB.transform.localPosition;


            mRT.GetComponent<TweenPosition>().to = (mRT.transform.localPosition.magnitude - margin) * mRT.transform.localPosition.normalized; // local 反方向
            mRT.GetComponent<TweenPosition>().from = mRT.transform.localPosition;

            mRB.GetComponent<TweenPosition>().to = (mRB.transform.localPosition.magnitude - margin) * mRB.transform.localPosition.normalized; // local 反方向
            mRB.GetComponent<TweenPosition>().from = mRB.transform.localPosition;

            mRoot.SetActive(true);
        }

        /// <summary>
        /// 分析资源数据
        /// 4&amp;scale&amp;10
        /// 4&amp;offset&amp;0.5
        /// </summary>
        /// <param name="resControl"></param>
        public override void AnalyzeRes(string resControl)
        {
            // Defaults are restored first, so a step with no resControl goes back to scale 1 and
            // offset 0.
            mOffsetValue = 0;
            mScaleValue = 1;
            if (string.IsNullOrEmpty(resControl))
            {
                return;
            }
            // Entries are separated by "||". Only the first entry that starts with 4 is read,
            // because of the break below, so each call sets at most one of scale or offset.
            var list = new List<string>(resControl.Split(new string[] { "||" }, System.StringSplitOptions.RemoveEmptyEntries));
            foreach (string item in list)
            {
                if (Regex.IsMatch(item, "^4"))
                {
                    string tempContent = Regex.Replace(item, "^4&", "");
                    if (tempContent.Split('&')[0] == "scale")
                    {
                        // float.Parse throws when the text after "4&scale&" is not a number.
                        mScaleValue = float.Parse(Regex.Replace(item, "^4&scale&", ""));
                    }
                    if (tempContent.Split('&')[0] == "offset")
                    {
                        mOffsetValue = float.Parse(Regex.Replace(item, "^4&offset&", ""));
                    }
                    break;
                }
            }
        }

        public override void Refrash()
        {
            base.Refrash();
            if (this.mIsStartAction == false)
            {
                return;
            }


        }
    }
}
