/*
 * Drives the download notice panel: a central prompt with OK and No buttons, a current-scene
 * progress bar, and a base-resource bar with pause and play buttons and a spinning icon. Instance
 * builds it lazily under UIRoot, caches its child widgets in OnFirstShow and hides it; Open then
 * picks a mode from whether an UpdateInfo is passed. Each frame Update refreshes sizes and speed
 * once per second, spins the icon, times the button lockout and pauses or resumes on network
 * changes. Panels move between on-screen y=0 and off-screen y=100 with 0.7-second tweens, chained
 * so one leaves before the next enters.
 */
using UnityEngine;
using System;
using Selrifen.Code.Logic;
using Selrifen.Update.Common;
using Selrifen.Update.Manager;
using Selrifen.UpdateForm.Center;


namespace Selrifen.UpdateForm.Form
{
    public class UIUpdateNoticeForm : MonoBehaviour
    {
        private UIButton _okBtn;
        private UIButton _noBtn;
        private UILabel _msgLabel;
        private UILabel _noLabel;
        private UILabel _returnLabel;
        private UILabel _4GNoticeLabel;
        private Transform _centerTrans;

        private UILabel _curPgrLabel;
        private UISprite _curNoticeIcon;
        private UILabel _curPgrValue;
        private UISprite _curPgrBar;
        private Transform _curPgrTrans;

        private UILabel _basePgrLabel;
        private UISprite _basePgrBar;
        private UIButton _stopBtn;
        private UIButton _playBtn;
        private UIButton _baseNoticeBtn;
        private UISprite _baseNoticeIcon;
        private UILabel _baseNoticeLabel;
        private Transform _basePrgTrans;
        private Transform _baseValueBGTrans;
        private Transform _topTrans;

        #region tmp fields
        UpdateInfo _updateInfo;
        bool _showCurSceneProgress;
        bool _showBaseResProgress;
        /// <summary>
        /// While true in base mode, RefreshProgress counts up _autoHideDetail and slides the detail
        /// strip away after AUTO_HIDE_LIMIT seconds.
        /// </summary>
        bool _showBaseResDetail = true; //是否显示base资源详细信息
        private float _autoHideDetail = 0.0f;  //自动隐藏“基础资源下载详细信息”
        private const float AUTO_HIDE_LIMIT = 10;
        private float _timeDelta = 0.0f;
        private float _rotateSpeed = 30.0f;
        private float _rotateDeltaZ = 0.0f;
        private int _speedPerS = 0; //每秒下载大小
        /// <summary>
        /// Seconds since the last pause or play click; the buttons are ignored until it reaches 2.
        /// </summary>
        private float _clickEnableTimeDown = 0;
        private bool _clickEnable = true;

        private bool _firstShowed = false;

        private static UIUpdateNoticeForm _instance;

        /// <summary>
        /// Set only when the panel paused because the network dropped, so auto-resume never
        /// overrides a manual pause.
        /// </summary>
        private bool _stopByOffNet = false;
        private float autoPausedOrPlayDelta = 1;
        #endregion 

        public static UIUpdateNoticeForm Instance
        {
            get
            {
                // Builds the form once: it loads the prefab, attaches it under UIRoot, takes or
                // adds the component, caches widgets in OnFirstShow and closes it so it starts
                // hidden.
                if (_instance == null)
                {
                    GameObject root = GameObject.Find("UIRoot");

                    GameObject template = UpdateCenter.LoadPrefabFromResources("Default/UIRoot/UIUpdateNoticeForm", "UIUpdateNoticeForm");
                    UpdateCenter.AddChild(root, template);
                    _instance = template.GetComponent<UIUpdateNoticeForm>();
                    if (_instance == null)
                    {
                        _instance = template.AddComponent<UIUpdateNoticeForm>();
                    }
                    _instance.OnFirstShow();
                    _instance.Close();
                }

                return _instance;
            }
        }

