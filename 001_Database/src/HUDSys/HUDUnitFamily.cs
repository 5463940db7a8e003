/*
 * Draws a unit's family name in the overhead HUD as "<name>" on a background sprite sized to the
 * text, and hides itself when the name is empty. Every show or hide asks the HUD root to re-lay
 * out its units.
 */
using UnityEngine;
using Object = UnityEngine.Object;
using System;

namespace HUDSys
{
    class HUDUnitFamily : HUDUnit
    {
        private UISprite mBack = null;
        private UILabel mLabel = null;
        /// <summary>
        /// The effect color is the label color scaled by this factor with full alpha; e.g. white
        /// gives (0.3, 0.3, 0.3, 1).
        /// </summary>
        private float mColorValue = 0.3f;
        HUDUnitRoot mUnitObjectRoot = null;
        public HUDUnitFamily(HUDUnitScheme scheme,HUDUnitRoot mRoot)
            : base(eHUDUnit.HUD_Unit_Family, scheme)
        {
            mUnitObjectRoot = mRoot;
            mHUDUnitObj.SetActive(false);

            mLabel = mHUDUnitObj.GetComponentInChildren<UILabel>();

            // The background is the label's first child and stays active; visibility is driven by
            // the unit object instead.
            mBack = mLabel.transform.GetChild(0).GetComponent<UISprite>();
            mBack.gameObject.SetActive(true);

            if (mScheme != null)
            {
                mScheme.OnChangeAction = () => 
                {
                    mLabel.color = HUDConstVariable.HUDUnitColorLib[mScheme.UnityColor];
                    mLabel.effectColor = new Color(mLabel.color.r * mColorValue,
                        mLabel.color.g * mColorValue, 
                        mLabel.color.b * mColorValue, 1);
                };
            }
        }


        public override bool SetString(string var)
        {
            if (string.IsNullOrEmpty(var))
            {
                mHUDUnitObj.SetActive(false);
                mUnitObjectRoot.Composing();
                return false;
            }
            else
            {
                mHUDUnitObj.SetActive(true);

                mLabel.text = string.Format("<{0}>", var);
                mLabel.color = HUDConstVariable.HUDUnitColorLib[mScheme.UnityColor];
                mLabel.effectColor = new Color(mLabel.color.r * mColorValue,
                    mLabel.color.g * mColorValue,
                    mLabel.color.b * mColorValue, 1);


                // Sizing the label pixel-perfect first makes its width match the new text, so the
                // background becomes that width plus 30, e.g. 100 gives 130.
                mLabel.MakePixelPerfect();

                mBack.width = mLabel.width + 30;

                mUnitObjectRoot.Composing();
            }
            return true;
        }
    }
}
