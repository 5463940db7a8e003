/*
 * Tracks the ids of visual effects played for one owner transform, and looks each one up in
 * VFXManager.Instance by id whenever its state is needed. The Play overloads load an effect
 * synchronously, put it on or at the owner (or a given transform), start it and record its id.
 * Stop, StopAll and StopAllBinded unload effects through the manager; the Separate methods drop
 * ids and, for a single id, unparent the effect. Many methods call Update first, which drops ids
 * whose effect is gone or released, so the order of the ids is not kept.
 */
namespace PelroTo.VFX {
using System;
using System.Collections.Generic;
using UnityEngine;

public class BindVFXContainer {
    Transform m_owner;
    /// <summary>
    /// Removals swap entries toward the end, so the position of an id in this list means nothing.
    /// </summary>
    List<uint> m_vfxIds = new List<uint> ();

    public Transform owner {
        get { return m_owner; }
        set { m_owner = value; }
    }

    /// <summary>
    /// Switching to a different owner, null included, unloads every tracked effect first; binding
    /// the same owner again keeps them.
    /// </summary>
    public void Bind (Transform owner) {
        if (m_owner != owner) {
            StopAll ();
        }
        m_owner = owner;
    }

    /// <summary>
    /// Returns a new list of ids whose effect still exists and is not in the Release state, so
    /// callers can keep it while the container changes.
    /// </summary>
    public List<uint> GetAliveList () {
        List<uint> list = new List<uint> ();
        Update ();
        VFXManager vfxManager = VFXManager.Instance;
        for (int i = 0; i < m_vfxIds.Count; i++) {
            var vfx = vfxManager.Get (m_vfxIds[i]);
            if (vfx != null && vfx.state != VFXState.Release) {
                list.Add (m_vfxIds[i]);
            }
        }
        return list;
    }

    public List<uint> GetPlayingList () {
        List<uint> list = new List<uint> ();
        Update ();
        VFXManager vfxManager = VFXManager.Instance;
        for (int i = 0; i < m_vfxIds.Count; i++) {
            if(vfxManager.Get(m_vfxIds[i]).state == VFXState.Running) {
                list.Add(m_vfxIds[i]);
            }
        }
        return list;
    }

    /// <summary>
    /// Prunes in place and returns the remaining count. A dead id is swapped with the last
    /// unchecked entry, end shrinks, and i steps back so the id swapped in is checked too; all dead
    /// ids end up in the tail, which one RemoveRange removes. Example: [A,B,C] with B released
    /// becomes [A,C,B] with end 1, then RemoveRange(2,1) leaves [A,C].
    /// </summary>
    public int Update () {
        if (m_vfxIds.Count > 0) {
            VFXManager vfxManager = VFXManager.Instance;
            int end = m_vfxIds.Count - 1;
            int removeNum = 0;
            for (int i = 0; i <= end; i++) {
                var vfx = vfxManager.Get (m_vfxIds[i]);
                if (vfx == null || vfx.state == VFXState.Release) {
                    if (end != i) {
                        uint tempid = m_vfxIds[end];
                        m_vfxIds[end] = m_vfxIds[i];
                        m_vfxIds[i] = tempid;
                    }
                    end--;
                    i--;
                    removeNum++;
                }
            }
            if (removeNum > 0) {
                m_vfxIds.RemoveRange (m_vfxIds.Count - removeNum, removeNum);
            }
        }
        return m_vfxIds.Count;
    }

    /// <summary>
    /// 设置当前绑定的特效id
    /// </summary>
    /// <param name="owner">绑定的对象</param>
    /// <param name="ids">绑定的特效id列表</param>
    /// <param name="oRemains">不能绑的特效id列表</param>
    public int SetVFXIds (Transform owner, List<uint> ids, List<uint> oRemains = null) {
        // For each id whose effect exists: if FindParent matches the effect's transform against
        // the owner argument, the name of the effect's current parent is searched under m_owner; a
        // match adopts the id, moves the effect there and resets it, while no match finishes the
        // effect and clears its parent. Effects that fail FindParent are added to oRemains when it
        // is given, then finished and unparented.
        int count = 0;
        VFXManager vfxManager = VFXManager.Instance;
        for (int i = 0; i < ids.Count; i++) {
            var id = ids[i];
            var vfx = vfxManager.Get (id);
            if (vfx != null) {
                Transform parentTransform = null;
                var trans = vfx.transform;
                if (null != Common.UnityUtils.FindParent (trans, owner)) {
                    var name = trans.parent != null ? trans.parent.name : string.Empty;
                    parentTransform = Common.UnityUtils.SearchHierarchy (m_owner, name);
                    if (parentTransform != null) {
                        m_vfxIds.Add (id);
                    } else {
                        vfx.Finish (true);
                    }
                } else {
                    if (oRemains != null) {
                        oRemains.Add (id);
                    }
                    vfx.Finish(true);
                }
                if (parentTransform != null) {
                    trans.parent = parentTransform;
                    Common.UnityUtils.Reset (trans);
                } else {
                    trans.parent = null;
                }
            }
        }

        return count;

    }

