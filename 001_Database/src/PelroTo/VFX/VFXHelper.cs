/*
 * Static helpers that play effects on an entity, at a named slot transform or the entity root,
 * through the entity's vfxPlayer. Each play path first picks a LOD, either from an override or
 * from GetLOD; when it is not Default, a placeholder prefab path without the root prefix replaces
 * the requested one. Single-slot calls go through PlayVFX, multi-slot calls loop over them, and
 * missile calls use PlayMissileVFX. AsyncPlayEntitySlotVFX loads a path that is not pooled before
 * it runs a queued action.
 */
namespace PelroTo.VFX {
using System;
using System.Collections.Generic;
using UnityEngine;

internal static class VFXHelper {
    public class AsyncPlayInfo {
        public uint vfxAsyncGUID = 0;
        public Action doPlay = null;
        /// <summary>
        /// Zeroes the GUID and replaces the pending action; Cancel passes null, so a load that
        /// completes later runs nothing.
        /// </summary>
        public void Reset(Action action) {
            if (vfxAsyncGUID > 0) {
                vfxAsyncGUID = 0;
            }
            doPlay = action;
        }
        public void Cancel() {
            Reset(null);
        }
    }

    /// <summary>
    /// Returns Default for every entity, so in GetLOD the global player effect level decides
    /// whenever its value is higher.
    /// </summary>
    public static ModelLODLevel GetSelfLOD(Entity entity) {
        return ModelLODLevel.Default;
    }

    /// <summary>
    /// Takes the numerically larger of the entity's own level and the global playerEffectLODLevel.
    /// </summary>
    public static ModelLODLevel GetLOD(Entity entity) {
        return (ModelLODLevel)Math.Max((int)GetSelfLOD(entity), (int)PelnoTra.ModelPathMan.playerEffectLODLevel);
    }

    /// <summary>
    /// Collapses any level to either Hide or Default.
    /// </summary>
    public static ModelLODLevel GetForceLOD(Entity entity) {
        ModelLODLevel lod = GetLOD(entity);
        return ModelLODLevel.Hide == lod ? ModelLODLevel.Hide : ModelLODLevel.Default;
    }

    /// <summary>
    /// Invalid input gives an empty path, Hide and false. Otherwise fullPath is the fixed-up path
    /// to load (the placeholder when the LOD is not Default), and the result says whether the pool
    /// already holds it.
    /// </summary>
    public static bool IsEntityReadyToUseVFX(Entity entity, string path, out string fullPath, out ModelLODLevel lod) {
        if (string.IsNullOrEmpty(path) || entity == null || entity.transform == null) {
            fullPath = string.Empty;
            lod = ModelLODLevel.Hide;
            return false;
        }

        lod = GetLOD(entity);
        string usedPath = path;
        bool withRootPath = true;
        if (lod != ModelLODLevel.Default) {
            withRootPath = false;
            usedPath = "Default/PlaceHolder/PlaceHolder_VFXffect";
        }
        fullPath = VFXManager.FixPath(usedPath, withRootPath);
        return VFXManager.Instance.ExistsInPoolWithFullPath(fullPath);
    }

    private static bool PlayVFX(Entity entity, string realPath, string slot, out uint vfxId,
        bool bind = false, Vector3? direction = default(Vector3?), float speedScale = 1f, float scaleSize = 1,
        ModelLODLevel lodOverride = ModelLODLevel.None) {
        // A path of "0" is treated as no effect.
        if (string.IsNullOrEmpty(realPath) || entity == null || entity.transform == null || realPath == "0") {
            vfxId = 0;
            return vfxId != 0;
        }

        ModelLODLevel lod;
        if (lodOverride == ModelLODLevel.None) {
            lod = GetLOD(entity);
        } else {
            lod = lodOverride;
        }
        bool withRootPath = true;
        string usedPath = realPath;
        if (lod != ModelLODLevel.Default) {
            withRootPath = false;
            usedPath = "Default/PlaceHolder/PlaceHolder_VFXffect";
        }

        // An empty slot name, or a slot that cannot be found, falls back to the entity's root
        // transform.
        Transform trans = entity.transform;
        if (!string.IsNullOrEmpty(slot)) {
            trans = SlotTool.GetSlotTransform(entity.transBodyInfoCacheRoot, slot);
        }
        if (trans == null) {
            trans = entity.transform;
        }

        // The effect takes the layer of the transform it attaches to or is placed at.
        vfxId = entity.vfxPlayer.Play(usedPath, bind, trans, direction, trans.gameObject.layer, speedScale, scaleSize, null, withRootPath);

        return vfxId != 0;
    }

