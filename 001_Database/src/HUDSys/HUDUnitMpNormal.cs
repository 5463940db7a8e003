/*
 * Mana bar that sets the fillAmount of the sprite on child "MBar" directly, without a progress-bar
 * component.
 */
using UnityEngine;

namespace HUDSys
{
    /// <summary>
    /// 角色扣内力单元
    /// </summary>
    internal class HUDUnitMpNormal : HUDUnit
    {
        private UISprite mSprite;
        public HUDUnitMpNormal(HUDUnitScheme scheme)
            : base(eHUDUnit.Mp, scheme)
        {
            mSprite = mHUDUnitObj.transform.FindChild("MBar").gameObject.GetComponent<UISprite>();
        }

        public override bool SetFloat(float var)
        {
            if (mSprite == null)
                return false;
            // Only 0..1 is accepted; for example 0.5 fills half the sprite, while -0.1 returns
            // false and leaves the fill as it was.
            if (var > 1 || var < 0)
            {
                return false;
            }
            mSprite.fillAmount = var;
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