        public void Open(object obj)
        {
            // Any object that is not an UpdateInfo is treated like null here.
            _updateInfo = obj as UpdateInfo;

            bool show = true;
            if (_updateInfo == null)
            {
                Debug.LogError("UIUpdateNoticeForm:OnOpen -> updateInfo is null!!");
                int baseTotal = UpdateSystem.Instance.GetBaseResTotalSize();
                int totalDownloaded = UpdateSystem.Instance.GetTotalDownloadedSize();
                // Base mode opens only while downloading is unfinished; a total of 0 with 0
                // downloaded keeps the form hidden.
                if (totalDownloaded >= baseTotal)
                {
                    show = false;
                }
            }

            if (!show) 
            {
                return;
            }

            gameObject.SetActive(true);

            _showBaseResProgress = _updateInfo == null;

            ResetMsgBoxPos();
            // The prompt is shown only in prompt mode; ShowReturnToLoginLabel's condition
            // short-circuits before touching a null _updateInfo.
            HideMsgBox(_showBaseResProgress);
            // This also clears _showCurSceneProgress, so the ShowBaseResProgress call below takes
            // its slide-in branch.
            HideCurProgress(true);
            ShowReturnToLoginLabel(_showBaseResProgress == false && _updateInfo.NoAction != null);
            SetPlayAndPauseBtnVisible();

            ShowBaseResProgress();
        }

        public void Close()
        {
            gameObject.SetActive(false);
        }

        protected void OnFirstShow()
        {
            // Missing paths only log and leave the field null, so every path here must exist in
            // the prefab before the handlers below are registered.
            _msgLabel = FindUI<UILabel>("Center/MsgLabel");
            _noLabel = FindUI<UILabel>("Center/NoBtn/Cancel");
            _returnLabel = FindUI<UILabel>("Center/NoBtn/Return");
            _4GNoticeLabel = FindUI<UILabel>("Center/WarningLabel");
            _okBtn = FindUI<UIButton>("Center/OkBtn");
            _noBtn = FindUI<UIButton>("Center/NoBtn");

            _curPgrLabel = FindUI<UILabel>("Top/CurSceneProgress/ProgressLabel");
            _curNoticeIcon = FindUI<UISprite>("Top/CurSceneProgress/Sprite");
            _curPgrBar = FindUI<UISprite>("Top/CurSceneProgress/ValueBG/ProgressBar");
            _curPgrValue = FindUI<UILabel>("Top/CurSceneProgress/ValueBG/Label");
            _curPgrTrans = transform.FindChild("Top/CurSceneProgress");

            _basePgrLabel = FindUI<UILabel>("Top/BaseResProgress/ValueBG/Label");
            _basePgrBar = FindUI<UISprite>("Top/BaseResProgress/ValueBG/ProgressBar");
            _stopBtn = FindUI<UIButton>("Top/BaseResProgress/ValueBG/StopPlay/Stop");
            _playBtn = FindUI<UIButton>("Top/BaseResProgress/ValueBG/StopPlay/Play");
            _baseNoticeIcon = FindUI<UISprite>("Top/BaseResProgress/NoticeIcon");
            _baseNoticeLabel = FindUI<UILabel>("Top/BaseResProgress/NoticeIcon/Label");
            _baseNoticeBtn = _baseNoticeIcon.transform.GetComponent<UIButton>();
            _basePrgTrans = transform.FindChild("Top/BaseResProgress");
            _baseValueBGTrans = transform.FindChild("Top/BaseResProgress/ValueBG");

            _topTrans = transform.FindChild("Top");
            _centerTrans = transform.FindChild("Center");

            EventDelegate.Add(_okBtn.onClick, OnClickOkBtn);
            EventDelegate.Add(_noBtn.onClick, OnClickNoBtn);
            EventDelegate.Add(_playBtn.onClick, OnClickPlayBtn);
            EventDelegate.Add(_stopBtn.onClick, OnClickStopBtn);
            EventDelegate.Add(_baseNoticeBtn.onClick, OnClickNoticeIconBtn);
            _firstShowed = true;
        }

        void Update()
        {
            // Widgets are cached only in OnFirstShow; until then every refresh would touch null
            // fields.
            if (_firstShowed == false)
            {
                return;
            }

            RefreshProgress();

            UpdateNoticeIconRotate();

            UpdatePlayAndStopBtnClickable();

            UpdateAutoPausedOrPlay();
        }

