/*
 * Hosts the guide step's on-screen actions inside a single UI scene. Instance finds or opens the
 * scene, and OnUIResLoaded caches the Anchor and WaitingPanel children and the screen size in UI
 * units. IGuideUILayer.GuideUIAction receives the action types of one config step. It creates each
 * GuideUIAction the first time its type is asked for, bound to a child under Anchor/UIAction, and
 * keeps it in mGuideUIActionList for reuse. It then starts every cached action whose type was
 * requested. Close, Refrash, Release and GuideUIActionFinished fan out over the same list, which
 * holds at most one action per type.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Common;

namespace GuideSys
{
    /// <summary>
    /// 引导系统  ui 层
    /// </summary>
    class GuideSysPanel : UIScene, IGuideUILayer, IGuideUIToInternal
    {
        /// <summary>
        /// Anchor child that Show toggles; re-found lazily if it is lost.
        /// </summary>
        private GameObject mAchor;
        /// <summary>
        /// Overlay toggled by Wait and read by GetIsWaiting.
        /// </summary>
        private GameObject mWaitPanel;
        /// <summary>
        /// Screen size multiplied by UIRoot.pixelSizeAdjustment; the Width and Height getters
        /// recompute it on every read.
        /// </summary>
        private int mWidth;
        private int mHeight;
        /// <summary>
        /// Actions are only ever added here, and only after GetUIAction finds none of that type, so
        /// each type appears at most once.
        /// </summary>
        private List<GuideUIAction> mGuideUIActionList = new List<GuideUIAction>();

        /// <summary>
        /// 打开 Panel
        /// </summary>
        /// <returns></returns>
        public static IGuideUILayer Instance()
        {
            // An existing scene is reactivated rather than reopened, so cached actions and their
            // state persist across guide steps.
            GuideSysPanel Panel = Common.UIManager.Instance.FindUISceneByType<GuideSysPanel>();
            if (Panel == null)
            {
                Panel = Common.UIManager.Instance.OpenScene<GuideSysPanel>("UI/Panel/Guide/GuideSysPanel");
            }
            else
            {
                Panel.gameObject.SetActive(true);
            }
            return Panel;
        }

        protected override void OnUIResLoaded()
        {
            // Requires the prefab to contain Anchor and WaitingPanel children; if either is
            // missing, reading .gameObject throws.
            UIRoot uiRoot = Common.UIManager.Instance.root.GetComponent<UIRoot>();
            this.mHeight = (int)(uiRoot.pixelSizeAdjustment * ScreenTool.height);
            this.mWidth = (int)(uiRoot.pixelSizeAdjustment * ScreenTool.width);
            this.mAchor = this.rootTransform.FindChild("Anchor").gameObject;
            this.mWaitPanel = this.rootTransform.FindChild("WaitingPanel").gameObject;
        }

        protected override void OnStart()
        {
        }

        protected override void OnPreDestroy()
        {
            // Gives each cached action a chance to release its resources; the list itself is left
            // as it is.
            if (mGuideUIActionList.Count > 0)
            {
                for (int i=0; i<mGuideUIActionList.Count;i++)
                {
                    if (mGuideUIActionList[i] != null)
                    {
                        mGuideUIActionList[i].Release();
                    }
                }
            }
        }

        /// <summary>
        /// 判断包含当前action类型
        /// </summary>
        /// <param name="type"></param>
        /// <param name="allType"></param>
        /// <returns></returns>
        private bool HavedType(GUIDEACTION type, List<GUIDEACTION> allType)
        {
            // A null or empty request counts as "not requested", so no action of that type is
            // created or started.
            if (allType == null)
            {
                return false;
            }
            if (allType.Count == 0)
            {
                return false;
            }
            return allType.Contains(type);
        }

        /// <summary>
        /// 判断是否已创建过该类型的UIAction
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private bool HavedUIAction(GUIDEACTION type)
        {
            // Linear search by type, like GetUIAction, but returns only whether a match exists.
            if (mGuideUIActionList.Count == 0)
            {
                return false;
            }
            for (int i = 0; i < mGuideUIActionList.Count; i++)
            {
                if (mGuideUIActionList[i].GuideActionType == type)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 获取本界面管理的引导动作
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private GuideUIAction GetUIAction(GUIDEACTION type)
        {
            if (mGuideUIActionList.Count == 0)
            {
                return null;
            }
            for (int i = 0; i < mGuideUIActionList.Count; i++)
            {
                if (mGuideUIActionList[i].GuideActionType == type)
                {
                    return mGuideUIActionList[i];
                }
            }
            return null;
        }



        void IGuideUILayer.GuideUIAction(BoxCollider target, List<GUIDEACTION> type, Database.CfgguideAction cfg, float waitingTime, Action finishAction, eGuideSpecialLocation special)
        {
            // Content goes to every started action. resControl is handed to AnalyzeRes, or to the
            // constructor for the action types that accept it.
            string content = cfg.content;
            string resControl = cfg.resControl;
            // Set only when Mask is requested, to a closure that closes the mask. It is passed
            // only into constructors, so an action created earlier keeps whatever callback it was
            // built with.
            Action overAction = null;
            /*-------------------------------------------------分支 -----------------------------------------------*/
            if (HavedType(GUIDEACTION.Mask, type))
            {
                GuideUIAction guideMask = GetUIAction(GUIDEACTION.Mask);
                if (guideMask == null)
                {
                    guideMask = new GuideMaskingAction(rootTransform.FindChild("Anchor/UIAction/Masking").gameObject, this);
                    this.mGuideUIActionList.Add(guideMask);
                }
                overAction = () => { guideMask.Close(); };
                // The mask re-reads resControl on every step, whether it was just created or
                // reused.
                guideMask.AnalyzeRes(resControl);
            }
            if (HavedType(GUIDEACTION.DialogBox, type))
            {
                GuideUIAction guideDiaBox = GetUIAction(GUIDEACTION.DialogBox);
                if (guideDiaBox == null)
                {
                    // A dialog box is only created here; a reused one gets no AnalyzeRes call.
                    this.mGuideUIActionList.Add(new GuideDiaBoxAction(rootTransform.FindChild("Anchor/UIAction/DialogBox").gameObject, this, overAction));
                }
            }
            if (HavedType(GUIDEACTION.SpecialDialogBox, type))
            {
                GuideUIAction guideDiaBox = GetUIAction(GUIDEACTION.SpecialDialogBox);
                // This action and the next three are created only when a target collider exists.
                // Without one, that type is skipped for the step.
                if (guideDiaBox == null && target != null)
                {
                    this.mGuideUIActionList.Add(new GuideSpecDiaBoxAction(rootTransform.FindChild("Anchor/UIAction/SpecialDialogBox").gameObject, this, overAction));
                }
            }
            if (HavedType(GUIDEACTION.MenuFunctionOpen, type))
            {
                GuideUIAction guideFuncOpenAct = GetUIAction(GUIDEACTION.MenuFunctionOpen);
                if (guideFuncOpenAct == null && target != null)
                {
                    guideFuncOpenAct = new GuideFunctionOpenAction(rootTransform.FindChild("Anchor/UIAction/MenuOpen").gameObject, this, overAction, resControl);
                    this.mGuideUIActionList.Add(guideFuncOpenAct);
                }
            }
            if (HavedType(GUIDEACTION.TipAnim, type))
            {
                GuideUIAction guideActin = GetUIAction(GUIDEACTION.TipAnim);
                // A newly built tip animation gets no resControl, because its constructor takes
                // none. It keeps scale 1 and offset 0 until a later step reuses it.
                if (guideActin == null && target != null)
                {
                    this.mGuideUIActionList.Add(new GuideTipAnimAction(rootTransform.FindChild("Anchor/UIAction/TipAnim").gameObject, this, overAction));
                }
                else if (guideActin != null)
                {
                    guideActin.AnalyzeRes(resControl);
                }
            }
            if (HavedType(GUIDEACTION.FuncUnLockAnim, type))
            {
                GuideUIAction guideActin = GetUIAction(GUIDEACTION.FuncUnLockAnim);
                if (guideActin == null && target != null)
                {
                    this.mGuideUIActionList.Add(new GuideFuncUnLockAnimAction(rootTransform.FindChild("Anchor/UIAction/UnLockFunction").gameObject, this, overAction, resControl));
                }
                else if (guideActin != null)
                {
                    guideActin.AnalyzeRes(resControl);
                }
            }
            if (HavedType(GUIDEACTION.ArrowTip, type))
            {
                GuideUIAction guideActin = GetUIAction(GUIDEACTION.ArrowTip);
                // Arrow, cutline, view option and finger tip are created even when target is null;
                // their own UIAction decides what to do without a target.
                if (guideActin == null)
                {
                    this.mGuideUIActionList.Add(new GuideArrowTipAction(rootTransform.FindChild("Anchor/UIAction/ArrowTip").gameObject, this, overAction, resControl));
                }
                else
                {
                    guideActin.AnalyzeRes(resControl);
                }
            }
            if (HavedType(GUIDEACTION.Cutline, type))
            {
                GuideUIAction guideActin = GetUIAction(GUIDEACTION.Cutline);
                if (guideActin == null)
                {
                    this.mGuideUIActionList.Add(new GuideCutlineAction(rootTransform.FindChild("Anchor/UIAction/Cutline").gameObject, this, overAction));
                }
                else
                {
                    guideActin.AnalyzeRes(resControl);
                }
            }
            if (HavedType(GUIDEACTION.SpecialGuide_ViewOption, type))
            {
                GuideUIAction guideActin = GetUIAction(GUIDEACTION.SpecialGuide_ViewOption);
                if (guideActin == null)
                {
                    this.mGuideUIActionList.Add(new GuideViewOptionAction(rootTransform.FindChild("Anchor/UIAction/ViewOption").gameObject, this, overAction));
                }
                else
                {
                    guideActin.AnalyzeRes(resControl);
                }
            }
            if (HavedType(GUIDEACTION.FingerTip, type))
            {
                GuideUIAction guideActin = GetUIAction(GUIDEACTION.FingerTip);
                if (guideActin == null)
                {
                    this.mGuideUIActionList.Add(new GuideFingerTipAction(rootTransform.FindChild("Anchor/UIAction/FingerTip").gameObject, this, overAction));
                }
                else
                {
                    guideActin.AnalyzeRes(resControl);
                }
            }

            if (mGuideUIActionList.Count > 0)
            {
                // Actions start in creation order. Only those whose type was requested in this
                // step run, so other cached actions keep their current state.
                for (int i = 0; i < mGuideUIActionList.Count; i++)
                {
                    if (mGuideUIActionList[i] != null)
                    {
                        if (HavedType(mGuideUIActionList[i].GuideActionType,type))
                        {
                            // Linking runs before UIAction so the mask already has its mouse-down
                            // callback when the step begins.
                            UIActionLink(mGuideUIActionList[i],type);
                            if (mGuideUIActionList[i].GuideActionType == GUIDEACTION.SpecialDialogBox)
                            {
                                ((GuideSpecDiaBoxAction)mGuideUIActionList[i]).GuideSpecialLocation = special;
                            }
                            // The config step is passed on; the base UIAction clears mCfg, so each
                            // subclass stores cfg itself afterwards.
                            mGuideUIActionList[i].UIAction(target, content, waitingTime, finishAction,cfg);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Closes every cached action, including those not requested in the last step. Each Close
        /// fires and then clears that action's over action.
        /// </summary>
        void IGuideUILayer.GuideUIActionFinished()
        {
            if (mGuideUIActionList.Count == 0)
            {
                return;
            }
            for (int i = 0; i < this.mGuideUIActionList.Count; i++)
            {
                this.mGuideUIActionList[i].Close();
            }
        }

        /// <summary>
        /// Returns false regardless of the waiting panel; GetIsWaiting is the member that reads the
        /// panel's state.
        /// </summary>
        bool IGuideUILayer.GuideUIActionIsWaiting()
        {
            return false;
        }

        void IGuideUILayer.Close()
        {
            // Looks up the registered scene through UIManager instead of closing this instance
            // directly.
            GuideSysPanel Panel = Common.UIManager.Instance.FindUISceneByType<GuideSysPanel>();
            if (Panel != null)
            {
                Common.UIManager.Instance.CloseScene(Panel);
            }
        }

        bool IGuideUILayer.Show(bool isShow)
        {
            // With the scene's root gone, the manager's layer reference is cleared and false tells
            // the caller that nothing was shown.
            if (rootGameObject == null)
            {
                GuideSysManager.GetInstanceInner().SetGuideUILayer(null);
                return false;
            }
            if (this.mAchor == null)
            {
                // Uses transform here, while OnUIResLoaded searches rootTransform.
                this.mAchor = this.transform.FindChild("Anchor").gameObject;
            }

            if (this.mAchor != null)
            {
                this.mAchor.SetActive(isShow);
            }
            return true;
        }

        void IGuideUILayer.Refrash()
        {
            if (mGuideUIActionList.Count > 0)
            {
                for (int i = 0; i < mGuideUIActionList.Count; i++)
                {
                    if (mGuideUIActionList[i] != null)
                    {
                        mGuideUIActionList[i].Refrash();
                    }
                }
            }
        }

        void IGuideUILayer.Wait(bool value)
        {
            this.mWaitPanel.SetActive(value);
        }

        bool IGuideUILayer.GetIsWaiting()
        {
            return this.mWaitPanel.activeSelf;
        }

        /// <summary>
        /// Returns List's struct enumerator; adding an action while it is in use makes its next
        /// MoveNext throw.
        /// </summary>
        List<GuideUIAction>.Enumerator IGuideUIToInternal.GetUIAction()
        {
            return this.mGuideUIActionList.GetEnumerator();
        }

        /// <summary>
        /// 关联GuideUIAction
        /// </summary>
        /// <param name="guideAction"></param>
        /// <param name="types"></param>
        private void UIActionLink(GuideUIAction guideAction,List<GUIDEACTION> types)
        {
            // When ArrowTip and Mask are both requested, a mouse press on the mask makes the arrow
            // twinkle. Other action types are not linked.
            if (guideAction.GuideActionType == GUIDEACTION.ArrowTip)
            {
                for (int i=0;i<mGuideUIActionList.Count;i++)
                {
                    if (mGuideUIActionList[i] != null)
                    {
                        if (HavedType(mGuideUIActionList[i].GuideActionType, types))
                        {
                            if (mGuideUIActionList[i].GuideActionType == GUIDEACTION.Mask)
                            {
                                GuideArrowTipAction tempaction = (GuideArrowTipAction)guideAction;
                                mGuideUIActionList[i].SetMouseDownAction(new Action(tempaction.Twinkle));
                            }
                        }
                    }
                }
            }
        }


        public int Width
        {
            get
            {
                // Recomputed on every read so it follows resolution changes. For example,
                // pixelSizeAdjustment 0.5 with a screen width of 1920 gives 960.
                UIRoot uiRoot = Common.UIManager.Instance.root.GetComponent<UIRoot>();
                mWidth = (int)(uiRoot.pixelSizeAdjustment * ScreenTool.width);
                return mWidth;
            }
        }

        public int Height
        {
            get
            {
                UIRoot uiRoot = Common.UIManager.Instance.root.GetComponent<UIRoot>();
                mHeight = (int)(uiRoot.pixelSizeAdjustment * ScreenTool.height);
                return mHeight;
            }
        }
    }
}
