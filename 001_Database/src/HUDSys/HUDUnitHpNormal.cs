/*
 * Health bar: the fill is driven through the UIProgressBar on child "Back", and the colour is set
 * on the sprite at "Back/Lifebar".
 */
using UnityEngine;

namespace HUDSys
{
    /// <summary>
    /// 角色扣血单元
    /// </summary>
    internal class HUDUnitHpNormal : HUDUnit
    {
        private UISprite mSprite;
        private UIProgressBar mPBar;
        public HUDUnitHpNormal(HUDUnitScheme scheme)
            : base(eHUDUnit.Hp, scheme)
        {
            mSprite = mHUDUnitObj.transform.FindChild("Back/Lifebar").gameObject.GetComponent<UISprite>();
            mPBar = mHUDUnitObj.transform.FindChild("Back").gameObject.GetComponent<UIProgressBar>();
        }

        public override bool SetFloat(float var)
        {
            if (mSprite == null)
                return false;
            // Values outside 0..1 are rejected and leave the bar unchanged: 0.25 shows a quarter,
            // while 1.2 returns false.
            if (var > 1 || var < 0)
            {
                return false;
            }
            mPBar.value = var;
            return true;
        }
        public override bool SetColor(eHUDUnitColor color)
        {
            if (mSprite == null)
                return false;
            mSprite.color = HUDConstVariable.HUDUnitColorLib[color];
            return true;
        }
    }
}
