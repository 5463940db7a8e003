/*
 * Plays click-to-move markers at tapped positions, keeping at most five alive in a fixed ring of
 * effect ids.
 */
using UnityEngine;

using PelroTo;
using Common;
using System;

namespace PelnoTra.VFX
{
	// 点击移动关于点击特效的部分
	public static class MoveTouch
	{
		private const string VFX_TOUCH_YES = "other/vfx_26_2";
		private const string VFX_TOUCH_NO = "other/vfx_26_2";

		private const uint MAX_COUNT = 5;

		static private uint[] m_clickEffectIds;
		static uint m_curIndex = 0;


		static MoveTouch()
		{
			m_clickEffectIds = new uint[MAX_COUNT];
			System.Array.ForEach(m_clickEffectIds, v => v = 0);
		}

        public static void Play(Vector3 pos, bool yes = true, Quaternion? rot = null)
		{
			// Unloads whatever occupies the slot before reusing it, so the sixth click replaces
			// the first.
			VFXManager.Instance.Unload(m_clickEffectIds[m_curIndex]);
            m_clickEffectIds[m_curIndex] = VFXManager.Instance.PlayAt(yes ? VFX_TOUCH_YES : VFX_TOUCH_NO, pos, LayerUtils.SceneObject);
            m_curIndex++;
			if (m_curIndex == MAX_COUNT)
				m_curIndex = 0;
		}

		public static void StopAll()
		{
			m_curIndex = 0;
			for(uint i = 0; i < MAX_COUNT; ++i)
				VFXManager.Instance.Unload(m_clickEffectIds[i]);
		}
	}
}
