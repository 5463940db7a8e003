/*
 * Speech bubble over a character that is visible only while its label holds text.
 */
using UnityEngine;

namespace HUDSys
{
    /// <summary>
    /// 角色头顶对话框单元
    /// </summary>
    internal class HUDUnitDialogBox : HUDUnit
    {
        private GameObject mDialogBoxRoot;
        private UILabel mLabel;

        public HUDUnitDialogBox(HUDUnitScheme scheme)
            : base(eHUDUnit.DialogBox, scheme)
        {
            mDialogBoxRoot = mHUDUnitObj;
            mLabel = mHUDUnitObj.transform.FindChild("Dialogbox/Label").GetComponent<UILabel>();
        }
        public override bool SetString(string var)
        {
            if (mDialogBoxRoot == null) return false;

            if (mLabel == null)
                return false;
            // The text is assigned even when empty, so Refrash later sees the cleared label and
            // keeps the bubble hidden.
            if (string.IsNullOrEmpty(var))
                mDialogBoxRoot.gameObject.SetActive(false);
            else
                mDialogBoxRoot.gameObject.SetActive(true);
            mLabel.text = var;
            return true;
        }

        public override void Refrash()
        {
            base.Refrash();
            // Visibility is worked out from the label text on every Refrash, which overrides any
            // SetActive done elsewhere on the bubble root.
            if (!string.IsNullOrEmpty(mLabel.text))
                mDialogBoxRoot.gameObject.SetActive(true);
            else
                mDialogBoxRoot.gameObject.SetActive(false);
        }
    }
}
