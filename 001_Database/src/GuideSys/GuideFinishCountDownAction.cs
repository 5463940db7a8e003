/*
 * Finishes a guide step after a countdown of counttime seconds or when the target is clicked,
 * whichever comes first.
 */
namespace GuideSys
{
    using Common;
    using UnityEngine;

    internal class GuideFinishCountDownAction : GuideFinishAction
    {
        private float mCountDown;
        private Common.CommonHelper.Clocks mClocks;
        private UIEventListener mEventListener;

        /// <summary>
        /// counttime comes from the row's watingtime; the clock is built only in Start, so the
        /// countdown begins when the guide is shown.
        /// </summary>
        public GuideFinishCountDownAction(BoxCollider uitarget, int counttime = 5) : base(uitarget)
        {
            this.mCountDown = 5f;
            this.mFinishType = eGuideFinishType.WaitingAWhile;
            this.mCountDown = counttime;
            if (uitarget != null)
            {
                this.mEventListener = UIEventListener.Get(uitarget.gameObject);
                if (this.mEventListener != null)
                {
                    this.mEventListener.onClick += new UIEventListener.VoidDelegate(this.DoFinish);
                }
            }
        }

        ~GuideFinishCountDownAction()
        {
            this.mClocks = null;
        }

        protected void DoFinish(GameObject obj)
        {
            this.SetFinished();
        }

        /// <summary>
        /// Feeds the frame time to the clock; before Start there is no clock, and only a click or
        /// SetFinished can finish.
        /// </summary>
        public override bool Refrash()
        {
            if (this.mClocks != null)
            {
                this.mClocks.TimesUp(Time.deltaTime);
            }
            return this.mIsFinished;
        }

        public override void SetFinished()
        {
            base.SetFinished();
            if (this.mClocks != null)
            {
                this.mClocks.SetToEnd();
            }
        }

        public override void Start()
        {
            base.Start();
            // The callback given to the clock marks the step finished and unhooks the click
            // handler.
            this.mClocks = new Common.CommonHelper.Clocks(this.mCountDown, true, null, delegate {
                this.mIsFinished = true;
                if (this.mEventListener != null)
                {
                    this.mEventListener.onClick -= new UIEventListener.VoidDelegate(this.DoFinish);
                }
            });
        }
    }
}
