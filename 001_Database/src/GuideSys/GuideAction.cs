/*
 * Drives one step of a tutorial guide read from a CfgguideAction row and, through
 * mNextGuideAction, the chain of steps that follows it. Construction resolves the row's uiTarget
 * string to a BoxCollider inside a UI scene, turns guideType into GUIDEACTION flags and picks a
 * GuideFinishAction from finishTrigger. DoAction starts the step, and the owner then calls Refrash
 * every frame. Refrash retries finding the target, shows the guide UI once the target holds still
 * and polls the finish action. When the finish action reports done, Refrash saves progress,
 * restores player and UI state, then builds and starts the next step. Refrash, IsFinished,
 * CheckTargetValidity and ForceFinishCurAction pass through to the successor once one exists.
 */
namespace GuideSys
{
    using Common;
    using Database;
    using System;
    using System.Collections.Generic;
    using TaskSys;
    using PelroTo;
    using UnityEngine;

    public class GuideAction
    {
        /// <summary>
        /// Set by JudgeIsPasuedGuideSys to true while a target and scene are known and the scene is
        /// not hidden; it gates the forced-finish checks there and the scene-closed check in
        /// Refrash.
        /// </summary>
        protected bool mGuideActionBeginning;
        protected List<GUIDEACTION> mGuideActionType = new List<GUIDEACTION>();
        protected Database.CfgguideAction mCfgData;
        protected IGuideActionLayer mGuideActionLayer;
        /// <summary>
        /// Auto-attack state recorded when the guide is shown, restored on finish unless the
        /// working task calls for auto fight.
        /// </summary>
        protected bool mIsAutoFight;
        /// <summary>
        /// Whether the target's enclosing UIScrollView was enabled before StartAction disabled it;
        /// on finish it is re-enabled only when this is true.
        /// </summary>
        protected bool mIsEnableSV;
        protected bool mIsFinished;
        protected bool mIsStarted;
        /// <summary>
        /// When set, the next Refrash treats the step as finished; raised by FinishCurActionAndNext
        /// and the ExceptionAction setter.
        /// </summary>
        protected bool mExceptionAction;
        /// <summary>
        /// The step's finished flag, copied from the finish action each frame in Refrash and read
        /// by IsFinished; once true, the main Refrash block no longer runs for this step.
        /// </summary>
        protected bool mDelayFinised;
        /// <summary>
        /// Seconds the guide panel has spent waiting, summed by GuideActionProtected and reset to
        /// zero whenever the panel stops waiting.
        /// </summary>
        protected float mExceptionDealTime;
        protected GuideFinishAction mFinishAction;
        /// <summary>
        /// Set when the rest of the chain is abandoned. It stops CreateNextAction from building a
        /// successor and stops Refrash from saving this step's id over the one
        /// FinishCurActionAndNext saved.
        /// </summary>
        protected bool mFinishedCurAndNext;
        protected GuideAction mNextGuideAction;
        /// <summary>
        /// Far-off start value, so the first position comparison in StartAction always differs and
        /// the guide UI is deferred by at least one call.
        /// </summary>
        protected Vector3 mTargetOldPos = new Vector3(-10000000f, -10000000f, -100000000f);
        protected UIScene mUIScene;
        protected BoxCollider mUITarget;
        /// <summary>
        /// Tracks whether the target's scene is shown and the target is active in the hierarchy;
        /// each change pauses or restarts the guide manager.
        /// </summary>
        protected bool mUITargetActive = true;
        /// <summary>
        /// Timer shared by the 0.1 s target retry in JudgeIsPasuedGuideSys, used while the target
        /// is missing, and the 0.2 s position poll in Refrash, used once it is found.
        /// </summary>
        protected float mDeltaTime;
        /// <summary>
        /// The two parts of uiTarget split on '&amp;', kept so the scene can be looked up again if
        /// it was not open at construction.
        /// </summary>
        protected string[] mUITargetInfos;
        /// <summary>
        /// Task stashed when Refrash stops the player's movement; ContinueTask resumes or drops it.
        /// </summary>
        protected Task mWorkingTask;

