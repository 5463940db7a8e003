// The start's engine side as a class, so that the program and the tests run the client the same way:
// it sets the data and resource folders, puts the packed data where streamingAssetsPath expects it,
// starts the stand-in servers (update server at the port of the packed LocalVersion.xml's
// VersionInfoURL, login and game server at the port of the platform's server list), plugs in the
// platform SDK stand-in, builds the first scene's root object (LauncherCenter, RootScript), runs
// frames, and carries out the input commands.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Xml.Linq;
using Selrifen.LauncherForm.Center;
using Selrifen.UpdateForm.Form;
using UnityEngine;

public sealed class Host : IDisposable
{
    public const float Step = 1f / 30f;
    public const string Commands = "commands: click <path> | type <path> <text> | press <path> down|up | wait <seconds> | screen | quit";

    public readonly string repo;
    public readonly UpdateServer.FolderServer updateServer;
    public readonly GameServer.Server gameServer;

    /// <param name="dataFolder">the application's data folder (null: UNITY_DATA_DIR, else unity-data/ here).</param>
    /// <param name="freePorts">run the servers on free ports instead of the ones the settings name (for tests).</param>
    public Host(string dataFolder = null, bool freePorts = false)
    {
        repo = AppContext.BaseDirectory;
        while (repo != null && !File.Exists(Path.Combine(repo, "Client.csproj"))) repo = Path.GetDirectoryName(repo);
        repo = repo ?? Directory.GetCurrentDirectory();

        EngineLoop.DataFolder = dataFolder ?? Environment.GetEnvironmentVariable("UNITY_DATA_DIR") ?? Path.Combine(Directory.GetCurrentDirectory(), "unity-data");
        EngineLoop.ResourcesFolder = Environment.GetEnvironmentVariable("UNITY_RESOURCES_DIR") ?? Path.Combine(repo, "Resources");
        CopyFolder(Path.Combine(repo, "Data", "StreamingAssets"), Application.streamingAssetsPath);

        string localXml = Path.Combine(Application.streamingAssetsPath, "LocalVersion.xml");
        Uri versionUrl = new Uri(XDocument.Load(localXml).Root.Element("VersionInfoURL").Value);
        int updatePort = freePorts ? FreePort() : versionUrl.Port;
        if (updatePort != versionUrl.Port)
            File.WriteAllText(localXml, File.ReadAllText(localXml).Replace(versionUrl.Authority, versionUrl.Host + ":" + updatePort));
        updateServer = new UpdateServer.FolderServer(Path.Combine(repo, "Data", "UpdateServer"), updatePort);
        updateServer.Start();

        // The login server listens where the platform's server list points; with free ports the list is rewritten to it.
        string sdkSettings = Environment.GetEnvironmentVariable("PLATFORM_SDK_SETTINGS") ?? Path.Combine(AppContext.BaseDirectory, "PlatformSdk.json");
        JsonObject sdk = JsonNode.Parse(File.ReadAllText(sdkSettings)).AsObject();
        JsonNode entry = sdk["serverList"]["data"]["list"][0];
        gameServer = new GameServer.Server(Environment.GetEnvironmentVariable("GAME_SERVER_SETTINGS"), freePorts ? 0 : int.Parse(entry["port"].ToString()),
            Path.Combine(EngineLoop.DataFolder, "GameServer", "state.json"));
        if (freePorts)
            foreach (GameServer.Line line in gameServer.lines) line.port = 0;
        gameServer.Start();
        if (freePorts)
        {
            entry["port"] = gameServer.loginPort.ToString();
            sdkSettings = Path.Combine(EngineLoop.DataFolder, "PlatformSdk.json");
            File.WriteAllText(sdkSettings, sdk.ToJsonString());
        }
        PlatformSdk.AndroidPlatformSdk.Install(sdkSettings);

        GameObject root = new GameObject("UIRoot");
        root.layer = 5;
        root.AddComponent<UIRoot>();
        root.AddComponent<LauncherCenter>();
        root.AddComponent<RootScript>();
    }

