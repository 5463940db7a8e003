/*
 * Each test gets a reset loop and a fresh temporary folder, which also serves as the resources
 * folder, so Resources.Load finds the JSON prefab the cutscene test writes there. The
 * GameObjectPool singleton is destroyed and created again, so pools from an earlier test never
 * carry over. The Lua test shares whatever Lua state is already running and only closes it if it
 * opened it itself.
 */
using System.IO;
using Common;
using UnityEngine;
using Xunit;

// The outside libraries as the project's own classes use them: GameObjectPool over PoolManager,
// a cutscene with the project's move action, a Lua call through UniLuax, Navigator's path search
// and the launcher's server list JSON.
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
        // Destroy comes first so Create builds new pools rather than reusing the old singleton.
        Singleton<GameObjectPool>.Destroy();
        Singleton<GameObjectPool>.Create();
    }

    [Fact]
    public void GameObjectPoolMakesEachNamedPoolOnceUnderItsHolderNode()
    {
        SpawnPool role = GameObjectPool.rolePool;

        // The static rolePool and GetPool("Role") return the same pool, and each named pool is a
        // different object.
        Assert.Same(role, Singleton<GameObjectPool>.Instance.GetPool("Role"));
        Assert.NotSame(role, GameObjectPool.vfxPool);
        // Pools hang under a "[GameObjectPool]" holder, which itself sits under Root.root.
        Assert.Equal("[GameObjectPool]", role.transform.parent.name);
        Assert.Same(Root.root, role.transform.parent.parent);
    }

    [Fact]
    public void CutscenePlaysTheProjectsMoveToActionToItsEndAndRaisesFinished()
    {
        // A one-second cutscene whose track group drives the Hero child, named by "@Hero". It
        // holds one move action that runs from 0 to 0.5 s toward (4, 0, 2).
        File.WriteAllText(Path.Combine(EngineLoop.ResourcesFolder, "Scene.prefab"),
            "{\"name\":\"Scene\",\"components\":[{\"type\":\"CinemaDirector.Cutscene\",\"fields\":{\"duration\":1.0}}],\"children\":[" +
            "{\"name\":\"Hero\"}," +
            "{\"name\":\"Group\",\"components\":[{\"type\":\"LCharacterTrackGroup\",\"fields\":{\"Character\":\"@Hero\"}}],\"children\":[" +
            "{\"name\":\"Track\",\"components\":[{\"type\":\"CinemaDirector.TimelineTrack\"}],\"children\":[" +
            "{\"name\":\"Move\",\"components\":[{\"type\":\"LCharacterMoveToAction\",\"fields\":{\"firetime\":0.0,\"duration\":0.5,\"target\":[4,0,2]}}]}]}]}]}");
        GameObject scene = (GameObject)Object.Instantiate(Resources.Load("Scene"));
        scene.SetActive(true);
        CinemaDirector.Cutscene cutscene = scene.GetComponent<CinemaDirector.Cutscene>();
        bool finished = false;
        cutscene.CutsceneFinished += delegate { finished = true; };

        cutscene.Play();
        EngineLoop.RunFrame(0.25f);
        // Traced: the first 0.25 s frame is half of the 0.5 s move, so Hero has gone half of the
        // way from the origin, to (2, 0, 1).
        Assert.Equal(new Vector3(2, 0, 1), scene.transform.Find("Hero").localPosition);
        // Four more frames bring the time to 1.25 s, past the 1.0 s duration, so the cutscene
        // finishes with Hero at the target.
        for (int i = 0; i < 4; i++)
            EngineLoop.RunFrame(0.25f);

        Assert.True(finished);
        Assert.Equal(new Vector3(4, 0, 2), scene.transform.Find("Hero").localPosition);
    }

    [Fact]
    public void LuaTinkerCallsAFunctionThatLuaTaskerLoaded()
    {
        // The client starts Lua once (ClientProxy); when the play host has run, its state is used.
        bool own = UniLuax.LuaTasker.Initialize();
        Assert.NotNull(UniLuax.LuaTasker.GetLuaMainThread());
        try
        {
            Assert.Equal(UniLuax.LuaTasker.ResultCode.OK, UniLuax.LuaTasker.RunStringOnMainThread("_G.area = function(w, h) return w * h + 1 end"));
            // Traced: area(3, 4) is 3 * 4 + 1 = 13.
            Assert.Equal(13, UniLuax.LuaTinker.RCall<int, int, int>(UniLuax.LuaTasker.GetLuaMainThread(), "area", 3, 4));
        }
        finally
        {
            // Closed only when this test opened it, so a Lua state started elsewhere stays up.
            if (own) UniLuax.LuaTasker.Uninitialize();
        }
    }

    // A path file (the layout PathGridData.Load reads) of 5 by 5 unit cells, walled in column 2 from row 0 to row 3.
    static PathGridData WalledGrid()
    {
        MemoryStream stream = new MemoryStream();
        BinaryWriter w = new BinaryWriter(stream);
        w.Write(PathGridData.TAG);
        w.Write(PathGridData.Version);
        w.Write(0); w.Write(0);
        w.Write(new byte[60]);
        w.Write(0); w.Write(5); w.Write(5); w.Write(1f);
        w.Write(0f); w.Write(0f); w.Write(0f); w.Write(float.MinValue); w.Write(float.MaxValue);
        // data is where the blocks begin, just past the ten ints written next (40 bytes). The
        // first five values line up with the starts of the blocks written below and the last five
        // with their lengths; the -1 and 0 pair marks a block that is absent.
        int data = (int)stream.Position + 40;
        foreach (int value in new[] { data, data + 25, data + 125, -1, data + 150, 25, 100, 25, 0, 25 })
            w.Write(value);
        for (int cell = 0; cell < 25; cell++)
            w.Write(cell % 5 == 2 && cell / 5 < 4 ? (byte)0 : (byte)1);
        w.Write(new byte[100]);
        w.Write(new byte[25]);
        w.Write(new byte[25]);
        stream.Position = 0;
        PathGridData grid = new PathGridData();
        Assert.True(grid.Load(new BinaryReader(stream)));
        return grid;
    }

    [Fact]
    public void NavigatorFindsAPathAroundAWall()
    {
        PelroTo.Navigator navigator = new PelroTo.Navigator();
        navigator.Initialize(null);
        Assert.True(navigator.SetPathData(WalledGrid()));

        System.Collections.Generic.List<Vector2> path = navigator.GetPath(new Vector2(0.5f, 0.5f), new Vector2(4.5f, 0.5f));

        Assert.NotNull(path);
        Assert.Equal(new Vector2(4.5f, 0.5f), path[path.Count - 1]);
        // The wall shuts off the direct way, so the path must go round through row 4 and has a
        // point with y at least 4.
        Assert.Contains(path, p => p.y >= 4f);
        // The target lies in a walled cell, so no path is returned.
        Assert.Null(navigator.GetPath(new Vector2(0.5f, 0.5f), new Vector2(2.5f, 0.5f)));
    }

    [Fact]
    public void ServerListLauncherParsesTheDownloadedListAndReadsItsAnnouncement()
    {
        GameLauncher.ServerListLauncher launcher = new GameLauncher.ServerListLauncher();

        // The data list is empty, yet the read still succeeds. The escaped quotes in the
        // announcement come back as plain quotes.
        launcher.ReadDownLoadedServerListText("{\"error_code\":\"P1111\",\"announcement\":{\"content\":\"Open at \\\"ten\\\"\"},\"data\":{\"list\":[]}}");

        Assert.True(launcher.readServerListSuccessed);
        Assert.Equal("Open at \"ten\"", launcher.ReadAnnouncementNoticeInfo());
    }
}
