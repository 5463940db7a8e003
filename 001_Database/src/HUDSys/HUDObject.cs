/*
 * Drives one entity's HUD: a HUDUnitRoot plus the HUDUnits built for it from a HUDObjectScheme.
 * Units are created lazily. Each setter calls SearchElement, which returns the unit already
 * showing that element, or builds the first unit in the scheme whose type HUDBase lists as
 * carrying it and adds that unit to the list and the root. Setters return false when no unit can
 * show the element. Hide, HideAllButSth and UnHideAllButSth share two flags, so plain Hide calls
 * are ignored while the one-element view is on.
 */
using Common;
namespace HUDSys
{
    using System.Collections.Generic;
    using UnityEngine;

    internal class HUDObject
    {
        /// <summary>
        /// Set when the last HideAllButSth actually took effect. UnHideAllButSth acts only when it
        /// is set, and passes it as the hide value for the root.
        /// </summary>
        private bool mIsbeHidebyHideFunc;
        /// <summary>
        /// While this is set, Hide(bool) does nothing, so only UnHideAllButSth ends the one-element
        /// view.
        /// </summary>
        private bool mHideAllButSth;
        private HUDObjectScheme mScheme;
        private HUDUnitRoot mRoot;
        /// <summary>
        /// Units created so far, in creation order. SearchElement returns the first of them that
        /// contains the requested element.
        /// </summary>
        private List<HUDUnit> mUnitList = new List<HUDUnit>();

        public HUDObject(HUDObjectScheme scheme, bool isStatic = true)
        {
            this.mRoot = new HUDUnitRoot(scheme, isStatic);
            this.mScheme = scheme;
        }

        /// <summary>
        /// Maps a unit scheme's type to its concrete unit class. Title, Combat, WorldWarBuff, VFX
        /// and AcceptTeamName units are also given the root. Any type not listed in the switch
        /// yields null.
        /// </summary>
        private HUDUnit CreateUnit(HUDUnitScheme scheme)
        {
            HUDUnit unit = null;
            switch (scheme.UnityType)
            {
                case eHUDUnit.Name:
                    unit = new HUDUnitName(scheme);
                    break;

                case eHUDUnit.HpLine:
                    unit = new HUDUnitHpNormal(scheme);
                    break;

                case eHUDUnit.MpLine:
                    unit = new HUDUnitMpNormal(scheme);
                    break;

                case eHUDUnit.Title:
                    unit = new HUDUnitTitle(scheme, this.mRoot);
                    break;

                case eHUDUnit.Talk:
                    unit = new HUDUnitPliz(scheme);
                    break;

                case eHUDUnit.DialogBox:
                    unit = new HUDUnitDialogBox(scheme);
                    break;

                case eHUDUnit.Combat:
                    unit = new HUDUnitCombatStreamer(this.mRoot, scheme);
                    break;

                case eHUDUnit.WorldWarBuff:
                    unit = new HUDUnitWorldWarBuff(scheme, this.mRoot);
                    break;

                case eHUDUnit.VFX:
                    unit = new HUDUnitVfx(this.mRoot);
                    break;

                case eHUDUnit.AcceptTeamName:
                    unit = new HUDUnitFamily(scheme, this.mRoot);
                    break;

                case eHUDUnit.BossName:
                    unit = new HUDUnitBossName(scheme);
                    break;
            }
            return unit;
        }

        public void HideAllButSth(eHUDElement element)
        {
            // Acts only when the root is currently hidden or this is already in force: it shows the
            // root but keeps only the units holding the element visible. Otherwise nothing changes.
            this.mIsbeHidebyHideFunc = this.mHideAllButSth || this.mRoot.IsHide();
            if (this.mIsbeHidebyHideFunc)
            {
                this.mRoot.Hide(false);
                // Called before the loop so the unit for the kept element exists and is left
                // visible. Units created later by other setters never pass through HideSpecial
                // here.
                this.SearchElement(element);
                using (List<HUDUnit>.Enumerator enumerator = this.mUnitList.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        HUDUnit hudUnit = enumerator.Current;
                        if (!hudUnit.ContainElement(element))
                        {
                            hudUnit.HideSpecial(true);
                        }
                        else
                        {
                            hudUnit.HideSpecial(false);
                        }
                    }
                }
                this.mHideAllButSth = true;
            }
        }

        public void HideUnit(eHUDElement element)
        {
            HUDUnit unit = this.SearchElement(element);
            if (unit != null)
            {
                unit.Hide(true);
            }
        }

        public void Refrash()
        {
            this.mRoot.Refrash();
        }

        public void Release()
        {
            // After this, mRoot is null. SetLocation and SetName check for that, and the unit list
            // starts empty again.
            this.mRoot.Release();
            this.mUnitList.Clear();
            this.mRoot = null;
        }