    static int FreePort()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    /// <summary>One frame: the SDK's callbacks, the game server's requests, then the engine's frame.</summary>
    public void Frame()
    {
        PlatformSdk.AndroidPlatformSdk.DeliverMessages();
        gameServer.Pump(Step);
        EngineLoop.RunFrame(Step);
    }

    /// <summary>Runs frames in real time (the servers answer over real sockets) until the condition holds or the time is up.</summary>
    public bool RunUntil(Func<bool> done, float seconds)
    {
        System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        double next = 0;
        while (!(done != null && done()) && clock.Elapsed.TotalSeconds < seconds && !EngineLoop.quitRequested)
        {
            Frame();
            next += Step;
            int sleep = (int)((next - clock.Elapsed.TotalSeconds) * 1000);
            if (sleep > 0) System.Threading.Thread.Sleep(sleep);
        }
        return done != null && done();
    }

    /// <summary>Carries out an input command other than wait and quit; returns what it prints.</summary>
    public string Command(string line)
    {
        string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return string.Empty;
        StringBuilder output = new StringBuilder();
        if (words[0] == "screen") return Screen();
        if (words[0] == "click" && words.Length >= 2)
            Find(words[1], output)?.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        else if (words[0] == "press" && words.Length == 3 && (words[2] == "down" || words[2] == "up"))
            Find(words[1], output)?.SendMessage("OnPress", words[2] == "down", SendMessageOptions.DontRequireReceiver);
        else if (words[0] == "type" && words.Length >= 2)
        {
            GameObject go = Find(words[1], output);
            UIInput field = go?.GetComponent<UIInput>();
            if (field != null) field.value = words.Length == 3 ? words[2] : string.Empty;
            else if (go != null) output.AppendLine("no input field: " + words[1]);
        }
        else output.AppendLine(Commands);
        return output.ToString();
    }

    static GameObject Find(string path, StringBuilder output)
    {
        GameObject go = GameObject.Find(path);
        if (go == null) output.AppendLine("no object: " + path);
        return go;
    }

    /// <summary>
    /// The active root objects, then the active panels (UIScene objects, and the children of a UI
    /// root that hold the client's own components) with the text of their visible labels.
    /// </summary>
    public static string Screen()
    {
        Transform[] roots = UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).ToArray();
        StringBuilder text = new StringBuilder("roots: " + string.Join(", ", roots.Select(t => t.name)) + "\n");
        foreach (Transform root in roots)
            Walk(root, root.GetComponent<UIRoot>() != null, null, text);
        return text.ToString();
    }

    static void Walk(Transform node, bool underUIRoot, Transform panel, StringBuilder text)
    {
        if (!node.gameObject.activeInHierarchy) return;
        bool isPanel = node.GetComponent<UIScene>() != null
            || (underUIRoot && node.parent != null && node.parent.GetComponent<UIRoot>() != null && node.GetComponent<UICanvas>() == null
                && node.GetComponents<MonoBehaviour>().Any(c => c.GetType().Assembly == typeof(UIScene).Assembly));
        if (isPanel)
        {
            panel = node;
            text.Append(PathOf(node, null)).Append('\n');
        }
        UILabel label = node.GetComponent<UILabel>();
        if (panel != null && label != null && label.isVisible && !string.IsNullOrEmpty(label.text))
            text.Append("  ").Append(PathOf(node, panel)).Append(": ").Append(label.text.Replace("\n", " ")).Append('\n');
        for (int i = 0; i < node.childCount; i++) Walk(node.GetChild(i), underUIRoot, panel, text);
    }

    static string PathOf(Transform node, Transform above)
    {
        string path = node.name;
        for (Transform t = node.parent; t != null && t != above; t = t.parent) path = t.name + "/" + path;
        return path;
    }

    static void CopyFolder(string from, string to)
    {
        foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
        {
            string target = Path.Combine(to, Path.GetRelativePath(from, file));
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(file, target, true);
        }
    }

    /// <summary>The quit frame (OnApplicationQuit, PlayerPrefs saved), then the servers stop.</summary>
    public void Dispose()
    {
        EngineLoop.RunFrame(Step);
        gameServer.Stop();
        updateServer.Stop();
    }
}
