/*
 * Plays touch-feedback effects at world positions from a fixed ring of five effect ids: each Play
 * unloads whatever effect holds the current slot, stores the new id there and moves the index on.
 */
namespace PelroTo.VFX {
using System;
using UnityEngine;

public static class MoveTouch {
    private static uint[] m_clickEffectIds;
    private static uint m_curIndex = 0;
    private const string VFX_TOUCH_YES = "scene/ef_dianji01";
    private const string VFX_TOUCH_NO = "scene/ef_dianji02";
    private const uint MAX_COUNT = 5;

    static MoveTouch () {
        m_clickEffectIds = new uint[MAX_COUNT];
        Array.ForEach (m_clickEffectIds, v => {
            v = 0;
        });
    }

    public static void Play (Vector3 pos, bool yes = true,Quaternion? rot = default(Quaternion?)) {
        VFXManager.Instance.Unload(m_clickEffectIds[m_curIndex]);
        m_clickEffectIds[m_curIndex]= VFXManager.Instance.PlayAt(yes ? VFX_TOUCH_YES : VFX_TOUCH_NO, pos);

        // After the fifth play the index wraps, so the sixth touch replaces the first.
        m_curIndex++;
        if (m_curIndex == MAX_COUNT) {
            m_curIndex = 0;
        }
    }

    public static void StopAll () {
        m_curIndex = 0;
        for (uint i = 0; i < MAX_COUNT; i++) {
            VFXManager.Instance.Unload(m_clickEffectIds[i]);
        }

    }

    }
}
