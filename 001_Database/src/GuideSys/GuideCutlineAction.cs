/*
 * Plays a caption that slides in a background texture with its TweenPosition. When the tween ends,
 * a "click to continue" label appears, and a click on the back object calls the overAction given
 * to UIAction.
 */
using System;
using Common;
using UnityEngine;

namespace GuideSys
{
    class GuideCutlineAction:GuideUIAction
    {
        private TweenPosition mTexTP;
        private UILabel mLabel;
        private GameObject mBack;

        /// <summary>
        /// Hides the continue label, sets its localized text and puts the texture at its starting
        /// height. The background texture loads asynchronously and is applied only if it arrives as
        /// a Texture2D.
        /// </summary>
        public GuideCutlineAction(GameObject cutline,GuideSysPanel uiPanel,Action overAction=null):base(cutline,uiPanel,overAction) 
        {
            mGuideActionType = GUIDEACTION.Cutline;
            mBack = cutline.transform.FindChild("back").gameObject;
            mLabel = cutline.transform.FindChild("Label").GetComponent<UILabel>();
            mTexTP = cutline.transform.FindChild("texture").GetComponent<TweenPosition>();
            mLabel.gameObject.SetActive(false);
            mLabel.text = GameUtil.GetText(Locale.TextDef.click_continue);
            mTexTP.transform.localPosition = new Vector3(0f, -144.72f, 0f);
            TextureLoader.AsyncLoadTexture("Textures/UI/Base_Bg_71", (obj) =>
            {
                if (obj == null)
                {
                    return;
                }
                Texture2D texture = obj as Texture2D;
                if (texture != null)
                {
                    mTexTP.GetComponent<UITexture>().mainTexture = texture;
                }
            }, 0);
        }

        public override void UIAction(BoxCollider target, string data = "", float waitingTime = 0.0f, Action overAction = null, Database.CfgguideAction cfg = null)
        {
            base.UIAction(target, data, waitingTime);
            if (!mIsStartAction)
            {
                return;
            }
            if (mRoot == null || target == null)
            {
                return;
            }
            // Clears the click handler and tween callbacks from any earlier run. This stops
            // repeated calls from stacking callbacks, and stops a click from ending the step
            // before the tween finishes.
            UIEventListener.Get(mBack).onClick = null;
            mTexTP.onFinished.Clear();
            mTexTP.onFinished.Add(new EventDelegate(() =>
            {
                mLabel.gameObject.SetActive(true);
                UIEventListener.Get(mBack).onClick = (go) => 
                { 
                    if(overAction!=null)
                    {
                        overAction();
                    }
                };
            }));
            // The label is hidden and the tween is restarted from the beginning, so each call
            // replays the slide-in.
            mLabel.gameObject.SetActive(false);
            mTexTP.ResetToBeginning();
            mTexTP.PlayForward();
            mRoot.SetActive(true);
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
