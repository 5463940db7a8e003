/*
 * Finishes a guide step shortly after its target is clicked, by hooking an onClick handler on the
 * target's NGUI UIEventListener.
 */
namespace GuideSys
{
    using Common;
    using UnityEngine;

    internal class GuideFinishClickAction : GuideFinishAction
    {
        private int mDelayCountdown;
        private UIEventListener mEventListener;
        private bool mIsDelayFinished;

        public GuideFinishClickAction(BoxCollider uitarget) : base(uitarget)
        {
            this.mFinishType = eGuideFinishType.ClickOver;
            if (uitarget != null)
            {
                this.mEventListener = UIEventListener.Get(uitarget.gameObject);
                if (this.mEventListener != null)
                {
                    this.mEventListener.onClick += new UIEventListener.VoidDelegate(this.DoFinish);
                }
            }
        }

        /// <summary>
        /// Unhooks the click handler if it is still attached; a new delegate for the same method
        /// removes the earlier one, since delegates compare by target and method.
        /// </summary>
        ~GuideFinishClickAction()
        {
            if (this.mEventListener != null)
            {
                this.mEventListener.onClick -= new UIEventListener.VoidDelegate(this.DoFinish);
            }
        }

        protected void DoFinish(GameObject obj)
        {
            this.mIsDelayFinished = true;
        }

        /// <summary>
        /// A click only starts a counter: finished is reported on the fifth Refrash after it (count
        /// 5 &gt; 4), or at once after SetFinished.
        /// </summary>
        public override bool Refrash()
        {
            if (this.mIsDelayFinished)
            {
                this.mDelayCountdown++;
                if (this.mDelayCountdown > 4)
                {
                    this.mIsFinished = true;
                }
            }
            return this.mIsFinished;
        }

        public override void SetFinished()
        {
            base.SetFinished();
            if (this.mEventListener != null)
            {
                this.mEventListener.onClick -= new UIEventListener.VoidDelegate(this.DoFinish);
            }
        }
    }
}
