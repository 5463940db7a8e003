/*
 * Has no completion check of its own; the step finishes only through SetFinished, such as the
 * callback handed to the guide panel.
 */
namespace GuideSys
{
    using UnityEngine;

    internal class GuideFinishUITrigger : GuideFinishAction
    {
        public GuideFinishUITrigger(BoxCollider uitarget) : base(uitarget)
        {
            this.mFinishType = eGuideFinishType.UIActionOver;
        }

        ~GuideFinishUITrigger()
        {
        }
    }
}
