/*
 * A GuideAction variant whose successors are built as GuideActionNotSaved too. It changes how a
 * successor row is accepted and what happens when the guide is shown. Refrash, the finish paths
 * and the target lookup are inherited unchanged.
 */
using Common;
namespace GuideSys
{
    using Database;
    using System;
    using UnityEngine;

    internal class GuideActionNotSaved : GuideAction
    {
        public GuideActionNotSaved(Database.CfgguideAction cfg) : base(cfg)
        {
        }

        /// <summary>
        /// Unlike the base, the successor row's trigger and function-open state are not checked, so
        /// any existing nextGuide row continues the chain. Masking, the paused-manager queue and
        /// the abandoned-chain check behave as in the base.
        /// </summary>
        public override void CreateNextAction()
        {
            if ((this.mCfgData.nextGuide != 0) && !this.mFinishedCurAndNext)
            {
                Database.CfgguideAction action = Database.CfgguideAction.Get(this.mCfgData.nextGuide);
                if (action != null)
                {
                    if (this.mCfgData.is_SpaceControl != 1)
                    {
                        this.MaskUser(true);
                    }
                    if (GuideSysManager.GetInstanceInner().Pasue)
                    {
                        GuideSysManager.GetInstanceInner().PushInNext(action);
                    }
                    else
                    {
                        this.mNextGuideAction = new GuideActionNotSaved(action);
                    }
                }
            }
            else
            {
                this.MaskUser(false);
            }
        }

        /// <summary>
        /// Same guard and call order as the base DoAction.
        /// </summary>
        public override void DoAction()
        {
            if (((this.mCfgData != null) && (this.mGuideActionType.Count > 0)) && (this.mFinishAction != null))
            {
                this.JudgeIsPasuedGuideSys();
                this.StartAction();
            }
        }

        /// <summary>
        /// Matches the base StartAction up to showing the guide, with these differences. Row 0x3ea,
        /// not 0x3e9, gets the Task location. Auto-attack is switched off only when the working
        /// task does not need it. The player rests only for Mask steps, whatever the auto-attack
        /// state. No message box is closed.
        /// </summary>
        protected override void StartAction()
        {
            if ((this.mUITarget != null) && this.mUITargetActive)
            {
                if (!this.mIsStarted)
                {
                    if (this.mGuideActionLayer != null)
                    {
                        if (!this.mGuideActionLayer.PreGuideActionDone.HasValue)
                        {
                            this.mGuideActionLayer.PreGuideAction();
                        }
                        if (this.mGuideActionLayer.PreGuideActionDone != true)
                        {
                            return;
                        }
                        if ((this.mCfgData.couldBeSkip == 1) && this.mGuideActionLayer.CouldBeSkip(this.mUITarget.gameObject))
                        {
                            this.mIsStarted = true;
                            this.mFinishAction.Start();
                            this.mFinishAction.SetFinished();
                            return;
                        }
                    }
                    // Defers until the target's position matches the previous call, as the base
                    // does.
                    if ((this.mUITarget != null) && (this.mUITarget.transform != null) && (this.mTargetOldPos != this.mUITarget.transform.position))
                    {
                        this.mTargetOldPos = this.mUITarget.transform.position;
                        return;
                    }
                    GuideSysPanel.Instance().GuideUIAction(this.mUITarget, this.mGuideActionType, this.mCfgData, this.mCfgData.watingtime, new System.Action(this.mFinishAction.SetFinished), (this.mCfgData.id != 0x3ea) ? default(eGuideSpecialLocation) : eGuideSpecialLocation.Task);
                    this.mFinishAction.Start();
                    this.mIsStarted = true;
                    this.mIsAutoFight = GameUtil.GetAutoAttackState();
                    if (!this.NeedAutoTask())
                    {
                        GameUtil.SwitchToAutoAttack(false);
                    }
                    if (this.mGuideActionType.Contains(GUIDEACTION.Mask))
                    {
                        GameUtil.GetLocalPlayer().DoRest();
                    }
                    if (this.mUITarget != null)
                    {
                        UIScrollView componentInParent = this.mUITarget.GetComponentInParent<UIScrollView>();
                        if (componentInParent != null)
                        {
                            this.mIsEnableSV = componentInParent.enabled;
                            componentInParent.enabled = false;
                        }
                    }
                    this.MaskUser(false);
                }
            }
        }
    }
}
