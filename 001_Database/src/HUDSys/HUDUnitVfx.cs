/*
 * Shows a visual effect on a HUD unit root, named by the string passed to SetString. Effects load
 * through VFXManager with a callback that parents the loaded object under the root's transform at
 * the root's Top offset, on the UI layer and scaled by 40. Setting an empty string, or releasing
 * the unit, unloads the current effect.
 */
using Object = UnityEngine.Object;
using Common;

namespace HUDSys
{
    internal class HUDUnitVfx : HUDUnit
    {
        /// <summary>
        /// Last requested effect name; SetString compares against it to skip repeat requests.
        /// </summary>
        private string mEffectStr = "";
        VFXffect mEffect = null;
        HUDUnitRoot mRoot = null;
        UnityEngine.Vector3 mVec = UnityEngine.Vector3.zero;

        public HUDUnitVfx(HUDUnitRoot root)
            : base(eHUDUnit.HUD_Unit_Vfx)
        {
            mRoot = root;

            // The Top point of the root's NGUIComposing is used as the effect's local position for
            // every load.
            mVec = mRoot.GetTransform().gameObject.GetComponent<NGUIExtern.NGUIComposing>().Top;
            Singleton<PelroTo.VFXManager>.Instance.LoadVFX<VFXffect>("",
                false, (vfx, arrObj) =>
                {
                    if (vfx == null)
                    {
                        return;
                    }
                    // With no parent in arrObj there is nothing to attach to, so the loaded effect
                    // is unloaded at once.
                    if (arrObj[0] == null)
                    {
                        Singleton<PelroTo.VFXManager>.Instance.Unload(vfx);
                    }
                    else
                    {
                        mEffect = vfx;
                        Common.UnityUtils.SetLayerRecursively(vfx.transform, PelroTo.LayerUtils.UI);
                        vfx.transform.parent = arrObj[0] as UnityEngine.Transform;
                        vfx.transform.localScale = new UnityEngine.Vector3(40, 40, 40);
                        vfx.transform.localPosition = (UnityEngine.Vector3)arrObj[1];
                    }
                }, mRoot.GetTransform(), mVec);
        }

        public override void Release()
        {
            base.Release();

            if (mEffect != null)
            {
                Singleton<PelroTo.VFXManager>.Instance.Unload(mEffect);
                mEffect = null;
            }
        }

        public override bool SetString(string var)
        {
            // Returns false for an unchanged name so callers can tell nothing was done; an empty
            // name unloads, any other starts a new load.
            if (mEffectStr == var)
            {
                return false;
            }

            mEffectStr = var;
            if (string.IsNullOrEmpty(var))
            {
                if (mEffect != null)
                {
                    Singleton<PelroTo.VFXManager>.Instance.Unload(mEffect);
                    mEffect = null;
                }
            }
            else
            {
                RefrashEffect();
            }

            return true;
        }



        /// <summary>
        /// Reports only the HUDPic element as contained in this unit.
        /// </summary>
        public override bool ContainElement(eHUDElement element)
        {
            if (element == eHUDElement.HUDPic)
            {
                return true;
            }

            return false;
        }


        void RefrashEffect()
        {
            Singleton<PelroTo.VFXManager>.Instance.LoadVFX<VFXffect>(mEffectStr,
            false, (vfx, arrObj) =>
            {
                if (vfx == null)
                {
                    return;
                }
                if (arrObj[0] == null)
                {
                    Singleton<PelroTo.VFXManager>.Instance.Unload(vfx);
                }
                else
                {
                    // The previous effect is unloaded only when a different object arrives, so an
                    // instance that is already current is kept.
                    if (mEffect != null && mEffect != vfx)
                    {
                        Singleton<PelroTo.VFXManager>.Instance.Unload(mEffect);
                    }
                    mEffect = vfx;
                    Common.UnityUtils.SetLayerRecursively(vfx.transform, PelroTo.LayerUtils.UI);
                    vfx.transform.parent = arrObj[0] as UnityEngine.Transform;
                    vfx.transform.localScale = new UnityEngine.Vector3(40, 40, 40);
                    vfx.transform.localPosition = (UnityEngine.Vector3)arrObj[1];
                }
            }, mRoot.GetTransform(), mVec);
        }
    }
}
