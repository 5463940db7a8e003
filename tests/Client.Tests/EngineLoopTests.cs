using System.IO;
using MMT;
using UnityEngine;
using Xunit;

// The engine frame loop driving the project's own MonoBehaviours: Awake, Start, per-frame updates, Destroy.
[Collection("Engine")]
public class EngineLoopTests
{
    public EngineLoopTests()
    {
        EngineLoop.Reset();
        string folder = Path.Combine(Path.GetTempPath(), "engine-loop-tests-" + Path.GetRandomFileName());
        Directory.CreateDirectory(folder);
        EngineLoop.DataFolder = folder;
        EngineLoop.ResourcesFolder = folder;
    }

    [Fact]
    public void AwakeRegistersTheMovieManagerAndDestroyClearsItAtTheEndOfTheFrame()
    {
        GameObject go = new GameObject("movies");
        MobileMovieManager manager = go.AddComponent<MobileMovieManager>();
        Assert.Same(manager, MobileMovieManager.Instance);

        EngineLoop.RunFrame(0.1f);
        Object.Destroy(go);
        Assert.Same(manager, MobileMovieManager.Instance);
        EngineLoop.RunFrame(0.1f);

        Assert.Null(MobileMovieManager.Instance);
        Assert.True(manager == null);
    }

    [Fact]
    public void BethelMoveFollowsItsCurveFromStartAndStopsOnceDestroyed()
    {
        GameObject target = new GameObject("target");
        GameObject mover = new GameObject("mover");
        int arrivals = 0;
        BethelMove move = mover.AddComponent<BethelMove>();
        move.InitBethelMove(target, Vector3.zero, new Vector3(0, 5, 0), new Vector3(10, 5, 0), new Vector3(10, 0, 0), 1f, () => arrivals++);

        EngineLoop.RunFrame(0.5f);
        EngineLoop.RunFrame(0.5f);
        Assert.InRange(target.transform.position.x, 0.01f, 5f);
        for (int i = 0; i < 3; i++) EngineLoop.RunFrame(0.5f);
        Assert.Equal(1, arrivals);
        Assert.True(target.transform.position.x > 9f);

        Object.Destroy(mover);
        EngineLoop.RunFrame(0.5f);
        move.PlayAgain();
        for (int i = 0; i < 4; i++) EngineLoop.RunFrame(0.5f);
        Assert.Equal(1, arrivals);
        Assert.True(move == null);
    }
}