        /// <summary>
        /// With a null row nothing is initialised, so DoAction and Refrash do nothing for this
        /// step.
        /// </summary>
        public GuideAction(Database.CfgguideAction guideCfg)
        {
            if (guideCfg != null)
            {
                this.mCfgData = guideCfg;
                this.InitGuideAction(true);
            }
        }

        /// <summary>
        /// Resolves the target, type list and finish action from mCfgData. It runs at construction
        /// and again from JudgeIsPasuedGuideSys while the target is still missing, building a new
        /// finish action on each run.
        /// </summary>
        private void InitGuideAction(bool isCreate = false)
        {
            this.FindUITarget(isCreate);
            this.AnalyerGuideType();
            this.AnalyerFinishAction();
            if (this.mUITarget != null)
            {
                this.mGuideActionLayer = this.mUIScene as IGuideActionLayer;
                if (this.mGuideActionLayer != null)
                {
                    // Clearing PreGuideActionDone makes StartAction call the layer's
                    // PreGuideAction once, then wait until it reports true.
                    this.mGuideActionLayer.PreGuideActionDone = null;
                }
            }
        }

        /// <summary>
        /// Checks that the target can really be clicked: it must exist, be active, be visible to
        /// NGUI's UICamera, project inside ScreenTool's active area and be the topmost UI collider
        /// under its own centre. When the UI camera is null, only the first two checks apply.
        /// </summary>
        internal bool CheckTargetValidityCore()
        {
            if (this.mUITarget == null)
            {
                UnityEngine.Debug.LogError("CheckTargetValidity：mUITarget is null");
                return false;
            }
            if (!this.mUITarget.gameObject.activeInHierarchy)
            {
                UnityEngine.Debug.LogError("CheckTargetValidity：mUITarget not activeInHierarchy");
                return false;
            }
            if (UIManager.Instance.camera != null)
            {
                if (!UICamera.IsVisible(this.mUITarget.transform.position + this.mUITarget.center, this.mUITarget.gameObject))
                {
                    UnityEngine.Debug.LogError("CheckTargetValidity:not UICamera.IsVisible");
                    return false;
                }
                Camera camera = UIManager.Instance.camera;
                Vector3 screenPoint = camera.WorldToScreenPoint(this.mUITarget.transform.position + this.mUITarget.center);
                if ((((screenPoint.x < ScreenTool.activeMinWidth) || (screenPoint.y < ScreenTool.activeMinHeight)) || (screenPoint.x > ScreenTool.activeMaxWidth)) || (screenPoint.y > ScreenTool.activeMaxHeight))
                {
                    UnityEngine.Debug.LogError("CheckTargetValidity:screenPos out Screen");
                    return false;
                }
                Ray ray = camera.ScreenPointToRay(screenPoint);
                // The ray spans the camera's clip range, covering every depth the camera renders.
                float maxDistance = camera.farClipPlane - camera.nearClipPlane;
                RaycastHit[] hitArray = Physics.RaycastAll(ray, maxDistance, LayerUtils.UI_Mask);
                GameObject hitObject = null;
                // Starts at int.MinValue so any real depth beats it; depths equal to int.MaxValue
                // are skipped in the loop.
                int maxDepth = -2147483648;
                if (hitArray.Length == 0)
                {
                    // Nothing on the UI mask was hit, not even the target, so it is reported
                    // invalid without a log entry.
                    return false;
                }
                // Mirrors NGUI hit picking. Invisible widgets, widgets whose hitCheck rejects the
                // point and rects with finalAlpha below 0.001 are skipped, and the collider with
                // the greatest raycast depth wins.
                for (int i = 0; i < hitArray.Length; i++)
                {
                    GameObject go = hitArray[i].collider.gameObject;
                    UIWidget widget = NGUIMonoBehaviour.GetComponent<UIWidget>(go);
                    if (widget != null)
                    {
                        if (!widget.isVisible)
                        {
                            continue;
                        }
                        if ((widget.hitCheck != null) && !widget.hitCheck(hitArray[i].point))
                        {
                            continue;
                        }
                    }
                    else
                    {
                        UIRect rect = NGUITools.FindInParents<UIRect>(go);
                        if ((rect != null) && (rect.finalAlpha < 0.001f))
                        {
                            continue;
                        }
                    }
                    int depth = NGUITools.CalculateRaycastDepth(go);
                    if ((depth != 0x7fffffff) && (depth > maxDepth))
                    {
                        Vector3 point = hitArray[i].point;
                        if (UICamera.IsVisible(point, hitArray[i].collider.gameObject))
                        {
                            maxDepth = depth;
                            hitObject = hitArray[i].collider.gameObject;
                        }
                    }
                }
                // Example: a popup widget at depth 50 over a target at depth 10 becomes hitObject,
                // so the check fails.
                if (hitObject != this.mUITarget.gameObject)
                {
                    UnityEngine.Debug.LogError("CheckTargetValidity:currHit != mUITarget.gameObject,currHit=" + hitObject + ",mUITarget=" + this.mUITarget);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Validity is always judged on the last step of the chain, the one currently in progress.
        /// </summary>
        internal bool CheckTargetValidity()
        {
            if (this.mNextGuideAction == null)
            {
                return this.CheckTargetValidityCore();
            }
            return this.mNextGuideAction.CheckTargetValidity();
        }

        /// <summary>
        /// Parses uiTarget as 'SceneTypeName&amp;ChildPath'. A '!' anywhere switches the lookup
        /// from a hierarchy path search to the scene's IGuideFindObject.GetGuideObject, and every
        /// '!' is stripped. Spaces are removed from the path part. Anything other than exactly two
        /// non-empty parts leaves the target null. The found Transform must carry a BoxCollider;
        /// otherwise mUITarget stays null and JudgeIsPasuedGuideSys keeps retrying.
        /// </summary>
        private void FindUITarget(bool isCreate)
        {
            string uiTarget = this.mCfgData.uiTarget;
            bool useGuideFinder = uiTarget.Contains("!");
            uiTarget = uiTarget.Replace("!", "");
            if (uiTarget.Contains("&"))
            {
                char[] separator = new char[] { '&' };
                string[] targetInfos = uiTarget.Split(separator, StringSplitOptions.RemoveEmptyEntries);
                if ((targetInfos != null) && (targetInfos.Length == 2))
                {
                    this.mUITargetInfos = targetInfos;
                    this.mUIScene = UIManager.Instance.FindUISceneByTypeName(targetInfos[0]);
                    if (this.mUIScene != null)
                    {
                        Transform t = null;
                        if (useGuideFinder)
                        {
                            IGuideFindObject finder = this.mUIScene as IGuideFindObject;
                            if (finder != null)
                            {
                                t = finder.GetGuideObject(targetInfos[1].Replace(" ", ""));
                            }
                        }
                        else
                        {
                            t = this.FindUITargetRecursion(this.mUIScene.rootTransform, targetInfos[1].Replace(" ", ""));
                        }
                        if (t != null)
                        {
                            this.mUITarget = t.GetComponent<BoxCollider>();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks a path in which 'name%N' means the N-th child, counted from 1, of the child called
        /// name. Example 'Grid%3/Icon': FindChild("Grid"), then GetChild(2), then 'Icon' is
        /// searched from that child. A remainder without '%' goes to FindChild whole, so ordinary
        /// slash paths still work. A non-numeric index yields null.
        /// </summary>
        private Transform FindUITargetRecursion(Transform node, string path)
        {
            if (node == null)
            {
                return null;
            }
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            if (!path.Contains("%"))
            {
                return node.transform.FindChild(path);
            }
            int index = path.IndexOf('%');
            string name = path.Substring(0, index);
            Transform parent = node.transform.FindChild(name);
            if (parent == null)
            {
                return null;
            }
            string restPath = path.Remove(0, index + 1);
            string indexText = "";
            if (restPath.Contains("/"))
            {
                int slashIndex = restPath.IndexOf("/");
                indexText = restPath.Substring(0, slashIndex);
                restPath = restPath.Remove(0, slashIndex + 1);
            }
            else
            {
                indexText = restPath;
                restPath = "";
            }
            int result = -1;
            if (!int.TryParse(indexText, out result))
            {
                return null;
            }
            Transform child = parent.GetChild(result - 1);
            if (string.IsNullOrEmpty(restPath))
            {
                return child;
            }
            return this.FindUITargetRecursion(child, restPath);
        }

        /// <summary>
        /// Converts each configured int to GUIDEACTION. A null or empty array leaves the list
        /// empty; DoAction then stays idle, and JudgeIsPasuedGuideSys force-finishes once the step
        /// has begun.
        /// </summary>
        private void AnalyerGuideType()
        {
            int[] guideType = this.mCfgData.guideType;
            this.mGuideActionType.Clear();
            if ((guideType != null) && (guideType.Length > 0))
            {
                for (int i = 0; i < guideType.Length; i++)
                {
                    GUIDEACTION item = (GUIDEACTION) guideType[i];
                    this.mGuideActionType.Add(item);
                }
            }
        }

        /// <summary>
        /// Maps finishTrigger to a completion rule: 1 is a click on the target; 2 is a countdown of
        /// watingtime seconds or a click; 3 is only an explicit SetFinished; 4 waits until the
        /// scene named before '&amp;' is open and active. Any other value, or case 4 without an
        /// 'A&amp;B' target, leaves mFinishAction null, so DoAction and the main Refrash block
        /// never run.
        /// </summary>
        private void AnalyerFinishAction()
        {
            switch (this.mCfgData.finishTrigger)
            {
                case 1:
                    this.mFinishAction = new GuideFinishClickAction(this.mUITarget);
                    break;

                case 2:
                    this.mFinishAction = new GuideFinishCountDownAction(this.mUITarget, this.mCfgData.watingtime);
                    break;

                case 3:
                    this.mFinishAction = new GuideFinishUITrigger(this.mUITarget);
                    break;

                case 4:
                {
                    string uiTarget = this.mCfgData.uiTarget;
                    if (!string.IsNullOrEmpty(uiTarget) && uiTarget.Contains("&"))
                    {
                        char[] separator = new char[] { '&' };
                        string[] targetInfos = uiTarget.Split(separator, StringSplitOptions.RemoveEmptyEntries);
                        if ((targetInfos != null) && (targetInfos.Length == 2))
                        {
                            this.mFinishAction = new GuideFinishOpenedUIScene(this.mUITarget, targetInfos[0]);
                        }
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Builds the successor named by nextGuide once this step finishes. A successor row with
        /// trigger 0, or one GuideSysManager reports as not open, ends the chain here and leaves
        /// the mask unchanged. Unless is_SpaceControl is 1, the panel waits until the successor's
        /// StartAction releases it, and GuideActionProtected abandons the chain if that wait
        /// exceeds 2 s. While the manager is paused, the row goes to PushInNext instead.
        /// </summary>
        public virtual void CreateNextAction()
        {
            if ((this.mCfgData.nextGuide != 0) && !this.mFinishedCurAndNext)
            {
                Database.CfgguideAction action = Database.CfgguideAction.Get(this.mCfgData.nextGuide);
                if (action != null)
                {
                    if (action.trigger == 0)
                    {
                        return;
                    }
                    if (!GuideSysManager.GetInstanceInner().FunctionOpen(action))
                    {
                        return;
                    }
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
                        this.mNextGuideAction = new GuideAction(action);
                    }
                }
            }
            else
            {
                // No successor is configured, or the chain was abandoned, so the waiting state is
                // released.
                this.MaskUser(false);
            }
        }

        /// <summary>
        /// Entry point for a fresh step; without a type list and a finish action it does nothing.
        /// StartAction may still defer, and Refrash keeps retrying it.
        /// </summary>
        public virtual void DoAction()
        {
            if (((this.mCfgData != null) && (this.mGuideActionType.Count > 0)) && (this.mFinishAction != null))
            {
                this.JudgeIsPasuedGuideSys();
                this.StartAction();
            }
        }

        /// <summary>
        /// Per-frame update. The main block runs only for the last step of the chain while it is
        /// unfinished and the panel is not waiting. After it, the call passes to the successor and
        /// the 2-second waiting guard runs.
        /// </summary>
        public virtual void Refrash()
        {
            if (((this.mNextGuideAction == null) && (this.mFinishAction != null)) && (!this.mDelayFinised && !GuideSysPanel.Instance().GuideUIActionIsWaiting()))
            {
                this.JudgeIsPasuedGuideSys();
                this.StartAction();
                this.mIsFinished = this.mFinishAction.Refrash();
                this.mDelayFinised = this.mIsFinished;
                // A begun step whose scene closed or hid, or whose target vanished, abandons the
                // rest of the chain. Steps showing FuncUnLockAnim, SpecialGuide_ViewOption or
                // Cutline are exempt.
                if (((this.mGuideActionBeginning && !this.mDelayFinised) && ((!this.mGuideActionType.Contains(GUIDEACTION.FuncUnLockAnim) && !this.mGuideActionType.Contains(GUIDEACTION.SpecialGuide_ViewOption)) && !this.mGuideActionType.Contains(GUIDEACTION.Cutline))) && ((this.mUIScene.hasClosed || this.mUIScene.hasHide) || (this.mUITarget == null)))
                {
                    this.mDelayFinised = true;
                    this.FinishCurActionAndNext();
                }
                if (((this.mUITarget != null) && (this.mUITarget.transform != null)) && this.mUITargetActive)
                {
                    // Every 0.2 s of summed frame time the target position is rechecked, and the
                    // guide UI is redrawn if the target moved.
                    if (this.mDeltaTime > 0.2f)
                    {
                        this.mDeltaTime = 0f;
                        if (this.mTargetOldPos != this.mUITarget.transform.position)
                        {
                            this.RefrashUI();
                            this.mTargetOldPos = this.mUITarget.transform.position;
                        }
                        // For Mask and FuncUnLockAnim steps, except row id 0x3e9, a local player
                        // whose state machine is in state 2 has its move target erased and its
                        // action stopped. The working task is stashed for ContinueTask.
                        if (this.mGuideActionType.Contains(GUIDEACTION.Mask) || this.mGuideActionType.Contains(GUIDEACTION.FuncUnLockAnim))
                        {
                            if (this.mCfgData.id != 0x3e9)
                            {
                                PelnoTra.PlayerBT.Blackboard blackboard = PelnoTra.LPersistentData.backboard;
                                if (blackboard != null)
                                {
                                    PelnoTra.LocalPlayer localPlayer = GameUtil.GetLocalPlayer();
                                    if (localPlayer.fsm.GetCurrentState().GetId() == 2)
                                    {
                                        blackboard.Erase_MoveTo();
                                        localPlayer.actionCmdController.StopAction();
                                        this.mWorkingTask = TaskManager.GetInstance().GetWorkingTask();
                                        TaskManager.GetInstance().ClearTaskRunningData();
                                    }
                                }
                            }
                        }
                        this.CloseMsgBoxPanel();
                    }
                    this.mDeltaTime += Time.deltaTime;
                }
                if (this.mExceptionAction)
                {
                    this.mDelayFinised = true;
                }
                // Finish handling runs once, because mDelayFinised keeps the main block from
                // running on later frames.
                if (this.mDelayFinised)
                {
                    // The manager was paused when the target went inactive, so it is resumed
                    // before moving on.
                    if (!this.mUITargetActive)
                    {
                        GuideSysManager.GetInstance().ReStart(null);
                    }
                    if (!this.mFinishedCurAndNext)
                    {
                        // Saves the finished step's id; skipped when FinishCurActionAndNext has
                        // already saved the chain's last id.
                        Singleton<GuideSysManager>.Instance.SaveCurrentGuideID((ushort) this.mCfgData.id);
                    }
                    GuideSysPanel.Instance().GuideUIActionFinished();
                    this.SetMainPanel();
                    this.ContinueTask();
                    if (this.mGuideActionLayer != null)
                    {
                        this.mGuideActionLayer.AfterGuideAction();
                    }
                    // Auto-attack is switched on for an unfinished kill, real-time-fight or
                    // game-level task; otherwise it returns to the state recorded in StartAction.
                    // Row 0x3e9 leaves it alone.
                    if (this.mCfgData.id != 0x3e9)
                    {
                        if (!this.NeedAutoTask())
                        {
                            GameUtil.SwitchToAutoAttack(this.mIsAutoFight);
                        }
                        else
                        {
                            GameUtil.SwitchToAutoAttack(true);
                        }
                    }
                    // The successor is created and started in this same frame, then refreshed
                    // below.
                    this.CreateNextAction();
                    if (this.mNextGuideAction != null)
                    {
                        this.mNextGuideAction.DoAction();
                    }
                    if (this.mUITarget != null)
                    {
                        UIScrollView componentInParent = this.mUITarget.GetComponentInParent<UIScrollView>();
                        // Only a scroll view that was enabled before the guide is re-enabled; one
                        // already disabled stays disabled.
                        if ((componentInParent != null) && this.mIsEnableSV)
                        {
                            componentInParent.enabled = this.mIsEnableSV;
                        }
                    }
                }
            }
            if (this.mNextGuideAction != null)
            {
                this.mNextGuideAction.Refrash();
            }
            this.GuideActionProtected();
        }

        /// <summary>
        /// True only when this step and every step after it have finished.
        /// </summary>
        public bool IsFinished()
        {
            if (this.mNextGuideAction == null)
            {
                return this.mDelayFinised;
            }
            return (this.mDelayFinised && this.mNextGuideAction.IsFinished());
        }

        /// <summary>
        /// Marks the earliest unfinished step in the chain as finished, so its next Refrash runs
        /// the normal finish path and builds the successor. The id is saved here as well, and the
        /// waiting mask is released on every call.
        /// </summary>
        public void ForceFinishCurAction()
        {
            if (!this.mDelayFinised)
            {
                Singleton<GuideSysManager>.Instance.SaveCurrentGuideID((ushort) this.mCfgData.id);
                this.mFinishAction.SetFinished();
            }
            else if (this.mNextGuideAction != null)
            {
                this.mNextGuideAction.ForceFinishCurAction();
            }
            this.MaskUser(false);
        }

        /// <summary>
        /// Abandons the rest of the chain. It finishes this step, flags it so Refrash takes the
        /// finish path without a successor, and saves the last row reachable through nextGuide so
        /// skipped steps count as done. Example: for rows 10 → 11 → 12, where Get on 12's nextGuide
        /// returns null, id 12 is saved.
        /// </summary>
        protected void FinishCurActionAndNext()
        {
            if (!this.mDelayFinised)
            {
                this.mFinishAction.SetFinished();
            }
            this.mExceptionAction = true;
            this.mFinishedCurAndNext = true;
            this.MaskUser(false);
            Database.CfgguideAction cfg = this.mCfgData;
            while (true)
            {
                Database.CfgguideAction next = Database.CfgguideAction.Get(cfg.nextGuide);
                if (next == null)
                {
                    Singleton<GuideSysManager>.Instance.SaveCurrentGuideID((ushort) cfg.id);
                    break;
                }
                cfg = next;
            }
        }

        /// <summary>
        /// Redraws the guide UI at the target's current position. A watingtime of zero or less is
        /// passed as 0.1, row 0x3ea uses the Task special location, and SetFinished is handed over
        /// as the completion callback.
        /// </summary>
        public void RefrashUI()
        {
            GuideSysPanel.Instance().GuideUIActionFinished();
            GuideSysPanel.Instance().GuideUIAction(this.mUITarget, this.mGuideActionType, this.mCfgData, (this.mCfgData.watingtime <= 0) ? 0.1f : this.mCfgData.watingtime, new System.Action(this.mFinishAction.SetFinished), (this.mCfgData.id != 0x3ea) ? default(eGuideSpecialLocation) : eGuideSpecialLocation.Task);
        }

        /// <summary>
        /// While the target is missing, it looks the scene up again every 0.1 s and reruns
        /// InitGuideAction. With target and scene known, it tracks whether the scene is shown and
        /// the target active, pausing or restarting the manager on each change. Once begun, a
        /// missing target or scene, a closed or hidden scene, or an empty type list forces the step
        /// to finish.
        /// </summary>
        protected void JudgeIsPasuedGuideSys()
        {
            if (this.mUITarget == null)
            {
                this.mDeltaTime += Time.deltaTime;
                if (this.mDeltaTime > 0.1f)
                {
                    if ((this.mUIScene == null) && ((this.mUITargetInfos != null) && (this.mUITargetInfos.Length == 2)))
                    {
                        this.mUIScene = UIManager.Instance.FindUISceneByTypeName(this.mUITargetInfos[0]);
                    }
                    if (this.mUIScene != null)
                    {
                        this.InitGuideAction(false);
                    }
                    this.mDeltaTime = 0f;
                }
            }
            if ((this.mUITarget != null) && (this.mUIScene != null))
            {
                this.mGuideActionBeginning = !this.mUIScene.hasHide;
                // A scene with no parent returns early, skipping activity tracking and the
                // forced-finish checks for this call.
                if (this.mUIScene.transform.parent == null)
                {
                    return;
                }
                bool targetActive = !this.mUIScene.hasHide;
                targetActive &= this.mUITarget.gameObject.activeInHierarchy;
                if (this.mUITargetActive != targetActive)
                {
                    this.mUITargetActive = targetActive;
                    if (this.mUITargetActive)
                    {
                        GuideSysManager.GetInstance().ReStart(null);
                    }
                    else
                    {
                        GuideSysManager.GetInstance().Pause(null);
                    }
                }
            }
            if (this.mGuideActionBeginning)
            {
                if ((this.mUITarget == null) || (this.mUIScene == null))
                {
                    this.ForceFinishCurAction();
                }
                else if ((this.mUIScene != null) && (this.mUIScene.hasClosed || this.mUIScene.hasHide))
                {
                    this.ForceFinishCurAction();
                }
                if (this.mGuideActionType.Count == 0)
                {
                    this.ForceFinishCurAction();
                }
            }
        }

        /// <summary>
        /// Shows the guide once, returning early until the target is active, the layer's
        /// PreGuideAction has reported true and the target's position matches the previous call.
        /// The showing call starts the finish action, pauses auto-attack and rests the player,
        /// closes a message box, freezes the enclosing scroll view and releases the waiting mask.
        /// </summary>
        protected virtual void StartAction()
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
                        // A skippable step that the layer agrees to skip is marked started and
                        // finished at once, without any guide UI.
                        if ((this.mCfgData.couldBeSkip == 1) && this.mGuideActionLayer.CouldBeSkip(this.mUITarget.gameObject))
                        {
                            this.mIsStarted = true;
                            this.mFinishAction.Start();
                            this.mFinishAction.SetFinished();
                            return;
                        }
                    }
                    // The guide is drawn only once the target's position is unchanged between two
                    // calls; the far-off start value makes the first call always return here.
                    if ((this.mUITarget != null) && (this.mUITarget.transform != null) && (this.mTargetOldPos != this.mUITarget.transform.position))
                    {
                        this.mTargetOldPos = this.mUITarget.transform.position;
                        return;
                    }
                    // Row 0x3e9 uses the Task special location; every other row uses the default.
                    GuideSysPanel.Instance().GuideUIAction(this.mUITarget, this.mGuideActionType, this.mCfgData, this.mCfgData.watingtime, new System.Action(this.mFinishAction.SetFinished), (this.mCfgData.id != 0x3e9) ? default(eGuideSpecialLocation) : eGuideSpecialLocation.Task);
                    this.mFinishAction.Start();
                    this.mIsStarted = true;
                    this.mIsAutoFight = GameUtil.GetAutoAttackState();
                    if (this.mIsAutoFight)
                    {
                        GameUtil.SwitchToAutoAttack(false);
                        GameUtil.GetLocalPlayer().DoRest();
                    }
                    this.CloseMsgBoxPanel();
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

        /// <summary>
        /// Closes an open MessageBoxPanel for an unfinished Mask step. This is skipped when
        /// closemsgpanle is nonzero or when the guide's own scene is the message box.
        /// </summary>
        private void CloseMsgBoxPanel()
        {
            if (!this.mDelayFinised && (this.mCfgData.closemsgpanle == 0))
            {
                if (this.mUIScene != null)
                {
                    if (this.mUIScene.name == "MessageBoxPanel")
                    {
                        return;
                    }
                    else if (this.mGuideActionType.Contains(GUIDEACTION.Mask))
                    {
                        MessageBoxPanel panel = UIManager.Instance.FindUISceneByType<MessageBoxPanel>(false);
                        if (panel != null)
                        {
                            UIManager.Instance.CloseScene(panel, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// is_Spread holds two flags, where 1 means true and anything else false. The first goes to
        /// CloseBottomLeftFunc and the second to CheckTopRightFunc; any other array length does
        /// nothing.
        /// </summary>
        protected void SetMainPanel()
        {
            int[] isSpread = this.mCfgData.is_Spread;
            if ((isSpread != null) && (isSpread.Length == 2))
            {
                MainPanel panel = UIManager.Instance.FindUISceneByType<MainPanel>(false);
                if (panel != null)
                {
                    panel.CloseBottomLeftFunc(isSpread[0] == 1);
                    panel.CheckTopRightFunc(isSpread[1] == 1);
                }
            }
        }

        /// <summary>
        /// When is_ContinueTask is 1, resumes the task stashed in Refrash, or else the current
        /// working task; the stash is cleared either way.
        /// </summary>
        protected void ContinueTask()
        {
            if (this.mCfgData.is_ContinueTask == 1)
            {
                if (this.mWorkingTask != null)
                {
                    this.mWorkingTask.Execute();
                }
                else
                {
                    this.mWorkingTask = TaskManager.GetInstance().GetWorkingTask();
                    if (this.mWorkingTask != null)
                    {
                        this.mWorkingTask.Execute();
                    }
                }
            }
            this.mWorkingTask = null;
        }

        /// <summary>
        /// In this file only CreateNextAction passes true, while a successor is pending.
        /// </summary>
        protected void MaskUser(bool value)
        {
            GuideSysPanel.Instance().Wait(value);
        }

        /// <summary>
        /// An uncompleted kill-monster, real-time-fight or game-level task calls for auto attack
        /// after the guide.
        /// </summary>
        protected bool NeedAutoTask()
        {
            bool needAuto = false;
            Task workingTask = TaskManager.GetInstance().GetWorkingTask();
            if ((workingTask != null) && (workingTask.TaskState != eTaskState.Completed))
            {
                if ((workingTask.TaskSubType == eTaskSubType.KillMonster) || (workingTask.TaskSubType == eTaskSubType.RealTimeFight))
                {
                    needAuto = true;
                }
                else if (workingTask.TaskSubType == eTaskSubType.GameLevel)
                {
                    needAuto = true;
                }
            }
            return needAuto;
        }

        /// <summary>
        /// If the panel has been waiting for more than 2 s in total, the mask is released and the
        /// rest of the chain abandoned, so a successor that never starts cannot keep the panel
        /// waiting.
        /// </summary>
        protected void GuideActionProtected()
        {
            if (GuideSysPanel.Instance().GetIsWaiting())
            {
                this.mExceptionDealTime += Time.deltaTime;
                if (this.mExceptionDealTime > 2f)
                {
                    this.MaskUser(false);
                    this.FinishCurActionAndNext();
                }
            }
            else
            {
                this.mExceptionDealTime = 0f;
            }
        }

        public Database.CfgguideAction CfgGuideAction
        {
            get
            {
                return this.mCfgData;
            }
        }

        public bool IsStarted
        {
            get
            {
                return this.mIsStarted;
            }
        }

        public bool NeedWait
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Lets subclasses make the next Refrash take the finish path.
        /// </summary>
        protected bool ExceptionAction
        {
            set
            {
                this.mExceptionAction = value;
            }
        }
    }
}
