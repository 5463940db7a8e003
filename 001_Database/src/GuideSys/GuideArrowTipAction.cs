/*
 * Shows a guide hint over a target control. A normal effect and a special effect are loaded under
 * the tip node and centred on the target, and an arrow node is placed and rotated at one of nine
 * positions around the target. AnalyzeRes reads the effect names and the arrow position from a
 * resource string. ReLoadVfx then loads the effects asynchronously, and each load callback stores
 * its result on the action only if the same guide action is still running. Twinkle swaps the two
 * effects on a timed clock that Refrash advances every frame.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Common;
using PelroTo;
using UnityEngine;

namespace GuideSys
{
    class GuideArrowTipAction:GuideUIAction
    {
        /// <summary>计员</summary>
        private Common.CommonHelper.Clocks mClocks;
        /// <summary>闪烁vfx</summary>
        public VFXffect mVfxNormal;
        /// <summary>提示vfx </summary>
        public VFXffect mVfxSpecial;
        /// <summary>箭头vfx </summary>
        public VFXffect mVfxArrow;

        /// <summary>vfx名称——闪烁</summary>
        private string mNormal;
        /// <summary>vfx名称——提示</summary>
        private string mSpecial;
        /// <summary>原vfx名称——闪烁</summary>
        private string mNormalOld;
        /// <summary>原vfx名称——提示</summary>
        private string mSpecialOld;

        /// <summary>提示与控件的距离</summary>
        private float mDistance = 160;
        /// <summary>箭头的位置,默认是左上，参见Common.CommonHelper.PositionType</summary>
        private int mArrowLocation = (int)PositionType.lt;
        /// <summary>箭头的样式</summary>
        private string mArrow = "vfx_25_75";
        /// <summary>提示的根位置 </summary>
        private Transform mUITipNode;
        /// <summary>箭头位置</summary>
        private Transform mUIArrowNode;

        /// <summary>
        /// The tip and arrow nodes are looked up first because loaded effects are parented to
        /// mUITipNode.
        /// </summary>
        public GuideArrowTipAction(GameObject tipAnim, GuideSysPanel uiPanel, Action overAction = null, string resControl = "") : base(tipAnim, uiPanel, overAction)
        {
            mGuideActionType = GUIDEACTION.ArrowTip;
            mUITipNode = tipAnim.transform.FindChild("uitipSlot");
            mUIArrowNode = tipAnim.transform.FindChild("uiArrow");
            // Parsing must come before ReLoadVfx, which reads mNormal and mSpecial to decide what
            // to load.
            AnalyzeRes(resControl);
            ReLoadVfx();
            // Hides the special effect if it is already assigned; a special effect that arrives
            // later through the load callback is hidden there instead.
            if (mVfxSpecial != null)
            {
                mVfxSpecial.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Unloads each of the three effects after the base release, but only if it is set; a load
        /// that never completed leaves its field null.
        /// </summary>
        public override void Release()
        {
            base.Release();
            if (mVfxNormal != null)
            {
                VFXManager.Instance.Unload(mVfxNormal);
            }
            if (mVfxSpecial != null)
            {
                VFXManager.Instance.Unload(mVfxSpecial);
            }
            if (mVfxArrow != null)
            {
                VFXManager.Instance.Unload(mVfxArrow);
            }
        }

        /// <summary>
        /// Moves the tip to the target centre and the arrow to the configured side, then shows the
        /// root. ReLoadVfx runs first, so an effect whose resource name changed is swapped before
        /// display.
        /// </summary>
        public override void UIAction(BoxCollider target, string data = "", float waitingTime = 0, Action overAction = null, Database.CfgguideAction cfg = null)
        {
            base.UIAction(target, data, waitingTime);
            if (mRoot == null || mUITipNode == null || mUIArrowNode == null)
            {
                return;
            }
            ReLoadVfx();
            // This z offset of 10 is added to both the tip position and the arrow position.
            UnityEngine.Vector3 temp = new UnityEngine.Vector3(0.0f, 0.0f, 10.0f);

            //提示的位置
            mUITipNode.transform.localPosition = mTargetCenter + temp;
            //箭头的位置
            UnityEngine.Vector3 position = mTargetRight;
            // These are the defaults when mArrowLocation matches no case: arrow at the right edge
            // centre, rotated -90 degrees.
            float degreeX = -90.0f;
            //求出TL的夹角 ，注意得弧度转角度
            float degree = Mathf.Rad2Deg * Mathf.Acos(Vector3.Dot((mTargetCenter - mTargetCornerRT).normalized, (mTargetCornerRB - mTargetCornerRT).normalized));
            // degree is the angle at the top-right corner between the line to the centre and the
            // right edge. For a 200x100 target centred at the origin, centre-RT is (-100,-50) and
            // RB-RT is (0,-100). The dot product of their unit vectors is about 0.447, so degree
            // is about 63.4, giving lt 63.4, rt -63.4, lb 116.6 and rb -116.6. A square target
            // gives 45.
            switch (mArrowLocation)
            {
                case (int)PositionType.c:
                    // Centre placement pushes the arrow a million units along x, away from the
                    // target.
                    position = new Vector3(1000000.0f, 0.0f, 0.0f);
                    break;
                case (int)PositionType.lt:
                    position = mTargetCornerLT;
                    degreeX = degree;
                    break;
                case (int)PositionType.ct:
                    position = mTargetTop;
                    degreeX = 0.0f;
                    break;
                case (int)PositionType.rt:
                    position = mTargetCornerRT;
                    degreeX = -degree;
                    break;
                case (int)PositionType.cl:
                    position = mTargetLeft;
                    degreeX = 90.0f;
                    break;
                case (int)PositionType.centerRight:
                    position = mTargetRight;
                    degreeX = -90.0f;
                    break;
                case (int)PositionType.lb:
                    position = mTargetCornerLB;
                    degreeX = 180.0f - degree;
                    break;
                case (int)PositionType.cb:
                    position = mTargetBottom;
                    degreeX = 180.0f;
                    break;
                case (int)PositionType.rb:
                    position = mTargetCornerRB;
                    degreeX = -180.0f + degree;
                    break;
                default:
                    break;
            }
            //设置角度
            UnityEngine.Vector3 dir = new UnityEngine.Vector3(0.0f, 0.0f, degreeX);
            // The arrow is rotated about z and then moved 60 units further out along the direction
            // from the centre. Example: at ct, with the top edge at (0,50) and the centre at the
            // origin, (0,1)*60 + (0,50) + (0,0,10) gives (0,110,10).
            mUIArrowNode.transform.eulerAngles = dir;
            //设置箭头的位置：沿中心指向箭头位置的方向再外移60
            mUIArrowNode.transform.localPosition = (position - mTargetCenter).normalized * 60 + position + temp;
            mRoot.SetActive(true);
        }
        /// <summary>
        /// Advances the twinkle clock by the frame time only while the action is started. mClocks
        /// is null when no twinkle is pending.
        /// </summary>
        public override void Refrash()
        {
            base.Refrash();
            if (!mIsStartAction)
            {
                return;
            }
            if (mClocks != null)
            {
                mClocks.TimesUp(Time.deltaTime);
            }
        }

        /// <summary>
        /// Replaces any pending clock with a new one built with 1.0f. Its first callback shows the
        /// special effect and hides the normal one. Its second callback restores both and sets
        /// mClocks to null, so Refrash stops ticking it.
        /// </summary>
        public void Twinkle()
        {
            mClocks = new Common.CommonHelper.Clocks(1.0f, false, () =>
            {
                if (mVfxSpecial != null)
                {
                    mVfxSpecial.gameObject.SetActive(true);
                }
                if (mVfxNormal != null)
                {
                    mVfxNormal.gameObject.SetActive(false);
                }
                return;
            }, () =>
             {
                 if (mVfxSpecial != null)
                 {
                     mVfxSpecial.gameObject.SetActive(false);
                 }
                 if (mVfxNormal != null)
                 {
                     mVfxNormal.gameObject.SetActive(true);
                 }
                 mClocks = null;
                 return;
             });
            mClocks.SetAlarm();
        }
        /// <summary>
        /// 解析资源字符串
        /// </summary>
        public override void AnalyzeRes(string resControl)
        {
            // Example: for "3&x||6&a&b&2", the first entry lacks the leading 6 and is skipped. The
            // second splits into four parts and sets mNormal to a, mSpecial to b and
            // mArrowLocation to 2.
            if (string.IsNullOrEmpty(resControl)) 
            {
                return;
            }

            List<string> res = new List<string>(resControl.Split(new string[] { "||" }, System.StringSplitOptions.RemoveEmptyEntries));
            foreach (var r in res)
            {
                if (!Regex.IsMatch(r, "^6"))
                {
                    continue;
                }
                string[] str = r.Split(new char[] { '&' }, System.StringSplitOptions.RemoveEmptyEntries);
                // Entries with other than four parts are skipped, and the next entry is tried.
                if (str == null || str.Length != 4)
                {
                    continue;
                }
                // An entry such as "65&a&b&2" passes the regex but fails this exact check and
                // stops parsing. Because of the break below, only the first valid entry is used.
                if (str[0] != "6")
                {
                    break;
                }
                mNormal = str[1];
                mSpecial = str[2];
                Convert.ToInt32(str[3]);
                int.TryParse(str[3], out mArrowLocation);
                break;
            }
        }
        /// <summary>
        /// Requests VFX/ui/&lt;name&gt; and routes the result by w: 1 for normal, 2 for special, 3
        /// for arrow. The parent, this action and the guide id travel through arrObj, so the
        /// callback can drop the effect when the parent is gone or a different guide action is
        /// running. effect is non-null at return only if LoadVFX ran the callback before returning;
        /// otherwise the fields are filled later.
        /// </summary>
        private VFXffect LoadVfx(string name, Transform parent,int w,int curId)
        {
            VFXffect effect = null;
            int tempW = w;
            // An empty name requests nothing and returns null.
            if (!string.IsNullOrEmpty(name))
            {
                VFXManager.Instance.LoadVFX<VFXffect>("VFX/ui/" + name, false, (vfx, arrObj) =>
                {
                    if (vfx == null)
                    {
                        return;
                    }
                    if (arrObj[0] == null)
                    {
                        VFXManager.Instance.Unload(vfx);
                        return;
                    }
                    // Compares the guide action id captured when the load started with the current
                    // id, so a late load does not attach to a newer step.
                    if (GuideSysManager.GetInstance().IsDoingGuideAction()!=(int)arrObj[2])
                    {
                        VFXManager.Instance.Unload(vfx);
                        return;
                    }
                    effect = vfx;
                    Common.UnityUtils.SetLayerRecursively(vfx.transform, LayerUtils.UITop, true);
                    vfx.transform.parent = arrObj[0] as Transform;
                    // The default scale is 85; special is then rescaled to 200 and normal to 140,
                    // while the arrow keeps 85.
                    vfx.transform.localScale = new Vector3(85, 85, 85);
                    vfx.transform.localPosition = Vector3.zero;
                    vfx.transform.localEulerAngles = Vector3.zero;
                    GuideArrowTipAction tempAction = arrObj[1] as GuideArrowTipAction;
                    if (tempW == 3)//箭头
                    {
                        tempAction.mVfxArrow = vfx;
                    }
                    if (tempW == 2)
                    {
                        // Unloads an earlier effect in the same slot, so overlapping loads leave
                        // only the newest one attached.
                        if (tempAction.mVfxSpecial != null && tempAction.mVfxSpecial != vfx)
                        {
                            VFXManager.Instance.Unload(tempAction.mVfxSpecial);
                        }
                        tempAction.mVfxSpecial = vfx;
                        tempAction.mVfxSpecial.gameObject.SetActive(false);
                        vfx.transform.localScale = new Vector3(200f, 200f, 200f);
                    }
                    if (tempW == 1)
                    {
                        if (tempAction.mVfxNormal != null && tempAction.mVfxNormal != vfx)
                        {
                            VFXManager.Instance.Unload(tempAction.mVfxNormal);
                        }
                        tempAction.mVfxNormal = vfx;
                        vfx.transform.localScale = new Vector3(140f, 140f, 140f);
                    }
                }, new object[] { parent, this, curId });
            }
            if (effect != null)
            {
                effect.gameObject.SetActive(true);
            }
            return effect;
        }
        /// <summary>
        /// For each of the normal and special slots, if an effect is loaded under a different name,
        /// it is unloaded and the new name is loaded; if none is loaded, the current name is
        /// loaded. The old name is recorded as soon as the request is made, so later changes are
        /// compared against the last requested name.
        /// </summary>
        private void ReLoadVfx()
        {
            // Read once, so both loads are tied to the guide action that is current at this call.
            int tempCurId= GuideSysManager.GetInstance().IsDoingGuideAction();
            if (mVfxNormal != null && mNormal != mNormalOld)
            {
                VFXManager.Instance.Unload(mVfxNormal);
                mVfxNormal = null;
                LoadVfx(mNormal, mUITipNode,1, tempCurId);
                mNormalOld = mNormal;
            }
            else if (mVfxNormal == null)
            {
                LoadVfx(mNormal, mUITipNode,1, tempCurId);
                mNormalOld = mNormal;
            }
            if (mVfxSpecial != null && mSpecial != mSpecialOld)
            {
                VFXManager.Instance.Unload(mVfxSpecial);
                mVfxSpecial = null;
                LoadVfx(mSpecial, mUITipNode,2, tempCurId);
                mSpecialOld = mSpecial;
            }
            else if (mVfxSpecial == null)
            {
                LoadVfx(mSpecial, mUITipNode,2, tempCurId);
                mSpecialOld = mSpecial;
            }
        }
    }
}
