using System.IO;
using Common;
using UnityEngine;
using Xunit;

// The outside libraries as the project's own classes use them: GameObjectPool over PoolManager.
[Collection("Engine")]
public class PluginsTests
{
    public PluginsTests()
    {
        EngineLoop.Reset();
        string folder = Path.Combine(Path.GetTempPath(), "plugins-tests-" + Path.GetRandomFileName());
        Directory.CreateDirectory(folder);
        EngineLoop.DataFolder = folder;
        EngineLoop.ResourcesFolder = folder;
        Singleton<GameObjectPool>.Destroy();
        Singleton<GameObjectPool>.Create();
    }

    [Fact]
    public void GameObjectPoolMakesEachNamedPoolOnceUnderItsHolderNode()
    {
        SpawnPool role = GameObjectPool.rolePool;

        Assert.Same(role, Singleton<GameObjectPool>.Instance.GetPool("Role"));
        Assert.NotSame(role, GameObjectPool.vfxPool);
        Assert.Equal("[GameObjectPool]", role.transform.parent.name);
        Assert.Same(Root.root, role.transform.parent.parent);
    }
}
