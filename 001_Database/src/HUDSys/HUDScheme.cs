/*
 * Groups object schemes under a scheme name and keeps a static registry of schemes by name. Both
 * levels refuse duplicates: AddScheme ignores a name that is already registered, and Add rejects
 * null or a same-named object scheme, so the first one added wins. Lookups by eHUDDataType compare
 * with ==, so a combined value such as Player | Self matches only an object scheme built with
 * exactly that value.
 */
namespace HUDSys
{
    using System.Collections.Generic;
    using UnityEngine;

    public class HUDScheme
    {
        /// <summary>
        /// Shared by every HUDScheme; nothing in this class removes entries. GetScheme(string) and
        /// AddScheme search it by name.
        /// </summary>
        private static List<HUDScheme> mHUDSchemeHeap = new List<HUDScheme>();
        private string mName = "";
        private List<HUDObjectScheme> mHUDObjSchemeList = new List<HUDObjectScheme>();

        public HUDScheme(string name)
        {
            this.mName = name;
        }

        public static void AddScheme(HUDScheme scheme)
        {
            if (mHUDSchemeHeap.Find(x => x.Name == scheme.Name) == null)
            {
                mHUDSchemeHeap.Add(scheme);
            }
        }

        public bool Add(HUDObjectScheme objScheme)
        {
            if (objScheme == null)
            {
                return false;
            }
            if (this.mHUDObjSchemeList.Find(item => item.Name == objScheme.Name) == null)
            {
                this.mHUDObjSchemeList.Add(objScheme);
                return true;
            }
            return false;
        }

        public void CancelHideHUDType(eHUDDataType dataType)
        {
            HUDObjectScheme scheme = this.GetScheme(dataType);
            if (scheme != null)
            {
                scheme.Hide = false;
            }
        }

        public void ClearAllHideHUDType()
        {
            foreach (HUDObjectScheme scheme in this.mHUDObjSchemeList)
            {
                scheme.Hide = false;
            }
        }

        public static HUDScheme GetScheme(string schemeName)
        {
            return mHUDSchemeHeap.Find(item => item.Name == schemeName);
        }

        /// <summary>
        /// Returns the first object scheme whose data type equals dataType exactly, or null.
        /// HideHUDType and CancelHideHUDType do nothing when it is null.
        /// </summary>
        public HUDObjectScheme GetScheme(eHUDDataType dataType)
        {
            return this.mHUDObjSchemeList.Find(scheme => scheme.HUDDataType == dataType);
        }

        public void HideHUDType(eHUDDataType dataType)
        {
            HUDObjectScheme scheme = this.GetScheme(dataType);
            if (scheme != null)
            {
                scheme.Hide = true;
            }
        }

        public List<HUDObjectScheme>.Enumerator DataEnumerator
        {
            get
            {
                return this.mHUDObjSchemeList.GetEnumerator();
            }
        }

        public string Name
        {
            get
            {
                return this.mName;
            }
        }
    }
}