    /// <summary>
    /// Ids whose effect has a parent are returned and no longer tracked, ids of unparented effects
    /// stay, and ids with no effect are dropped from both; transforms are left as they are. Returns
    /// null when nothing was tracked.
    /// </summary>
    public List<uint> SeparateAllBindedVFXIds () {
        List<uint> removeList = null;
        if (m_vfxIds.Count > 0) {
            VFXManager vfxManager = VFXManager.Instance;
            List<uint> newList = new List<uint> ();
            removeList = new List<uint> ();
            for (int i = 0, c = m_vfxIds.Count; i < c; i++) {
                uint id = m_vfxIds[i];
                VFXBase vfx = vfxManager.Get (id);
                if (vfx != null) {
                    if (vfx.transform.parent != null) {
                        removeList.Add (id);
                    } else {
                        newList.Add (id);
                    }
                }
            }
            m_vfxIds = newList;
            Update ();
        }
        return removeList;
    }

    /// <summary>
    /// Constant-time removal: the entry at index trades places with the last one, which is then
    /// removed.
    /// </summary>
    static void RemoveAt (List<uint> list, int index) {
        int end = list.Count - 1;
        if (end != index) {
            uint temp = list[end];
            list[end] = list[index];
            list[index] = temp;
        }
        list.RemoveAt (end);
    }

    /// <summary>
    /// Returns false for unknown ids. A tracked id is dropped when its effect is gone or has a
    /// parent, but only in the second case is the effect unparented and true returned; an id whose
    /// effect has no parent stays tracked and returns false.
    /// </summary>
    public bool SeparateBindedVFXId (uint id) {
        int index = m_vfxIds.IndexOf (id);
        if (index < 0) {
            return false;
        }
        bool separated = false;
        var vfx = VFXManager.Instance.Get (id);
        if (vfx == null || (vfx != null && vfx.transform.parent != null)) {
            RemoveAt(m_vfxIds, index);
            if( vfx != null ) {
                vfx.transform.parent = null;
                separated = true;
            }
        }
        return separated;

    }

    /// <summary>
    /// Unloads only the effects that still have a parent, then Update drops ids whose effect is
    /// missing or released; unparented effects stay tracked.
    /// </summary>
    public void StopAllBinded () {
        if (m_vfxIds.Count > 0) {
            VFXManager vfxManager = VFXManager.Instance;
            if (vfxManager != null) {
                for (int i = 0, c = m_vfxIds.Count; i < c; i++) {
                    uint id = m_vfxIds[i];
                    VFXBase vfx = vfxManager.Get (id);
                    if (vfx != null && vfx.transform.parent != null) {
                        vfxManager.Unload (id);
                    }
                }
                Update ();
            }
        }
    }

    /// <summary>
    /// Unloads when the manager exists and clears the list in either case.
    /// </summary>
    public void StopAll () {
        if (m_vfxIds.Count > 0) {
            VFXManager vfxManager = VFXManager.Instance;
            if (vfxManager != null) {
                for (int i = 0, c = m_vfxIds.Count; i < c; i++) {
                    vfxManager.Unload (m_vfxIds[i]);
                }
            }
            m_vfxIds.Clear ();
        }
    }

    /// <summary>
    /// Returns the effect and its id, or default(T) with id 0 when loading fails or yields id 0.
    /// </summary>
    public T Play<T>(string prefabPath, out uint vfxId, bool bind = false, Transform trans = null, int layer = 0, float speedScale = 1f, float scaleSize = 1, bool withRootPath = true) where T : VFXBase {
        Update ();
        var vfx = VFXManager.Instance.LoadVFXSync<T>(prefabPath, withRootPath);
        if (vfx != null && vfx.id != 0) {
            if (vfx.gameObject.layer != layer) {
                Common.UnityUtils.SetLayerRecursively (vfx.transform, layer);
            }

             if (bind && m_owner != null) {
                 vfx.transform.parent = trans ?? m_owner;
                 vfx.transform.localPosition = Vector3.zero;
                 vfx.transform.localScale = Vector3.one;
                 vfx.transform.localRotation = Quaternion.identity;
             } else {
                 // Unbound, or bound with no owner: the effect sits at the scene root and takes
                 // its transform from trans, or from m_owner when trans is null.
                 vfx.transform.parent = null;
                 Common.UnityUtils.CopyTransformSRT (trans ?? m_owner, vfx.transform);
             }
             // Both branches end here, so any rotation and scale copied above are replaced by
             // identity and one.
             vfx.transform.localRotation = Quaternion.identity;
             vfx.transform.localScale = Vector3.one;
             vfx.SetLODAutomatically ();
             vfx.SetSpeedScale (speedScale);
             vfx.SetScaleSize (scaleSize);
            vfx.Play(true, true, true);
 
             vfxId = vfx.id;
             m_vfxIds.Add (vfx.id);
             return vfx;
        }
        vfxId = 0;
        return default(T);
    }

