/*
 * Singleton that owns a scene node named "[GameObjectPool]" under Common.Root.root and parents the
 * pools it creates beneath it. The static properties cache the "VFX", "Role" and "UI" pools,
 * fetching or creating each one through GetPool on first use. Initialize must run first, because
 * GetPool reparents new pools onto m_node.
 */
using UnityEngine;
using Common;

public class GameObjectPool : Singleton<GameObjectPool>
{
    private static SpawnPool _rolePool;
    private static SpawnPool _uiPool;

    private const string Name = "[GameObjectPool]";
    private GameObject m_node;

    /// <summary>
    /// Resolved on first access and cached in the static _vfxPool.
    /// </summary>
    public static SpawnPool vfxPool
    {
        get
        {
            if(_vfxPool == null)
            {
                _vfxPool = Instance.GetPool("VFX");
            }
            return _vfxPool;
        }
    }

    public static SpawnPool rolePool
    {
        get
        {
            if (_rolePool == null)
            {
                _rolePool = Instance.GetPool("Role");
            }
            return _rolePool;
        }
    }

    public static SpawnPool uiPool
    {
        get
        {
            if (_uiPool == null)
            {
                _uiPool = Instance.GetPool("UI");
            }
            return _uiPool;
        }
    }

    /// <summary>
    /// Reuses an existing PoolManager pool with this name; only a newly created pool is moved under
    /// m_node.
    /// </summary>
    public SpawnPool GetPool(string name)
    {
        SpawnPool pool;
        if (!PoolManager.Pools.TryGetValue(name.ToString(), out pool))
        {
            pool = PoolManager.Pools.Create(name.ToString());
            pool.transform.parent = m_node.transform;
        }
        return pool;
    }

    /// <summary>
    /// Reuses an existing child named "[GameObjectPool]" when there is one, otherwise creates it,
    /// then parents it under Common.Root.root.
    /// </summary>
    public override void Initialize()
    {
        if (m_node == null)
        {
            Transform node = Common.Root.root.FindChild(Name);
            if (node == null)
            {
                GameObject nodeObj = new GameObject(Name);
                node = nodeObj.transform;
            }
            m_node = node.gameObject;
            m_node.transform.parent = Common.Root.root;
        }
    }

    public override void Uninitialize()
    {
        if (m_node != null)
        {
            Object.Destroy(m_node);
            m_node = null;
        }
    }

    private static SpawnPool _vfxPool = null;
}
