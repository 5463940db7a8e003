/*
 * Guide step that opens SetViewPanel. It runs only after the base setup has succeeded and a target
 * collider was given.
 */
using System;
using UnityEngine;

/// <summary>
/// 打开SetViewPanel
/// </summary>
namespace GuideSys
{
    class GuideViewOptionAction : GuideUIAction
    {
        public GuideViewOptionAction(GameObject tipAnim, GuideSysPanel uiPanel, Action overAction = null)
            : base(tipAnim, uiPanel, overAction)
        {
            this.mGuideActionType = GUIDEACTION.SpecialGuide_ViewOption;
        }
        public override void UIAction(BoxCollider target, string data = "", float waitingTime = 0, Action overAction = null, Database.CfgguideAction cfg = null)
        {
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

            // Passes the overAction argument, which GuideSysPanel fills with the step's finish
            // callback, not the callback stored at construction.
            SetViewPanel.Open(overAction);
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
