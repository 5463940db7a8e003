/*
 * Base of every HUD element. The constructor borrows a GameObject of the requested unit type from
 * HUDWarehouse, and Release releases all children first and then repays that object. Units form a
 * tree: AddChild and AddChildren reparent child objects under this one and then run NGUIComposing
 * to lay them out, and Refrash walks down the tree. The setters are virtual no-ops that return
 * false, so a caller can push any value to any unit and learn from the result whether that unit
 * type handles it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace HUDSys
{
    using HUDSys.NGUIExtern;

    /// <summary>
    /// HUD最核心单元
    /// </summary>
    internal class HUDUnit
    {
        /// <summary>
        /// May be null: HUDUnitRoot passes null, and the scheme owner can replace it later through
        /// SetUnitSchemeAction.
        /// </summary>
        protected HUDUnitScheme mScheme;
        protected GameObject mHUDUnitObj;

        /// <summary>
        /// Holds the active state recorded by HideSpecial for ShowSpecial to restore. It starts
        /// true, so ShowSpecial without an earlier HideSpecial activates the object.
        /// </summary>
        private bool mHideSpecialMark = true;

        /// <summary>
        /// Read from the unit's GameObject on the first ContainElement call and cached afterwards.
        /// </summary>
        private HUDTemplate hudTemplate;

        protected List<HUDUnit> mChildrenUnits = new List<HUDUnit>();

        public HUDUnit(eHUDUnit unitType, HUDUnitScheme scheme = null)
        {
            mHUDUnitObj = HUDWarehouse.Instance.BorrowHUDUnit(unitType);
            mScheme = scheme;
            if (mScheme != null)
            {
                // The callback is assigned rather than added, so when several units share one
                // scheme only the last unit built receives scheme replacements.
                mScheme.SetUnitSchemeAction = (unitScheme =>
                {
                    mScheme = unitScheme;
                });
            }
        }

        public virtual void Release()
        {
            if (mChildrenUnits.Count > 0)
            {
                for (int i = 0; i < mChildrenUnits.Count; i++)
                {
                    mChildrenUnits[i].Release();
                }
            }
            // Clearing after the recursive release means a later Release will not release these
            // children again.
            mChildrenUnits.Clear();
            HUDWarehouse.Instance.RepayHUDUnit(mHUDUnitObj);
        }

        /// <summary>
        /// Subclasses override only the setters their widget supports; every other setter keeps
        /// returning false.
        /// </summary>
        public virtual bool SetInt(int var) { return false; }
        public virtual bool SetFloat(float var) { return false; }
        public virtual bool SetString(string var) { return false; }
        public virtual bool SetString(string var, Color color) { return false; }
        public virtual bool SetString(string var, Color color, eHUDCombatMsgType combatMsgType) { return false; }
        public virtual bool SetSprite(string spriteName) { return false; }
        public virtual bool SetSprites(List<string> spritesName) { return false; }
        public virtual bool SetTexture(Texture texture) { return false; }
        public virtual bool SetColor(eHUDUnitColor color) { return false; }

        public void AddChildren(List<HUDUnit> hudUnits)
        {
            if (hudUnits == null)
                return;
            if (hudUnits.Count == 0)
                return;

            for (int i = 0; i < hudUnits.Count; i++)
            {
                // Entries that are null or have no GameObject are not reparented, but the whole
                // list is still appended to mChildrenUnits.
                if (hudUnits[i] != null && hudUnits[i].mHUDUnitObj != null)
                    hudUnits[i].mHUDUnitObj.transform.SetParent(mHUDUnitObj.transform);
            }

            var nguiComposing = mHUDUnitObj.GetComponent<NGUIComposing>();
            if (nguiComposing == null)
                nguiComposing = mHUDUnitObj.AddComponent<NGUIComposing>();

            // Layout runs once, after all children have been reparented, and NGUIComposing is
            // added to the object on first use.
            nguiComposing.Composing();
            mChildrenUnits.AddRange(hudUnits);
        }

        public void AddChild(HUDUnit hudUnit, HUDObjectScheme scheme)
        {
            if (hudUnit == null)
                return;
            if (hudUnit.mHUDUnitObj != null)
                hudUnit.mHUDUnitObj.transform.SetParent(mHUDUnitObj.transform);
            mChildrenUnits.Add(hudUnit);

            int index = 0;
            // Sibling order follows the scheme's UnitScheme order. If children were added as Hp
            // then Name and the scheme lists Name, Hp, Name gets index 0 and Hp index 1; types
            // with no matching child do not use up an index. Every child needs a non-null mScheme
            // for the Find predicate.
            foreach (HUDUnitScheme us in scheme.UnitScheme)
            {
                var child = mChildrenUnits.Find((unit) => { return unit.mScheme.UnityType == us.UnityType; });
                if (child != null)
                {
                    child.mHUDUnitObj.transform.SetSiblingIndex(index);
                    index++;
                }
            }

            var nguiComposing = mHUDUnitObj.GetComponent<NGUIComposing>();
            if (nguiComposing == null)
                nguiComposing = mHUDUnitObj.AddComponent<NGUIComposing>();

            nguiComposing.Composing();
        }

        public virtual bool ContainElement(eHUDElement element)
        {
            if (mHUDUnitObj == null)
            {
                return false;
            }
            // Returns false only when there is no GameObject; after that the result comes from the
            // HUDTemplate on the object.
            if (hudTemplate == null)
            {
                hudTemplate = mHUDUnitObj.GetComponent<HUDTemplate>();
            }
            return hudTemplate.HaveElement(element);
        }

        public virtual void Refrash()
        {
            if (mChildrenUnits.Count > 0)
            {
                for (int i = 0; i < mChildrenUnits.Count; i++)
                {
                    mChildrenUnits[i].Refrash();
                }
            }
        }
        public virtual void Hide(bool isHide)
        {
            if (mHUDUnitObj != null)
            {
                mHUDUnitObj.SetActive(!isHide);
            }
        }
        /// <summary>
        /// Records activeSelf before changing it. Two HideSpecial(true) calls in a row record false
        /// the second time, and ShowSpecial then leaves the object hidden.
        /// </summary>
        public virtual void HideSpecial(bool isHide)
        {
            if (mHUDUnitObj == null)
            {
                return;
            }
            mHideSpecialMark = mHUDUnitObj.activeSelf;
            mHUDUnitObj.SetActive(!isHide);
        }
        public virtual void ShowSpecial()
        {
            if (mHUDUnitObj == null)
            {
                return;
            }
            mHUDUnitObj.SetActive(mHideSpecialMark);
        }
    }
}
