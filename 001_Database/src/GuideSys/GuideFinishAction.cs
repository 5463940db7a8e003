/*
 * Base completion rule that GuideAction.Refrash polls each frame; it reports finished only after
 * SetFinished, and Start does nothing.
 */
namespace GuideSys
{
    using UnityEngine;

    public class GuideFinishAction
    {
        protected eGuideFinishType mFinishType;
        protected bool mIsFinished;
        protected BoxCollider mUITarget;

        public GuideFinishAction(BoxCollider uitarget)
        {
            this.mUITarget = uitarget;
        }

        public virtual bool Refrash()
        {
            return this.mIsFinished;
        }

        public virtual void SetFinished()
        {
            this.mIsFinished = true;
        }

        public virtual void Start()
        {
        }
    }
}