        void UpdateAutoPausedOrPlay()
        {
            // Runs its check once a second by counting down from 1.
            autoPausedOrPlayDelta -= Time.deltaTime;
            if (autoPausedOrPlayDelta > 0)
                return;

            autoPausedOrPlayDelta = 1;
            bool isPaused = UpdateSystem.Instance.IsPaused();
            // A lost connection while downloading pauses through the stop handler. If the 2-second
            // click lockout is active, the pause is skipped but the flag is still set.
            if (!isPaused && Application.internetReachability == NetworkReachability.NotReachable)
            {
                _stopByOffNet = true;
                OnClickStopBtn();
            }
            else if (_stopByOffNet && isPaused && Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
            {
                OnClickPlayBtn();
            }
        }

        void OnOpen(object obj)
        {
            // Same steps as Open except the form is not activated here.
            _updateInfo = obj as UpdateInfo;//对象不一定只是UpdateInfo

            bool show = true;
            if (_updateInfo == null)
            {
                Debug.LogError("UIUpdateNoticeForm:OnOpen -> updateInfo is null!!");
                int baseTotal = UpdateSystem.Instance.GetBaseResTotalSize();
                int totalDownloaded = UpdateSystem.Instance.GetTotalDownloadedSize();
                if (totalDownloaded >= baseTotal)
                {
                    show = false;
                }
            }

            if (!show)
            {
                return;
            }

            _showBaseResProgress = _updateInfo == null;

            ResetMsgBoxPos();
            HideMsgBox(_showBaseResProgress);
            HideCurProgress(true);
            ShowReturnToLoginLabel(_showBaseResProgress == false && _updateInfo.NoAction != null);
            SetPlayAndPauseBtnVisible();

            ShowBaseResProgress();
        }

        #region UI operation

        void OnClickOkBtn()
        {
            // Leaving base mode stops RefreshProgress from updating the base bar while the panels
            // swap.
            _showBaseResProgress = false;

            if(UpdateSystem.Instance.IsPaused())
            {
                UpdateSystem.Instance.ResumeAll();
            }

            HideMsgBox(true);
            // The current-scene panel starts at y=100 and active so the queued tween can slide it
            // down from there.
            SetPositionOffScreen(_curPgrTrans);//设置屏幕外，动画延后
            PositionAnimQueue(_basePrgTrans.gameObject, _curPgrTrans.gameObject, () =>
                {
                    // The current-scene figures start refreshing only after the swap animation
                    // completes.
                    _showCurSceneProgress = true;
                });

            //回调
            if (_updateInfo.OkAction != null)
            {
                _updateInfo.OkAction();
            }
            // Filled right away so the panel doesn't show stale text during the first second.
            SetCurProgressInfo();
            SetPlayAndPauseBtnVisible();
        }

        void OnClickNoBtn()
        {
            if (_updateInfo.NoAction != null)
            {
                _updateInfo.NoAction();
            }
            HideMsgBox(true);
        }

        void OnClickPlayBtn()
        {
            if (_clickEnable == false)
            {
                return;
            }

            UpdateSystem.Instance.ResumeAll();

            SetPlayAndPauseBtnVisible(false);
            // The lockout also applies to the automatic network pause and resume, since they call
            // these handlers.
            _clickEnable = false;
            // A manual play clears the network flag, so a later drop must pause again before
            // auto-resume applies.
            _stopByOffNet = false;
        }

        void OnClickStopBtn()
        {
            if (_clickEnable == false)
            {
                return;
            }

            UpdateSystem.Instance.PauseAll();

            SetPlayAndPauseBtnVisible(true);
            _clickEnable = false;
        }

        void OnClickNoticeIconBtn()
        {            
            // If the details are hidden they slide back down. If they are showing, the timer jumps
            // to its limit, so the next RefreshProgress in base mode hides them.
            if (_showBaseResDetail == false)
            {
                _showBaseResDetail = true;
                PositionAnim(_baseValueBGTrans.gameObject, true);
            }
            else
            {
                _autoHideDetail = AUTO_HIDE_LIMIT;
            }
        }
        #endregion

        /// <summary>
        /// Hides the prompt and shows the current-scene panel.
        /// </summary>
        void OnTweenFinish()
        {
            HideMsgBox(true);
            HideCurProgress(false);
        }

        void SetPlayAndPauseBtnVisible()
        {
            bool isPaused = UpdateSystem.Instance.IsPaused();
            // The pause state counts as paused if either all downloads or only the base download
            // are paused.
            isPaused |= UpdateSystem.Instance.IsBaseResPaused();

            SetPlayAndPauseBtnVisible(isPaused);
        }

        void SetPlayAndPauseBtnVisible(bool isPaused)
        {
            // Play shows while paused and stop while running, never both.
            _playBtn.gameObject.SetActive(isPaused);
            _stopBtn.gameObject.SetActive(!isPaused);
        }

        void UpdateNoticeIconRotate()
        {
            // Degrees per second follow the download speed set in RefreshProgress, and the angle
            // wraps to 0 at 360. The Z angle is negated before it is applied.
            _rotateDeltaZ += _rotateSpeed * Time.deltaTime;
            if (_rotateDeltaZ >= 360)
            {
                _rotateDeltaZ = 0;
            }
            _baseNoticeIcon.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -_rotateDeltaZ));
        }

