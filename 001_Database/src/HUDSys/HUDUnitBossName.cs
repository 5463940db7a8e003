/*
 * Boss name plate: a label child in front of a background sprite whose width follows the label.
 * The text colour is the scheme's UnityColor looked up in HUDUnitColorLib, and the outline colour
 * is that colour scaled by mColorValue. The scheme's OnChangeAction re-applies both colours.
 */
using UnityEngine;

namespace HUDSys
{
    /// <summary>
    /// Boss头顶姓名
    /// </summary>
    internal class HUDUnitBossName : HUDUnit
    {
        private UILabel mLabel;
        private UISprite mBack;
        private float mColorValue = 0.3f;

        public HUDUnitBossName(HUDUnitScheme scheme)
            : base(eHUDUnit.BossName, scheme)
        {
            // The background is the root object's UISprite and the label is its first child, the
            // reverse of HUDUnitName's layout.
            mBack = mHUDUnitObj.GetComponent<UISprite>();
            mLabel = mHUDUnitObj.transform.GetChild(0).GetComponent<UILabel>();
            mBack.gameObject.SetActive(true);
            if (mScheme != null)
            {
                mScheme.OnChangeAction = (() =>
                {
                    mLabel.color = HUDConstVariable.HUDUnitColorLib[mScheme.UnityColor];
                    // Darkens each RGB channel to 30% with full alpha: a colour of (1, 0.5, 0)
                    // gives an outline of (0.3, 0.15, 0, 1).
                    mLabel.effectColor = new Color(mLabel.color.r * mColorValue, mLabel.color.g * mColorValue, mLabel.color.b * mColorValue, 1);
                });
            }
        }

        public override bool SetString(string var, Color color)
        {
            if (mLabel == null || mBack == null)
                return false;
            if (string.IsNullOrEmpty(var))
            {
                mLabel.gameObject.SetActive(false);
                return false;
            }
            else
            {
                mLabel.gameObject.SetActive(true);
            }
            mLabel.text = var;
            // The colour comes from the scheme, not from the color argument, so mScheme must be
            // set.
            mLabel.color = HUDConstVariable.HUDUnitColorLib[mScheme.UnityColor];
            // The background gets 197 units of padding beyond the text: a 100-wide label gives a
            // 297-wide background.
            mBack.width = mLabel.width + 197; 
            mLabel.effectColor = new Color(mLabel.color.r * mColorValue, mLabel.color.g * mColorValue, mLabel.color.b * mColorValue, 1);
            return true;
        }
        /// <summary>
        /// Changes only the text colour; the outline keeps the last colour derived from the scheme.
        /// </summary>
        public override bool SetColor(eHUDUnitColor color)
        {
            if (mLabel == null)
                return false;
            mLabel.color = HUDConstVariable.HUDUnitColorLib[color];
            return true;
        }
    }
}