    /// <summary>
    /// Returns default(T) and id 0 on invalid input, otherwise the result of the generic Play.
    /// </summary>
    private static T PlayMissileVFX<T>(Entity entity, string realPath, string slot, out uint vfxId,
        bool bind = false, float speedScale = 1f, float scaleSize = 1,
        ModelLODLevel lodOverride = ModelLODLevel.None) where T : VFXBase {
        if (string.IsNullOrEmpty(realPath) || entity == null || entity.transform == null) {
            vfxId = 0;
            return default(T);
        }

        ModelLODLevel lod;
        if (lodOverride == ModelLODLevel.None) {
            lod = GetLOD(entity);
        } else {
            lod = lodOverride;
        }
        bool withRootPath = true;
        string usedPath = realPath;
        if (lod != ModelLODLevel.Default) {
            withRootPath = false;
            // The placeholder is picked by exact type, so a subclass of VFXMissile gets the plain
            // effect placeholder.
            System.Type type = typeof(T);
            if (type == typeof(VFXMissile)) {
                usedPath = "Default/PlaceHolder/PlaceHolder_VFXMissile";
            } else if (type == typeof(VFXEffectTraction)) {
                usedPath = "Default/PlaceHolder/PlaceHolder_VFXEffectTraction";
            } else {
                usedPath = "Default/PlaceHolder/PlaceHolder_VFXffect";
            }
        }

        Transform trans = entity.transform;
        if (!string.IsNullOrEmpty(slot)) {
            trans = SlotTool.GetSlotTransform(entity.transBodyInfoCacheRoot, slot);
        }
        if (trans == null) {
            trans = entity.transform;
        }

        return entity.vfxPlayer.player.Play<T>(usedPath, out vfxId, bind, trans, trans.gameObject.layer, speedScale, scaleSize, withRootPath);
    }

    /// <summary>
    /// True only when every slot played and there was at least one slot; a null or empty array
    /// returns false and adds nothing.
    /// </summary>
    public static bool PlayEntitySlotsVFX(Entity entity, string prefabPath, SlotTool.Slot[] slots, ref List<uint> vfxIds,
        bool bind = false, Vector3? direction = default(Vector3?), float speedScale = 1f, float scaleSize = 1,
        ModelLODLevel lodOverride = ModelLODLevel.None) {
        int count = 0;
        int total = 0;
        if (slots != null) {
            total = slots.Length;
            for (int i = 0; i < slots.Length; i++) {
                uint vfxId = 0;
                // Failed slots still append id 0, so vfxIds keeps one entry per slot.
                count += PlayEntitySlotVFX(entity, prefabPath, slots[i], out vfxId, bind, direction, speedScale, scaleSize, lodOverride) ? 1 : 0;
                vfxIds.Add(vfxId);
            }
        }
        return count == total && count > 0;
    }

    /// <summary>
    /// Same as the array overload, taking slot names.
    /// </summary>
    public static bool PlayEntitySlotsVFX(Entity entity, string prefabPath, List<string> slots, ref List<uint> vfxIds,
        bool bind = false, Vector3? direction = default(Vector3?), float speedScale = 1f, float scaleSize = 1,
        ModelLODLevel lodOverride = ModelLODLevel.None) {
        int count = 0;
        int total = 0;
        if (slots != null) {
            total = slots.Count;
            for (int i = 0; i < total; i++) {
                uint vfxId = 0;
                count += PlayEntitySlotVFX(entity, prefabPath, slots[i], out vfxId, bind, direction, speedScale, scaleSize, lodOverride) ? 1 : 0;
                vfxIds.Add(vfxId);
            }
        }
        return count == total && count > 0;
    }

    public static bool PlayEntitySlotVFX(Entity entity, string prefabPath, string slot, out uint vfxId,
        bool bind = false, Vector3? direction = default(Vector3?), float speedScale = 1f, float scaleSize = 1,
        ModelLODLevel lodOverride = ModelLODLevel.None) {
        return PlayVFX(entity, prefabPath, slot, out vfxId, bind, direction, speedScale, scaleSize, lodOverride);
    }

    /// <summary>
    /// Converts the slot to its name and plays it the way the string overload does.
    /// </summary>
    public static bool PlayEntitySlotVFX(Entity entity, string prefabPath, SlotTool.Slot slot, out uint vfxId,
        bool bind = false, Vector3? direction = default(Vector3?), float speedScale = 1f, float scaleSize = 1,
        ModelLODLevel lodOverride = ModelLODLevel.None) {
        return PlayVFX(entity, prefabPath, SlotTool.GetSlotName(slot), out vfxId, bind, direction, speedScale, scaleSize, lodOverride);
    }

    /// <summary>
    /// A pooled path runs doPlay at once and then clears it. Otherwise, unless the LOD is Hide, the
    /// path is loaded and the callback finishes the loaded instance before it runs doPlay. Invalid
    /// input yields Hide, so doPlay never runs.
    /// </summary>
    public static void AsyncPlayEntitySlotVFX(Entity entity, string prefabPath, AsyncPlayInfo playInfo) {
        ModelLODLevel lod;
        string fullPath;
        if (IsEntityReadyToUseVFX(entity, prefabPath, out fullPath, out lod)) {
            playInfo.vfxAsyncGUID = 0;
            if (playInfo.doPlay != null) {
                playInfo.doPlay();
                playInfo.doPlay = null;
            }
        } else if (lod != ModelLODLevel.Hide){
            VFXManager.Instance.LoadVFX<VFXffect>(fullPath, false, (vfx, arr) => {
                if (vfx != null) {
                    vfx.Finish(false);
                }
                // doPlay is read only when the load completes, so a Cancel before then stops it.
                if (playInfo.doPlay != null) {
                    playInfo.doPlay();
                    playInfo.doPlay = null;
                }
            });
            playInfo.vfxAsyncGUID = 0;
        }
    }

    /// <summary>
    /// vfxId is 0 when nothing was played.
    /// </summary>
    public static T PlayEntitySlotMissile<T>(Entity entity, string prefabPath, string slot, out uint vfxId,
            bool bind = false, float speedScale = 1f, float scaleSize = 1,
            ModelLODLevel lodOverride = ModelLODLevel.None) where T : VFXBase {
        return PlayMissileVFX<T>(entity, prefabPath, slot, out vfxId, bind, speedScale, scaleSize, lodOverride);
    }
}
}
