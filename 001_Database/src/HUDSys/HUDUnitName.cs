/*
 * Name label above a character, with a background sprite child whose width follows the text.
 * Colours come from the scheme through HUDUnitColorLib, and the outline is the text colour scaled
 * by mColorValue. The scheme's OnChangeAction re-applies them when the scheme changes.
 */
using UnityEngine;

namespace HUDSys
{
    /// <summary>
    /// 玩家血条上方姓名单元
    /// </summary>
    internal class HUDUnitName : HUDUnit
    {
        private UILabel mLabel;
        private UISprite mBack;
        private float mColorValue = 0.3f;

        public HUDUnitName(HUDUnitScheme scheme)
            : base(eHUDUnit.Name, scheme)
        {
            // The label is on the root object and the background is its first child, the reverse
            // of HUDUnitBossName.
            mLabel = mHUDUnitObj.GetComponent<UILabel>();
            mBack = mHUDUnitObj.transform.GetChild(0).GetComponent<UISprite>();
            mBack.gameObject.SetActive(true);
            if (mScheme != null)
            {
                mScheme.OnChangeAction = (() =>
                {
                    mLabel.color = HUDConstVariable.HUDUnitColorLib[mScheme.UnityColor];
                    // Outline colour is each channel times 0.3 with alpha 1; for example, white
                    // text gives a (0.3, 0.3, 0.3, 1) outline.
                    mLabel.effectColor = new Color(mLabel.color.r * mColorValue, mLabel.color.g * mColorValue, mLabel.color.b * mColorValue, 1);
                });
                //★非玩家角色隐藏姓名条背景
                if (mScheme.HUDDataType != eHUDDataType.Player && mBack != null)
                {
                    mBack.gameObject.SetActive(false);
                }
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
            // Uses the scheme colour, not the color argument, so mScheme must be non-null here.
            mLabel.color = HUDConstVariable.HUDUnitColorLib[mScheme.UnityColor];
            // Adds 50 units of padding: a 120-wide label gives a 170-wide background. The width is
            // set even when the background is hidden for non-players.
            mBack.width = mLabel.width + 50;
            mLabel.effectColor = new Color(mLabel.color.r * mColorValue, mLabel.color.g * mColorValue, mLabel.color.b * mColorValue, 1);
            return true;
        }
        /// <summary>
        /// Changes only the text colour; the outline keeps the colour last derived from the scheme.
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