        void RefreshProgress()
        {
            _timeDelta += Time.deltaTime;
            // Resets to 0 instead of subtracting, so any overshoot past one second is dropped.
            if (_timeDelta >= 1.0f)
            {
                _speedPerS = UpdateSystem.Instance.GetDownloadSpeed();
                // Integer division before conversion to float, e.g. a speed of 150 spins the icon
                // at 30 degrees per second.
                _rotateSpeed = _speedPerS / 5;
                _timeDelta = 0.0f;

                if (_showCurSceneProgress)
                {
                    SetCurProgressInfo();
                    if (UpdateSystem.Instance.IsCurSceneDownloadFinish())
                    {
                        _showCurSceneProgress = false;
                        // The detail strip is reset to y=0 so it is visible when the base panel
                        // slides back in.
                        _baseValueBGTrans.localPosition = Vector3.zero;
                        PositionAnimQueue(_curPgrTrans.gameObject, _basePrgTrans.gameObject, () =>
                        {
                            _showBaseResProgress = true;
                            _showBaseResDetail = true;
                        });
                        Debug.Log("当前场景资源下载完成");
                    }
                }
                else if (_showBaseResProgress)
                {
                    // A current-scene panel left on screen at y=0 is slid up before base progress
                    // is shown.
                    if (_curPgrTrans.localPosition.y == 0)
                    {
                        PositionAnim(_curPgrTrans.gameObject, false);
                    }

                    SetBaseProgressInfo();
                    if (UpdateSystem.Instance.IsBaseResDownloadFinish())
                    {
                        _showBaseResProgress = false;
                        PositionAnim(_basePrgTrans.gameObject, false);

                        Debug.Log("静默更新下载完成");
                        // Logs a platform mark once the base download is finished.
                        PlatformInterface.LogMark(13);
                    }
                }
            }

            if (_showBaseResProgress && _showBaseResDetail)
            {//判断自动隐藏进度UI
                _autoHideDetail += Time.deltaTime;
                if (_autoHideDetail >= AUTO_HIDE_LIMIT)
                {
                    _autoHideDetail = 0;
                    _showBaseResDetail = false;
                    PositionAnim(_baseValueBGTrans.gameObject, false);
                }
            }
        }

        void UpdatePlayAndStopBtnClickable()
        {
            if (_clickEnable == false)
            {
                _clickEnableTimeDown += Time.deltaTime;
                if (_clickEnableTimeDown >= 2)//两秒后恢复可点击
                {
                    _clickEnable = true;
                    _clickEnableTimeDown = 0;
                }
            }
        }

        /// <summary>
        /// Toggles both the panel's visibility and whether RefreshProgress updates its figures.
        /// </summary>
        void HideCurProgress(bool hide)
        {
            _curPgrTrans.gameObject.SetActive(!hide);
            _showCurSceneProgress = !hide;
        }

        void HideBaseProgress(bool hide)
        {
            _basePrgTrans.gameObject.SetActive(!hide);
            _showCurSceneProgress = !hide;
        }

        void ShowReturnToLoginLabel(bool show)
        {
            _returnLabel.gameObject.SetActive(show);
            _noLabel.gameObject.SetActive(!show);
        }

        void ResetMsgBoxPos()
        {
            _centerTrans.localPosition = Vector3.zero;
            _centerTrans.localScale = Vector3.one;
        }

        void ShowBaseResProgress() 
        {
            // With current-scene progress showing, a prompt swaps the base panel up and the scene
            // panel down, while base mode only slides the base panel away. Otherwise the base
            // panel slides in.
            if (_showCurSceneProgress)
            {
                if(_updateInfo != null)
                {
                    PositionAnimQueue(_basePrgTrans.gameObject, _curPgrTrans.gameObject);
                }
                else
                {
                    PositionAnim(_basePrgTrans.gameObject, false);
                }
                SetPlayAndPauseBtnVisible();
            }
            else
            {
                PositionAnim(_basePrgTrans.gameObject, true);
            }
        }

        void Check4GNetNotice()
        {
            _4GNoticeLabel.gameObject.SetActive(UpdateSystem.Instance.Is4G());
        }

        #region private assist

        public T FindUI<T>(string name) where T : Component
        {
            return FindUI<T>(transform, name);
        }

