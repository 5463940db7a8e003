/*
 * Shows a dialog box at the panel centre with the given text, fades it in through its TweenAlpha,
 * and calls the overAction passed to UIAction when the dialog is clicked. It also records the
 * dialog collider size in mSelfWidth and mSelfHeight, which derived actions read when computing
 * anchors.
 */
using System;
using Common;
using UnityEngine;

namespace GuideSys
{
    class GuideDiaBoxAction : GuideUIAction
    {
        /// <summary>diabg</summary>
        protected UISprite mSprite;
        /// <summary>渐入动画</summary>
        private TweenAlpha mTweenAlpha;
        /// <summary>描述的根位置 </summary>
        protected Transform mDialogRoot;
        /// <summary>描述</summary>
        protected UILabel mDialogContext;

        public GuideDiaBoxAction(GameObject dialogBox, GuideSysPanel uiPanel, Action overAction = null) : base(dialogBox, uiPanel, overAction) 
        {
            mGuideActionType = GUIDEACTION.DialogBox;
            //获取界面的相关参数
            mDialogRoot = dialogBox.transform.FindChild("Sprite");
            mDialogContext = dialogBox.transform.FindChild("Sprite/Label").GetComponent<UILabel>();
            if (mRoot != null)
            {
                BoxCollider bc = mDialogRoot.GetComponent<BoxCollider>();
                if (bc != null)
                {
                    // The sizes are truncated to int, so a collider 300.7 wide gives 300. Without
                    // a collider, the inherited values are kept.
                    mSelfWidth = (int)bc.size.x;
                    mSelfHeight = (int)bc.size.y;
                }
            }
            mTweenAlpha = mDialogRoot.GetComponent<TweenAlpha>();
            mSprite = mDialogRoot.GetComponent<UISprite>();
            mSprite.alpha = 0.0f;
        }

        public override void UIAction(BoxCollider target, string data = "", float waitingTime = 0, Action overAction = null, Database.CfgguideAction cfg = null)
        {
            base.UIAction(target, data, waitingTime);
            if (mRoot == null || target == null)
            {
                return;
            }
            // Alpha is reset before activation so the box does not show at full opacity before the
            // fade restarts.
            mSprite.alpha = 0.0f;
            mRoot.transform.localPosition = UnityEngine.Vector3.zero;
            mRoot.SetActive(true);
            mDialogContext.text = data;
            if (mTweenAlpha != null)
            {
                mTweenAlpha.ResetToBeginning();
                mTweenAlpha.PlayForward();
            }
            // Assigning onClick replaces the previous handler, so only the overAction from the
            // latest call fires.
            UIEventListener.Get(mDialogRoot.gameObject).onClick = (go) =>
            {
                if(overAction!=null)
                {
                    overAction();
                }
            };
        }
        public override void Refrash()
        {
            base.Refrash();
            if (!mIsStartAction)
            {
                return;
            }
        }
    } 
}
