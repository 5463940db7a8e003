/*
 * Pools HUD unit GameObjects built from the templates under HUDPanel's template library.
 * BorrowHUDUnit hands out an idle object of the requested unit type or instantiates one from its
 * template, and RepayHUDUnit parks it back under the cache node. Each pooled object is wrapped
 * with a clock that is armed only while idle. Each Refrash call advances those clocks and destroys
 * idle objects whose clock has fired.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
using Common;

namespace HUDSys
{
    class HUDWarehouse : Singleton<HUDWarehouse>
    {
        private List<HUDObjWrap> mHUDObjWrapHeapUsed = new List<HUDObjWrap>();
        private List<HUDObjWrap> mHUDObjWrapHeapUnUsed = new List<HUDObjWrap>();
        private List<HUDTemplate> mHUDTemplateList = new List<HUDTemplate>();


        public override void Initialize()
        {

        }


        /// <summary>
        /// Walks both lists backwards so RemoveAt doesn't skip entries. Release only destroys
        /// objects already flagged for deletion, but every non-null wrapper is dropped from the
        /// lists. The template list is reset, so the next borrow reloads it.
        /// </summary>
        public override void Uninitialize()
        {
            if (mHUDObjWrapHeapUnUsed.Count != 0)
            {
                for (int i = mHUDObjWrapHeapUnUsed.Count - 1; i >= 0; --i)
                {
                    if(mHUDObjWrapHeapUnUsed[i]!=null)
                    {
                        mHUDObjWrapHeapUnUsed[i].Release();
                        mHUDObjWrapHeapUnUsed.RemoveAt(i);
                    }
                }
            }


            if (mHUDObjWrapHeapUsed.Count != 0)
            {
                for (int i = mHUDObjWrapHeapUsed.Count - 1; i >= 0; --i)
                {
                    if (mHUDObjWrapHeapUsed[i] != null)
                    {
                        mHUDObjWrapHeapUsed[i].Release();
                        mHUDObjWrapHeapUsed.RemoveAt(i);
                    }
                }
            }

            mHUDTemplateList = new List<HUDTemplate>();
        }



        public void Refrash()
        {
            if (mHUDObjWrapHeapUnUsed.Count == 0)
            {
                return;
            }

            // Backwards iteration keeps indices valid after RemoveAt; a wrapper leaves the idle
            // list once its clock has flagged it.
            for (int i = mHUDObjWrapHeapUnUsed.Count - 1; i >= 0; --i)
            {
                if (mHUDObjWrapHeapUnUsed[i] != null)
                {
                    if (mHUDObjWrapHeapUnUsed[i].Refrash())
                    {
                        mHUDObjWrapHeapUnUsed[i].Release();
                        mHUDObjWrapHeapUnUsed.RemoveAt(i);
                    }
                }
            }
        }


        public GameObject BorrowHUDUnit(eHUDUnit unitType)
        {
            GetTemplateLib();

            if (unitType == eHUDUnit.HUD_Unit_NULL)
            {
                return null;
            }

            // The loop reuses an idle wrapper or builds one from the matching template, and drops
            // idle wrappers whose object Unity has destroyed before trying again; with no template
            // for the type it returns null.
            HUDObjWrap objWrap = mHUDObjWrapHeapUnUsed.Find(item => item.mHUDUnitType == unitType);

            while (true)
            {
                if (objWrap == null)
                {
                    // Create
                    HUDTemplate hudTem = mHUDTemplateList.Find(item => item.hudUnitType == unitType);
                    if (hudTem != null)
                    {
                        objWrap = new HUDObjWrap(hudTem);
                    }
                }

                if (objWrap == null)
                {
                    return null;
                }
                else if (objWrap.mHUDObj == null)
                {
                    // 被Destroy
                    mHUDObjWrapHeapUnUsed.Remove(objWrap);
                    objWrap = null;
                }
                else
                {
                    break;
                }
            }

            // Borrow activates the object and stops its idle clock; moving it to the used list
            // lets RepayHUDUnit find it later.
            objWrap.Borrow();
            
            mHUDObjWrapHeapUnUsed.Remove(objWrap);
            mHUDObjWrapHeapUsed.Add(objWrap);

            return objWrap.mHUDObj;
        }



        public void RepayHUDUnit(GameObject hudObject)
        {
            if (hudObject == null)
            {
                return;
            }

            // Only objects that carry a HUDTemplate component and are currently lent out are taken
            // back; anything else is ignored.
            if (hudObject.GetComponent<HUDTemplate>() == null)
            {
                return;
            }

            HUDObjWrap objWrap = mHUDObjWrapHeapUsed.Find(item => item.mHUDObj == hudObject);

            if (objWrap == null)
            {
                return;
            }

            objWrap.Repay();

            mHUDObjWrapHeapUsed.Remove(objWrap);
            mHUDObjWrapHeapUnUsed.Add(objWrap);

        }


        /// <summary>
        /// Returns the element list of the first template of this unit type, or null when none is
        /// loaded; it does not load the library itself.
        /// </summary>
        public List<eHUDElement> QueryElementType(eHUDUnit unit)
        {
            foreach (var item in mHUDTemplateList)
            {
                if (item.hudUnitType == unit)
                {
                    return item.hudElements;
                }
            }

            return null;
        }


        private void GetTemplateLib()
        {
            // Unity's null check on the first entry makes a destroyed template list reload;
            // inactive templates are included because true is passed below.
            if (mHUDTemplateList.Count > 0 && mHUDTemplateList[0] != null)
            {
                return;
            }

            var lib = HUDPanel.Instance().UINodeTemplateLib;

            if (lib == null)
            {
                return;
            }

            var arrLib = lib.GetComponentsInChildren<HUDTemplate>(true);

            mHUDTemplateList = new List<HUDTemplate>(arrLib);
        }


        private class HUDObjWrap
        {
            private bool mIsNeedDeleted = false;
            public GameObject mHUDObj;
            public eHUDUnit mHUDUnitType;
            private Common.CommonHelper.Clocks mClock;
            public HUDObjWrap(HUDTemplate tem)
            {
                GameObject gobj = GameObject.Instantiate(tem.gameObject) as GameObject;

                this.mHUDObj = gobj;
                this.mHUDObj.transform.SetParent(HUDPanel.Instance().UINodeCache);
                this.mHUDObj.transform.localScale = Vector3.one;
                this.mIsNeedDeleted = false;
                this.mHUDUnitType = tem.hudUnitType;

                // The clock gets invalidTime and a callback that flags the wrapper for deletion,
                // and is stopped at once; Repay arms it again, so only idle objects count toward
                // deletion.
                float invalidTime = 10f;
                this.mClock = new Common.CommonHelper.Clocks(invalidTime, true, null, () => this.mIsNeedDeleted = true);
                this.mClock.StopAlarm();
            }


            public void Release()
            {
                if (mIsNeedDeleted == false)
                {
                    return;
                }

                this.mClock = null;
                Object.Destroy(this.mHUDObj);
            }


            public bool Refrash()
            {
                this.mClock.TimesUp(Time.deltaTime);

                return this.mIsNeedDeleted;
            }

            public GameObject Borrow()
            {
                if (mIsNeedDeleted)
                {
                    return null;
                }

                mClock.StopAlarm();

                mHUDObj.SetActive(true);
                return mHUDObj;
            }

            public void Repay()
            {
                // A flagged wrapper is left alone; otherwise the object is parked inactive under
                // the cache node and its idle clock starts.
                if (mIsNeedDeleted)
                {
                    return;
                }

                mHUDObj.transform.SetParent(HUDPanel.Instance().UINodeCache);
                mHUDObj.gameObject.SetActive(false);

                this.mClock.SetAlarm();
            }
        }
    }
}