    /// <summary>
    /// 特效路径，是否绑定在物体身上，绑定转变物体transform
    /// </summary>
    public uint Play(string prefabPath, bool bind = false, Transform trans = null, Vector3? direction = default(Vector3?), int layer = 0, float speedScale = 1f, float scaleSize = 1, Vector3? localPosition = default(Vector3?), bool withRootPath = true) {
        // Same flow as Play<T> for VFXffect, but it returns only the id (0 on failure) and adds a
        // facing direction and a local position override.
        Update ();
        var vfx = VFXManager.Instance.LoadVFXSync<VFXffect> (prefabPath, withRootPath); 
            if (vfx != null && vfx.id != 0) {

             if (vfx.gameObject.layer != layer) {
                 Common.UnityUtils.SetLayerRecursively (vfx.transform, layer);
             }
             if (bind && m_owner != null) {
                 vfx.transform.parent = trans ?? m_owner;
                 vfx.transform.localPosition = Vector3.zero;
                 vfx.transform.localRotation = Quaternion.identity;
             } else {
                 vfx.transform.parent = null;
                 Common.UnityUtils.CopyTransformSRT (trans ?? m_owner, vfx.transform);
             }
             VFXffect effect = vfx.GetComponent<VFXffect> (); 
             // With particle systems, the local x scale left after ResetLossyScale multiplies the
             // size: localScale.x 0.5 and scaleSize 2 give a size of 1.
             if (effect != null && effect.m_particleSystems != null && effect.m_particleSystems.Length > 0) {
                 Common.UnityUtils.ResetLossyScale (vfx.transform);
                 vfx.SetScaleSize (scaleSize * vfx.transform.localScale.x);
             } else {
                 vfx.SetScaleSize (scaleSize);
             }
             vfx.SetLODAutomatically ();
             // Sets world rotation after parenting, so it wins over the rotation set above;
             // localPosition below likewise overrides the zero or copied position.
             if (direction != null) {
                 vfx.transform.rotation = Quaternion.LookRotation (direction.Value);
             }
             if (localPosition != null) {
                 vfx.transform.localPosition = localPosition.Value;
             }
             vfx.SetSpeedScale (speedScale);
             vfx.Play(true, true, true);
             m_vfxIds.Add (vfx.id);
 
             return vfx.id;
 
        }
        return 0;

    }

    public bool HasId (uint id) {
        if (m_vfxIds.IndexOf (id) < 0) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns false for 0 or an id already tracked, and true otherwise, even when the manager has
    /// no such effect, in which case nothing is added. A found effect is parented to trans or
    /// m_owner when binding, to m_owner otherwise, and reset.
    /// </summary>
    public bool OwnId (uint id, bool bind = false, Transform trans = null) {
        if (id == 0) {
            return false;
        }
        if (m_vfxIds.IndexOf (id) >= 0) {
            return false;
        }
        var vfx = VFXManager.Instance.Get (id);
        if (vfx != null) {
            m_vfxIds.Add (id);
            if (bind && m_owner != null) {
                vfx.transform.parent = trans ?? m_owner;
            } else {
                vfx.transform.parent = m_owner;
            }
            Common.UnityUtils.Reset(vfx.transform);
            Update ();
        }
        return true;
    }

    /// <summary>
    /// Returns true whenever the id is tracked, but the entry is removed, by swap-with-last, only
    /// when Unload reports success.
    /// </summary>
    public bool Stop (uint id) {
        if (id == 0) {
            return false;
        }
        int index = m_vfxIds.IndexOf (id);
        if (index >= 0) {
            if (VFXManager.Instance.Unload (id) == true) {
                int endID = m_vfxIds.Count - 1;
                if (endID != index) {
                    uint tempid = m_vfxIds[endID];
                    m_vfxIds[endID] = id;
                    m_vfxIds[index] = tempid;
                }
                m_vfxIds.RemoveAt (endID);
            }
            return true;
        }
        return false;
    }

}
}
