// Stand-in for PoolManager (Path-o-logical Games' object pooling), in the form the game's copy
// has it (global namespace, with its additions: settings records, locking the pool list, sweeping
// and trimming unused pools). A SpawnPool keeps one PrefabPool per prefab; spawning reuses a
// despawned instance or instantiates a new one through the engine; despawning deactivates it.
using System.Collections.Generic;
using UnityEngine;

/// <summary>PoolManager.Pools: every SpawnPool by name.</summary>
public static class PoolManager
{
    public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
}

public class SpawnPoolsDict
{
    private readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

    /// <summary>A new pool on its own GameObject named "&lt;name&gt;Pool".</summary>
    public SpawnPool Create(string poolName)
    {
        GameObject owner = new GameObject(poolName + "Pool");
        SpawnPool pool = owner.AddComponent<SpawnPool>();
        pool.poolName = poolName;
        pools[poolName] = pool;
        return pool;
    }

    /// <summary>False also for a pool whose object has been destroyed.</summary>
    public bool TryGetValue(string poolName, out SpawnPool pool)
    {
        if (pools.TryGetValue(poolName, out pool) && pool != null)
        {
            return true;
        }
        pools.Remove(poolName);
        pool = null;
        return false;
    }
}

public class SpawnPool : MonoBehaviour
{
    public string poolName = "";

    /// <summary>Each registered prefab (template) by its name.</summary>
    public readonly Dictionary<string, Transform> prefabs = new Dictionary<string, Transform>();

    private readonly List<PrefabPool> prefabPools = new List<PrefabPool>();
    private int lockDepth = 0;
    private bool trimPending = false;

    /// <summary>Where despawned instances wait: the pool's own transform.</summary>
    public Transform group
    {
        get { return transform; }
    }

    public void CreatePrefabPool(PrefabPool prefabPool)
    {
        prefabPool.spawnPool = this;
        prefabPools.Add(prefabPool);
        prefabs[prefabPool.prefab.name] = prefabPool.prefab;
    }

    /// <summary>
    /// An instance of the prefab, made active under the pool's group. prefabPool is set to the
    /// prefab's pool only when this call created it (so its settings can be filled in).
    /// </summary>
    public Transform Spawn(Transform prefab, ref PrefabPool prefabPool)
    {
        if (prefab == null)
        {
            return null;
        }
        PrefabPool owner = FindPrefabPool(prefab);
        if (owner == null)
        {
            owner = new PrefabPool(prefab);
            CreatePrefabPool(owner);
            prefabPool = owner;
        }
        return owner.SpawnInstance();
    }

    /// <summary>Deactivates the instance and keeps it for the next Spawn of its prefab; an instance of no pool here is destroyed.</summary>
    public void Despawn(Transform instance)
    {
        if (instance == null)
        {
            return;
        }
        foreach (PrefabPool prefabPool in prefabPools)
        {
            if (prefabPool.DespawnInstance(instance))
            {
                return;
            }
        }
        Destroy(instance.gameObject);
    }

    /// <summary>The list of prefab pools, kept unchanged (no trimming) until UnlockPrefabPoolsRef.</summary>
    public List<PrefabPool> LockPrefabPoolsRef()
    {
        lockDepth++;
        return prefabPools;
    }

    public void UnlockPrefabPoolsRef()
    {
        if (lockDepth > 0)
        {
            lockDepth--;
        }
        if (lockDepth == 0 && trimPending)
        {
            TrimUnusedPools();
        }
    }

    private System.Action onTrimmedCallbacks;

    /// <summary>Drops every prefab pool with no instance in use, destroying its waiting instances; waits while the list is locked, then calls onTrimmed.</summary>
    public void TrimUnusedPools(System.Action onTrimmed = null)
    {
        onTrimmedCallbacks += onTrimmed;
        if (lockDepth > 0)
        {
            trimPending = true;
            return;
        }
        trimPending = false;
        for (int i = prefabPools.Count - 1; i >= 0; i--)
        {
            PrefabPool prefabPool = prefabPools[i];
            if (prefabPool.spawnedCount == 0)
            {
                prefabPool.Clear();
                prefabPools.RemoveAt(i);
                prefabs.Remove(prefabPool._prefabName);
            }
        }
        System.Action callbacks = onTrimmedCallbacks;
        onTrimmedCallbacks = null;
        if (callbacks != null)
        {
            callbacks();
        }
    }

    public bool IsTrimingUnusedPools()
    {
        return trimPending;
    }

    private PrefabPool FindPrefabPool(Transform prefab)
    {
        foreach (PrefabPool prefabPool in prefabPools)
        {
            if (prefabPool.prefab == prefab)
            {
                return prefabPool;
            }
        }
        return null;
    }
}

public class PrefabPool
{
    /// <summary>A prefab pool's culling settings, copied by value.</summary>
    public struct Settings
    {
        public bool cullDespawned;
        public int cullAbove;
        public int cullDelay;

        /// <summary>The settings of the given pool, or the defaults when it is null.</summary>
        public Settings(PrefabPool from)
        {
            cullDespawned = from != null && from.cullDespawned;
            cullAbove = from != null ? from.cullAbove : 50;
            cullDelay = from != null ? from.cullDelay : 60;
        }
    }

    public Transform prefab;
    public SpawnPool spawnPool;

    /// <summary>The prefab's name when the pool was made.</summary>
    public string _prefabName;

    /// <summary>Whether Sweep destroys waiting instances beyond cullAbove.</summary>
    public bool cullDespawned = false;
    public int cullAbove = 50;
    public int cullDelay = 60;

    private readonly List<Transform> spawned = new List<Transform>();
    private readonly List<Transform> despawned = new List<Transform>();

    public PrefabPool(Transform prefab)
    {
        this.prefab = prefab;
        _prefabName = prefab.name;
    }

    public string prefabName
    {
        get { return prefab != null ? prefab.name : _prefabName; }
    }

    internal int spawnedCount
    {
        get
        {
            spawned.RemoveAll(t => t == null);
            return spawned.Count;
        }
    }

    public void ApplySettings(Settings settings)
    {
        cullDespawned = settings.cullDespawned;
        cullAbove = settings.cullAbove;
        cullDelay = settings.cullDelay;
    }

    internal Transform SpawnInstance()
    {
        Transform instance = null;
        while (instance == null && despawned.Count > 0)
        {
            instance = despawned[despawned.Count - 1];
            despawned.RemoveAt(despawned.Count - 1);
        }
        if (instance == null)
        {
            instance = Object.Instantiate(prefab);
            instance.name = prefab.name;
        }
        instance.parent = spawnPool.group;
        instance.gameObject.SetActive(true);
        spawned.Add(instance);
        return instance;
    }

    internal bool DespawnInstance(Transform instance)
    {
        if (!spawned.Remove(instance))
        {
            return despawned.Contains(instance);
        }
        instance.gameObject.SetActive(false);
        despawned.Add(instance);
        return true;
    }

    /// <summary>When culling is on, destroys the waiting instances beyond cullAbove.</summary>
    public void Sweep()
    {
        if (!cullDespawned)
        {
            return;
        }
        while (despawned.Count > cullAbove)
        {
            Transform extra = despawned[0];
            despawned.RemoveAt(0);
            if (extra != null)
            {
                Object.Destroy(extra.gameObject);
            }
        }
    }

    internal void Clear()
    {
        foreach (Transform instance in despawned)
        {
            if (instance != null)
            {
                Object.Destroy(instance.gameObject);
            }
        }
        despawned.Clear();
    }
}
