/*
 * Plays a function-unlock animation: an icon and name from the main-menu configuration appear at
 * the root. After the player clicks the full-screen back sprite, they tween to the target
 * control's position, and overAction then runs. AnalyzeRes resolves the menu id from the resource
 * string in the constructor. UIAction sets up the tween, icon, label and click handler each time
 * it runs.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Common;
using UnityEngine;

namespace GuideSys
{
    class GuideFuncUnLockAnimAction:GuideUIAction
    {
        /// <summary> 解析得到的图片名称</summary>
        private string mIconName;
        /// <summary> 解析得到的功能名称</summary>
        private string mFunctionName;
        /// <summary>动效挂载的节点</summary>
        private Transform mVfxParent;
        /// <summary>背景</summary>
        private GameObject mBackB;
        /// <summary>背景</summary>
        private GameObject mBackC;
        /// <summary>提示UILabel</summary>
        private UILabel mUnlockFuncLabel;
        /// <summary>提示UISprite</summary>
        private UISprite mUnlockFuncIcon;
        /// <summary>屏蔽点击</summary>
        private UISprite mBack;
        /// <summary>Group</summary>
        private GameObject mUnlockFunc;
        /// <summary> tween组件</summary>
        private TweenPosition mTweenPosition;
        /// <summary>
        /// 构造函数
        /// </summary>
        public GuideFuncUnLockAnimAction(GameObject funcAnim, GuideSysPanel uiPanel, Action overAction,string rescontrol) : base(funcAnim, uiPanel, overAction)
        {
            mGuideActionType = GUIDEACTION.FuncUnLockAnim;
            mUnlockFunc = funcAnim.transform.FindChild("Function").gameObject;
            mVfxParent = funcAnim.transform.FindChild("Camera_vfx/Vfx");
            mBackB = funcAnim.transform.FindChild("Sprite").gameObject;
            mBackC = funcAnim.transform.FindChild("SpriteLine").gameObject;
            if (mUnlockFunc != null)
            {
                mTweenPosition = mUnlockFunc.GetComponent<TweenPosition>();
                mUnlockFuncIcon = mUnlockFunc.transform.FindChild("Icon").GetComponent<UISprite>();
                mUnlockFuncLabel = mUnlockFunc.transform.FindChild("Label").GetComponent<UILabel>();
                // Parses only when the Function group exists, because its icon and label are what
                // the parsed values feed.
                AnalyzeRes(rescontrol);
            }
            mBack = funcAnim.transform.FindChild("Camera_bg/Sprite/Back").gameObject.GetComponent<UISprite>();
            // The blocking sprite is made 10 units larger than the panel in each dimension, so it
            // covers the whole panel and catches clicks outside the animation.
            mBack.width = mUIPanel.Width + 10;
            mBack.height = mUIPanel.Height + 10;
        }
        public override void UIAction(BoxCollider target, string data = "", float waitingTime = 0, Action overAction = null, Database.CfgguideAction cfg = null)
        {
            base.UIAction(target, data, waitingTime);
            if (mRoot == null || mTweenPosition == null)
            {
                return;
            }
            mRoot.SetActive(true);
            // The target's position is already in world space, so it is used as it is.
            var wordworldPostion = target.transform.position;
            mUnlockFunc.transform.localPosition = Vector3.zero;
            mTweenPosition.ResetToBeginning();
            mTweenPosition.from = Vector3.zero;
            // The target's world position is converted into the root's local space, so the group,
            // which starts at local zero, ends on the target.
            mTweenPosition.to = mRoot.transform.InverseTransformPoint(wordworldPostion);
            mUnlockFunc.transform.localPosition = Vector3.zero;
            mUnlockFuncIcon.spriteName = mIconName;
            mUnlockFuncLabel.text = mFunctionName;
            if (overAction != null)
            {
                // overAction runs when the tween reaches the target; without one, the tween
                // finishes with no callback.
                mTweenPosition.SetOnFinished(new EventDelegate.Callback(overAction));
            }
            // The click starts the tween and hides the effect and both backgrounds, so the icon
            // flies alone.
            UIEventListener.Get(mBack.gameObject).onClick = (go) =>
            {
                mTweenPosition.enabled = true;
                mTweenPosition.PlayForward();
                mVfxParent.gameObject.SetActive(false);
                mBackB.gameObject.SetActive(false);
                mBackC.gameObject.SetActive(false);
            };

            // State before the click: the line background is shown and the other background is
            // hidden.
            mBackB.gameObject.SetActive(false);
            mBackC.gameObject.SetActive(true);
        }
        public override void Refrash()
        {
            base.Refrash();
            if (!mIsStartAction)
            {
                return;
            }
        }
        public override void AnalyzeRes(string resControl)
        {
            if (string.IsNullOrEmpty(resControl))
            {
                return;
            }
            // Entries are "||"-separated, and each "5&<id>" pair looks up that main-menu row. For
            // example, "5&12" reads row 12 and sets mIconName to "MenuIcon_" plus its icon. Every
            // matching entry is processed, so the last valid one wins. Non-numeric ids or missing
            // rows leave the previous values.
            List<string> res = new List<string>(resControl.Split(new string[] { "||" }, System.StringSplitOptions.RemoveEmptyEntries));
            foreach (var r in res)
            {
                string[] str = r.Split(new char[] { '&' }, System.StringSplitOptions.RemoveEmptyEntries);
                if (str != null && str.Length == 2)
                {
                    if (str[0] == "5")
                    {
                        int id = 0;
                        if (int.TryParse(str[1], out id))
                        {
                            Database.CfgmainMenu mainMenuCfg = Database.CfgmainMenu.Get(id);
                            if (mainMenuCfg != null)
                            {
                                mIconName = "MenuIcon_" + mainMenuCfg.icon;
                                mFunctionName = mainMenuCfg.Name;
                            }
                        }
                    }
                }
            }
        }
    } 
}