        /// <summary>
        /// Returns null and logs when the path is missing; a found node always yields a component,
        /// because one is added if absent.
        /// </summary>
        public T FindUI<T>(Transform transInst, string name) where T : Component
        {
            T component = null;
            Transform child = transInst.FindChild(name);
            if (child == null)
            {
                Debug.LogError("找不到节点 " + name);
            }
            else
            {
                component = child.GetComponent<T>();
                if (component == null)
                {
                    component = child.gameObject.AddComponent<T>();
                }
            }
            return component;
        }

        MyTweenPosition PositionAnim(GameObject go, bool moveDown)
        {
            MyTweenPosition com;

            Vector3 pos = go.transform.localPosition;
            Vector3 to;
            // Moving down first jumps the object to y=100 and then tweens it to 0; moving up
            // tweens from wherever it is to y=100. X and Z are kept.
            if (moveDown)
            {
                to = new Vector3(pos.x, 0, pos.z);
                go.transform.localPosition = new Vector3(pos.x, 100, pos.z);
            }
            else
            {
                to = new Vector3(pos.x, 100, pos.z);
            }
            com = MyTweenPosition.Create(go, to, 0.7f, null);
            return com;
        }

        void PositionAnimQueue(GameObject moveUp, GameObject moveDown, Action action = null)
        {
            // The second tween starts from the first one's callback, so the two panels never move
            // at the same time; the optional action runs once the second tween has started.
            MyTweenPosition mtp = PositionAnim(moveUp, false);
            mtp.Callback = () =>
            {
                MyTweenPosition mtp2 = PositionAnim(moveDown, true);
                mtp2.Callback = null;
                if (action != null)
                {
                    action();
                }
            };
        }

        void SetPositionOffScreen(Transform trans)
        {
            Vector3 pos = trans.localPosition;
            trans.localPosition = new Vector3(pos.x, 100, pos.z);
            trans.gameObject.SetActive(true);
        }

        void HideMsgBox(bool hide)
        {
            _centerTrans.gameObject.SetActive(!hide);
            if (!hide && _updateInfo != null)
            {
                // Text is refreshed on each showing, and the carrier-network warning is
                // re-evaluated with it.
                _msgLabel.text = _updateInfo.Message;
                Check4GNetNotice();
            }
        }

        void SetCurProgressInfo()
        {
            if (_updateInfo != null)
            {
                DateTime begin = DateTime.Now;
                long total, downloaded;
                _updateInfo.GetCurSceneProgress(out total, out downloaded); 
                // Percent with one decimal, e.g. 25 of 200 gives 12.5%; a total of 0 shows 0% and
                // an empty bar.
                _curPgrLabel.text = string.Format("{0:F1}%", (total > 0 ? (float)downloaded / (float)total * 100f : 0));
                int localSpeedPerS = _speedPerS;
                // Above 1000 the speed is integer-divided by 1024 and labelled MB/s (2048 gives
                // 2); otherwise it is shown as KB/s.
                if (localSpeedPerS > 1000)
                {
                    localSpeedPerS = localSpeedPerS / 1024;
                    _curPgrValue.text = string.Format("{0:F1}MB/{1:F1}MB ({2:F1}MB/s)", downloaded / 1024f / 1024f, total / 1024f / 1024f, localSpeedPerS);
                }
                else
                {
                    _curPgrValue.text = string.Format("{0:F1}MB/{1:F1}MB ({2:F0}KB/s)", downloaded / 1024f / 1024f, total / 1024f / 1024f, localSpeedPerS);
                }
                _curPgrBar.fillAmount = total > 0 ? (float)downloaded / (float)total : 0;
            }
        }

        void SetBaseProgressInfo()
        {
            // Here count holds the total base size and total holds the downloaded size.
            int count = UpdateSystem.Instance.GetBaseResTotalSize();
            int total = UpdateSystem.Instance.GetTotalDownloadedSize();
            int localSpeedPerS = _speedPerS;
            if (localSpeedPerS > 1000)
            {
                localSpeedPerS = localSpeedPerS / 1024;
                _basePgrLabel.text = string.Format("{0:F1}MB/{1:F1}MB ({2:F1}MB/s)", total / 1024f / 1024f, count / 1024f / 1024f, localSpeedPerS);
            }
            else
            {
                _basePgrLabel.text = string.Format("{0:F1}MB/{1:F1}MB ({2:F0}KB/s)", total / 1024f / 1024f, count / 1024f / 1024f, localSpeedPerS);

            }
            _basePgrBar.fillAmount = count > 0 ? (float)total / (float)count : 0;
            // The percentage is truncated, so a fill of 0.999 shows 99.
            _baseNoticeLabel.text = "" + (int)(_basePgrBar.fillAmount * 100);
        }       
        #endregion
    }
}
