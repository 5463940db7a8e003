/*
 * Keeps one BindVFXContainer bound to this object's transform, creates it in Awake and passes play
 * and stop calls on to it. Update ticks the container and disables the component when that tick
 * returns zero. Play sets enabled back to true, so Update runs only while effects are being
 * requested.
 */
using UnityEngine;
using PelroTo;

public class VFXPlayer : MonoBehaviour
{
    PelroTo.VFX.BindVFXContainer m_player;
    void Awake()
    {
        m_player = new PelroTo.VFX.BindVFXContainer();
        m_player.Bind(transform);
    }

    public PelroTo.VFX.BindVFXContainer player
    {
        get { return m_player; }
    }

    public static implicit operator PelroTo.VFX.BindVFXContainer(VFXPlayer _this)
    {
        return _this.m_player;
    }

    public void Rebind()
    {
        // Replaces the container with a new one bound to the current transform.
        if (null != transform)
        {
            m_player = new PelroTo.VFX.BindVFXContainer();
            m_player.Bind(transform);
        }
    }

	public bool SeparateBindedVFXId(uint id)
	{
		return m_player != null && m_player.SeparateBindedVFXId(id);
	}

	public bool Stop(uint id)
	{
		return m_player != null && m_player.Stop(id);
	}

    public void StopAll()
	{
		if (m_player != null)
		{
			m_player.StopAll();
		}
	}


    public void OnEnable()
    {
    }

    public void OnDisable()
    {
    }

    public void StopAllBinded()
    {
        if (m_player != null)
        {
            m_player.StopAllBinded();
        }
    }

    void OnDestroy()
    {
		if (m_player != null)
		{
			// Binded effects are stopped before the reference is dropped; later calls then see
			// null and return false, 0 or do nothing.
			m_player.StopAllBinded();
       		m_player = null;
		}
    }

    void Update()
    {
        // A zero result turns this component off, so Unity skips Update until Play enables it
        // again.
        if (m_player != null && m_player.Update() == 0)
        {
            this.enabled = false;
        }
    }

    public uint Play(
		string prefabPath,
		bool bind = false,
		Transform trans = null,
		Vector3? direction = null,
		int layer = 0,
		float speedScale = 1.0f,
		float scaleSize = 1.0f,
		Vector3? localPosition = null,
        bool withRootPath=true)
    {
        if (m_player != null)
        {
            this.enabled = true;
			return m_player.Play(prefabPath, bind, trans, direction, layer, speedScale, scaleSize, localPosition, withRootPath);
        }
		// 0 is returned when no container exists, for example after OnDestroy.
		return 0;
    }
}
