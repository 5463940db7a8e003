/*
 * Each test builds a GameObject, adds one of the project's components, and runs frames to see what
 * the component does at each point of its life. The constructor gives every test a reset loop and
 * its own temporary folder.
 */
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
        // Awake runs inside AddComponent, so Instance is set before any frame has run.
        Assert.Same(manager, MobileMovieManager.Instance);

        EngineLoop.RunFrame(0.1f);
        Object.Destroy(go);
        // Destroy is deferred: Instance stays set until the next frame ends.
        Assert.Same(manager, MobileMovieManager.Instance);
        EngineLoop.RunFrame(0.1f);

        Assert.Null(MobileMovieManager.Instance);
        // The engine's overloaded == reports a destroyed object as null, though the test still
        // holds the reference.
        Assert.True(manager == null);
    }

    [Fact]
    public void FrameAnimationStartsOnItsFirstFrameStepsEachUpdateAndStopsOnceDestroyed()
    {
        GameObject go = new GameObject("anim");
        UIFrameAnimation anim = go.AddComponent<UIFrameAnimation>();
        anim.material = new Material((Shader)null);
        anim.ColNums = 2;
        anim.RowNums = 2;
        anim.FrameFps = 10;
        anim.Width = 64;

        EngineLoop.RunFrame(0.2f);
        Assert.Equal(64, anim.width);
        // Each cell is 1/ColNums by 1/RowNums, 0.5 by 0.5 for this 2 by 2 sheet. The first cell is
        // in the top row, at v 0.5.
        Assert.Equal(new Rect(0f, 0.5f, 0.5f, 0.5f), anim.uvRect);
        EngineLoop.RunFrame(0.2f);
        EngineLoop.RunFrame(0.2f);
        Assert.Equal(new Rect(0.5f, 0.5f, 0.5f, 0.5f), anim.uvRect);

        Object.Destroy(go);
        EngineLoop.RunFrame(0.2f);
        Rect last = anim.uvRect;
        EngineLoop.RunFrame(0.2f);
        // Once destroyed, the component gets no more updates, so uvRect keeps the value the last
        // frame left.
        Assert.Equal(last, anim.uvRect);
        Assert.True(anim == null);
    }
}
