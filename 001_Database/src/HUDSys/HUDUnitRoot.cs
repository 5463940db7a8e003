/*
 * Root of one HUD object's unit tree. It borrows a Root-type object, parents it under the HUD
 * panel's immovable or removable display node, and wraps position, name, layout and visibility
 * access for that object.
 */
using UnityEngine;

namespace HUDSys
{
    using HUDSys.NGUIExtern;

    /// <summary>
    /// 任何HUD对象的根单元
    /// </summary>
    internal class HUDUnitRoot : HUDUnit
    {
        private HUDObjectScheme mObjectScheme;

        /// <summary>
        /// Passes no unit scheme to the base; the object-level scheme is kept separately in
        /// mObjectScheme.
        /// </summary>
        public HUDUnitRoot(HUDObjectScheme scheme, bool isStatic = true)
            : base(eHUDUnit.Root, null)
        {
            if (mHUDUnitObj != null)
            {
                // Calling HUDPanel.Instance() here opens the HUD panel if it is not open yet.
                // isStatic true picks ImmovableShow, false picks RemovableShow.
                mHUDUnitObj.transform.SetParent(isStatic ? HUDPanel.Instance().UINodeImmovableShow : HUDPanel.Instance().UINodeRemovableShow);
                mObjectScheme = scheme;
            }
        }

        public void SetLocation(Vector3 location)
        {
            if (mHUDUnitObj != null)
            {
                mHUDUnitObj.transform.position = location;
            }
        }
        public void SetLocalLocation(Vector3 location)
        {
            if (mHUDUnitObj != null)
            {
                mHUDUnitObj.transform.localPosition = location;
            }
        }
        public void SetName(string name)
        {
            if (mHUDUnitObj != null)
            {
                mHUDUnitObj.name = name;
            }
        }

        /// <summary>
        /// With no borrowed object this returns Vector3.zero, which callers cannot tell apart from
        /// a real origin. GetLocalLocation behaves the same way.
        /// </summary>
        public Vector3 GetLocation()
        {
            if (mHUDUnitObj != null)
            {
                return mHUDUnitObj.transform.position;
            }
            return Vector3.zero;
        }
        public Vector3 GetLocalLocation()
        {
            if (mHUDUnitObj != null)
            {
                return mHUDUnitObj.transform.localPosition;
            }
            return Vector3.zero;
        }
        /// <summary>
        /// Unlike the location getters, this has no null check, so an object must have been
        /// borrowed.
        /// </summary>
        public Transform GetTransform()
        {
            return mHUDUnitObj.transform;
        }

        public void Composing()
        {
            if (mHUDUnitObj != null)
            {
                // Assumes the root object already carries an NGUIComposing component; AddChild and
                // AddChildren add it when they first run.
                mHUDUnitObj.GetComponent<NGUIComposing>().Composing();
            }
        }

        /// <summary>
        /// Reports hidden from activeSelf only, so a root whose parent is inactive still reads as
        /// not hidden.
        /// </summary>
        public bool IsHide()
        {
            return !mHUDUnitObj.activeSelf;
        }
    }
}
