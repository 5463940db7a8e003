/*
 * Lists which HUD units one kind of entity gets. It holds a name, an eHUDDataType, a Hide flag and
 * an ordered list with at most one HUDUnitScheme per eHUDUnit. Add enforces that uniqueness, and
 * GetUnitScheme and ContainUnit look units up by type. SplitScheme moves one unit out into a
 * scheme of its own. ConvertToNew pushes another scheme's unit settings into this scheme's units
 * through their hooks.
 */
namespace HUDSys
{
    using System.Collections.Generic;
    using UnityEngine;

    public class HUDObjectScheme
    {
        private eHUDDataType mDataType;
        private string mName = "";
        private List<HUDUnitScheme> mUnitSchemeList = new List<HUDUnitScheme>();

        public HUDObjectScheme(string name, eHUDDataType dataType)
        {
            this.mName = name;
            this.mDataType = dataType;
            this.Hide = false;
        }

        public bool Add(HUDUnitScheme unitScheme)
        {
            // A unit scheme whose type is already present is refused, and false is returned; the
            // existing entry is kept.
            if (this.mUnitSchemeList.Find(item => item.UnityType == unitScheme.UnityType) == null)
            {
                this.mUnitSchemeList.Add(unitScheme);
                return true;
            }
            return false;
        }

        public bool ContainUnit(eHUDUnit unitType)
        {
            return this.mUnitSchemeList.Find(item => item.UnityType == unitType) != null;
        }

        public void ConvertToNew(HUDObjectScheme objectScheme)
        {
            // Does nothing when the source is null, or when HUDBase.IsOnlyOneHaveTarget is true
            // for Player, Pet or NPC with these two data types. Otherwise, each local unit whose
            // type is also in the source gets SetUnitSchemeAction with the source's unit and then
            // OnChangeAction. Units missing from the source, or without a SetUnitSchemeAction, are
            // left alone.
            if (objectScheme != null && !HUDBase.IsOnlyOneHaveTarget(this.HUDDataType, objectScheme.HUDDataType, eHUDDataType.Player) && !HUDBase.IsOnlyOneHaveTarget(this.HUDDataType, objectScheme.HUDDataType, eHUDDataType.Pet) && !HUDBase.IsOnlyOneHaveTarget(this.HUDDataType, objectScheme.HUDDataType, eHUDDataType.NPC))
            {
                foreach (HUDUnitScheme scheme in this.mUnitSchemeList)
                {
                    HUDUnitScheme unitScheme = objectScheme.GetUnitScheme(scheme.UnityType);
                    if ((unitScheme != null) && (scheme.SetUnitSchemeAction != null))
                    {
                        scheme.SetUnitSchemeAction(unitScheme);
                        if (scheme.OnChangeAction != null)
                        {
                            scheme.OnChangeAction();
                        }
                    }
                }
            }
        }

        public HUDUnitScheme GetUnitScheme(eHUDUnit unitType)
        {
            return this.mUnitSchemeList.Find(item => item.UnityType == unitType);
        }

        public HUDObjectScheme SplitScheme(eHUDUnit unitType)
        {
            if (!this.ContainUnit(unitType))
            {
                return null;
            }
            // The split-off scheme keeps this scheme's name and data type and starts with Hide
            // false. The moved unit leaves this list, so ContainUnit here returns false for that
            // type afterwards.
            HUDObjectScheme objScheme = new HUDObjectScheme(this.mName, this.mDataType);
            HUDUnitScheme item = this.mUnitSchemeList.Find(x => x.UnityType == unitType);
            objScheme.Add(item);
            this.mUnitSchemeList.Remove(item);
            return objScheme;
        }

        public bool Hide { get; set; }

        public List<HUDUnitScheme>.Enumerator DataEnumerator
        {
            get
            {
                return this.mUnitSchemeList.GetEnumerator();
            }
        }

        public string Name
        {
            get
            {
                return this.mName;
            }
        }

        public eHUDDataType HUDDataType
        {
            get
            {
                return this.mDataType;
            }
        }

        /// <summary>
        /// Returns the live list, not a copy. HUDObject.SearchElement walks it in this order.
        /// </summary>
        public List<HUDUnitScheme> UnitScheme
        {
            get
            {
                return this.mUnitSchemeList;
            }
        }
    }
}
