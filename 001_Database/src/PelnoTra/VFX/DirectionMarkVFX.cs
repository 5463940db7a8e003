/*
 * Shows a ring effect bound to a BindVFXContainer. Load stops any earlier ring, sizes the new one
 * from a radius and plays it on the container's owner. Unload stops the ring and destroys any
 * extra range rings, which are two instances of one prefab parented to the transform given at
 * construction.
 */
using UnityEngine;

using PelroTo;
using PelroTo.VFX;
using MapElement;
using Common;
using Network.Messages;

namespace PelnoTra.VFX
{
	public class DirectionMarkVFX
	{
		protected BindVFXContainer			m_player = null;
		protected uint						m_vfxId = 0;

        private GameObject m_bigRangeVfx = null;//自定义 蓝色旋转光圈(大)
        private GameObject m_smallRangeVfx = null;//自定义 蓝色旋转小光圈(小)

        private Transform m_tran;//绑定的父节点

		public DirectionMarkVFX(Transform tran)
		{
			m_tran = tran;
		}

		/// <summary>
		/// Clamps radius to 0.8–1.2 and scales it by 1.25, so the result stays in 1.0–1.5: radius 1
		/// gives 1.25 and radius 2 gives 1.5. A null owner gives 1.0.
		/// </summary>
		public static float GetAlliedRingScale(Transform owner, float radius)
		{
			if (owner == null)
				return 1.0f;

			return Mathf.Clamp(radius, 0.8f, 1.2f) * 1.25f;
		}

		public void Load(BindVFXContainer player, float radius = 1.0f)
		{
			Unload();

			this.m_player = player;
			float ringScale = GetAlliedRingScale(m_player.owner, radius);

            //vfx_26_2特效
			m_vfxId = m_player.Play("other/vfx_26_2", 
											true, m_player.owner, 
											null, LayerUtils.SceneObject, 1.0f, ringScale, null, true);
		}

		public void Unload()
		{
			// Only an active ring is stopped, and the extra rings are destroyed only in that case.
			// Unity's destroyed-object null check then lets AddRangeTran recreate them.
			if (m_vfxId != 0)
			{
                m_player.Stop(m_vfxId);

				m_vfxId = 0;

				if (m_bigRangeVfx != null) GameObject.Destroy(m_bigRangeVfx);
				if (m_smallRangeVfx != null) GameObject.Destroy(m_smallRangeVfx);
			}
			// 需要自己Stop . 因为存储的player是血条上面绑定的归属对象

			this.m_player = null;
		}

        ///亮色光环
        private void AddRangeTran()
        {
            if (m_bigRangeVfx == null)
            {
                var vfx = Resources.Load("VFX/other/vfx_26_20") as GameObject;
                if (vfx != null)
                {
                    m_bigRangeVfx = GameObject.Instantiate(vfx) as GameObject;
					m_bigRangeVfx.transform.parent = m_tran;
					// A Y scale of 0 flattens the ring. The big ring is 6 wide and the small one
					// 1.5, both centred on the parent.
					m_bigRangeVfx.transform.localScale = new Vector3(6, 0, 6);
					m_bigRangeVfx.transform.localPosition = Vector3.zero;
                }
            }

            if (m_smallRangeVfx == null)
            {
                var temp = Resources.Load("VFX/other/vfx_26_20") as GameObject;//小光环
                if (temp != null)
                {
                    m_smallRangeVfx = GameObject.Instantiate(temp) as GameObject;
					m_smallRangeVfx.transform.parent = m_tran;
					m_smallRangeVfx.transform.localScale = new Vector3(1.5f, 0, 1.5f);
					m_smallRangeVfx.transform.localPosition = Vector3.zero;
                }
            }
        }
	}
}