        /// <summary>
        /// A two-stage lookup that creates at most one unit per call. It first scans existing units
        /// in list order. Failing that, it walks the scheme's unit schemes in their add order and
        /// builds a unit for the first type whose HUDBase element list contains the element, so
        /// when two types carry the same element, the earlier one wins. Example: in the default
        /// enemyPlayer scheme, an element carried only by Combat passes over HpLine, Name,
        /// AcceptTeamName, Title and Talk, and the Combat unit is created.
        /// </summary>
        protected HUDUnit SearchElement(eHUDElement element)
        {
            HUDUnit unit = null;
            for (int i = 0; i < this.mUnitList.Count; i++)
            {
                if (this.mUnitList[i].ContainElement(element))
                {
                    unit = this.mUnitList[i];
                    break;
                }
            }
            if (unit == null)
            {
                foreach (HUDUnitScheme scheme in this.mScheme.UnitScheme)
                {
                    List<eHUDElement> list = Singleton<HUDBase>.Instance.QueryUnitElement(scheme.UnityType);
                    if (list == null)
                    {
                        break;
                    }
                    bool hasElement = false;
                    for (int j = 0; j < list.Count; j++)
                    {
                        if (list[j] == element)
                        {
                            hasElement = true;
                            break;
                        }
                    }
                    if (hasElement)
                    {
                        unit = this.CreateUnit(scheme);
                        if (scheme == null)
                        {
                            break;
                        }
                        this.mUnitList.Add(unit);
                        this.mRoot.AddChild(unit, this.mScheme);
                        break;
                    }
                }
            }
            return unit;
        }

        /// <summary>
        /// Every setter follows this pattern. It returns true once a unit for the element exists or
        /// has just been created, and false when no unit type in the scheme carries the element.
        /// </summary>
        public virtual bool SetFloat(float var, eHUDElement element)
        {
            HUDUnit unit = this.SearchElement(element);
            if (unit != null)
            {
                unit.SetFloat(var);
                return true;
            }
            return false;
        }

        public virtual bool SetInt(int var, eHUDElement element)
        {
            HUDUnit unit = this.SearchElement(element);
            if (unit != null)
            {
                unit.SetInt(var);
                return true;
            }
            return false;
        }

        public void SetLocation(UnityEngine.Vector3 uiLocation)
        {
            if (this.mRoot != null)
            {
                this.mRoot.SetLocation(uiLocation);
            }
        }

        public void SetName(string name)
        {
            if (this.mRoot != null)
            {
                this.mRoot.SetName(name);
            }
        }

        public virtual bool SetSprite(string spriteName, eHUDElement element)
        {
            HUDUnit unit = this.SearchElement(element);
            if (unit != null)
            {
                unit.SetSprite(spriteName);
                return true;
            }
            return false;
        }

        public virtual bool SetSprites(List<string> spritesName, eHUDElement element)
        {
            HUDUnit unit = this.SearchElement(element);
            if (unit != null)
            {
                unit.SetSprites(spritesName);
                // Among the setters, only this one asks the root to call Composing after the
                // unit's content changes.
                this.mRoot.Composing();
                return true;
            }
            return false;
        }

        public virtual bool SetString(string var, eHUDElement element)
        {
            HUDUnit unit = this.SearchElement(element);
            if (unit != null)
            {
                unit.SetString(var);
                return true;
            }
            return false;
        }

        public virtual bool SetString(string var, UnityEngine.Color color, eHUDElement element)
        {
            HUDUnit unit = this.SearchElement(element);
            if (unit != null)
            {
                unit.SetString(var, color);
                return true;
            }
            return false;
        }

        public virtual bool SetString(string var, UnityEngine.Color color, eHUDCombatMsgType combatType)
        {
            // Always looks up the Combat element, whatever element other calls use; combatType is
            // passed on to the unit.
            HUDUnit unit = this.SearchElement(eHUDElement.Combat);
            if (unit != null)
            {
                unit.SetString(var, color, combatType);
                return true;
            }
            return false;
        }

        public virtual bool SetTexture(UnityEngine.Texture texture, eHUDElement element)
        {
            HUDUnit unit = this.SearchElement(element);
            if (unit != null)
            {
                unit.SetTexture(texture);
                return true;
            }
            return false;
        }

        public void Hide(bool isHide)
        {
            // Ignored while the one-element view is on, so a plain Hide cannot override what
            // HideAllButSth set up.
            if (!this.mHideAllButSth)
            {
                this.mRoot.Hide(isHide);
            }
        }

        public void UnHideAllButSth(eHUDElement element)
        {
            // Example: the root was hidden, and HideAllButSth(e) showed it with only e's unit
            // visible. Here the root is hidden again, because the flag is true inside this branch,
            // and every unit gets ShowSpecial. The flag itself is not cleared, so a repeated call
            // does the same again.
            if (this.mIsbeHidebyHideFunc)
            {
                this.mRoot.Hide(this.mIsbeHidebyHideFunc);
                this.SearchElement(element);
                using (List<HUDUnit>.Enumerator enumerator = this.mUnitList.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        enumerator.Current.ShowSpecial();
                    }
                }
                this.mHideAllButSth = false;
            }
        }

        public HUDObjectScheme Scheme
        {
            get
            {
                return this.mScheme;
            }
        }
    }
}
