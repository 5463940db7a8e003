/*
 * Shows the world-war buff stack count as "x" followed by the number, and hides the unit at zero.
 */
using UnityEngine;

namespace HUDSys
{
    /// <summary>
    /// 世界战Buff层数
    /// </summary>
    internal class HUDUnitWorldWarBuff : HUDUnit
    {
        private UILabel mBuffNum;
        private HUDUnitRoot mHUDUnitRoot;
        public HUDUnitWorldWarBuff(HUDUnitScheme scheme, HUDUnitRoot root)
            : base(eHUDUnit.WorldWarBuff, scheme)
        {
            mHUDUnitRoot = root;
            // Starts hidden so no count is shown until SetInt receives a non-zero value.
            mHUDUnitObj.SetActive(false);
            mBuffNum = mHUDUnitObj.transform.FindChild("BuffNum").gameObject.GetComponent<UILabel>();
        }

        public override bool SetInt(int var)
        {
            // Zero hides the unit but still returns true. Any other value, negatives included, is
            // shown, so -1 displays as "x-1".
            if (var == 0)
            {
                mHUDUnitObj.SetActive(false);
                mHUDUnitRoot.Composing();
                return true;
            }

            mHUDUnitObj.SetActive(true);
            mBuffNum.text = "x" + var;
            // Recomposes the root in both branches so sibling units shift when the count appears
            // or disappears.
            mHUDUnitRoot.Composing();
            return true;
        }
    }
}
