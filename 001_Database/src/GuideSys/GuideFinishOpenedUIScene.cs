/*
 * Finishes a guide step once a UI scene with the given type name exists and its GameObject is
 * itself active; the flag stays set even if the scene later closes.
 */
namespace GuideSys
{
    using Common;
    using UnityEngine;

    internal class GuideFinishOpenedUIScene : GuideFinishAction
    {
        private string mUIPanelName;

        public GuideFinishOpenedUIScene(BoxCollider uitarget, string uiPanelName) : base(uitarget)
        {
            this.mFinishType = eGuideFinishType.UIPanelOpened;
            this.mUIPanelName = uiPanelName;
        }

        ~GuideFinishOpenedUIScene()
        {
        }

        public override bool Refrash()
        {
            UIScene scene = UIManager.Instance.FindUISceneByTypeName(this.mUIPanelName);
            if ((scene != null) && scene.gameObject.activeSelf)
            {
                this.mIsFinished = true;
            }
            return this.mIsFinished;
        }

        public override void Start()
        {
            base.Start();
        }
    }
}
