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
using System.Reflection;
using System.Text;
using System.Text.Json.Nodes;
using System.Xml.Linq;
using Selrifen.LauncherForm.Center;
using Selrifen.UpdateForm.Form;
using UnityEngine;

public sealed class Host : IDisposable
{
    public const float Step = 1f / 30f;
    public const string Commands = "commands: click <path> | press <path> [down|up] | type <path> <text> | submit <path> | drag <x0> <y0> <x1> <y1> <seconds> | tap <path> | wait <seconds> | screen | drop | show <path> | console <command> | quit (press: down and up and a click, or only down or up; submit: Enter in a text field; drop: the game server closes its connections; show: sets a hidden object active, as a developer does in the editor; console: a command typed in ScriptManager's console, printing what it logs; a path starts at a root object or at an open panel's name, a clicked one may hold spaces; name#k is the k-th child of that name)";

    public readonly string repo;
    public readonly UpdateServer.FolderServer updateServer;
    public readonly GameServer.Server gameServer;
    public readonly GameServer.SmsService smsService;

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
        // With free ports the version file points at this start's port, in the packed copy and in the copy an earlier start stored.
        foreach (string xml in new[] { localXml, Path.Combine(Application.persistentDataPath, "StreamingAssets", "LocalVersion.xml") })
            if (updatePort != versionUrl.Port && File.Exists(xml))
                File.WriteAllText(xml, System.Text.RegularExpressions.Regex.Replace(File.ReadAllText(xml), "127\\.0\\.0\\.1:\\d+", "127.0.0.1:" + updatePort));
        // UPDATE_SERVER_DIR names the folder the update stand-in serves (a newer resource version, say); a folder
        // that doesn't exist leaves the update server unreachable.
        string updateFolder = Environment.GetEnvironmentVariable("UPDATE_SERVER_DIR") ?? Path.Combine(repo, "Data", "UpdateServer");
        updateServer = new UpdateServer.FolderServer(updateFolder, updatePort);
        if (Directory.Exists(updateFolder))
            updateServer.Start();

        // The login server listens where the platform's server list points; with free ports the list is rewritten to it.
        string sdkSettings = Environment.GetEnvironmentVariable("PLATFORM_SDK_SETTINGS") ?? Path.Combine(AppContext.BaseDirectory, "PlatformSdk.json");
        JsonObject sdk = JsonNode.Parse(File.ReadAllText(sdkSettings)).AsObject();
        JsonNode entry = sdk["serverList"]["data"]["list"][0];
        gameServer = new GameServer.Server(Environment.GetEnvironmentVariable("GAME_SERVER_SETTINGS"), freePorts ? 0 : int.Parse(entry["port"].ToString()),
            Path.Combine(EngineLoop.DataFolder, "GameServer", "state.json"));
        if (freePorts)
            foreach (GameServer.Line line in gameServer.lines) line.port = FreePort();
        gameServer.Start();
        // The platform's sign-in service (EveData "auth", the phone binding's SMS codes) at its port, or a free one.
        Uri auth = new Uri(sdk["eveData"]["auth"].ToString());
        smsService = new GameServer.SmsService(freePorts ? FreePort() : auth.Port);
        smsService.Start();
        if (freePorts)
        {
            entry["port"] = gameServer.loginPort.ToString();
            sdk["eveData"]["auth"] = smsService.address;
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

    static readonly System.Random s_Ports = new System.Random();

    /// <summary>A port free now, below 32768: the line list carries ports as 16-bit signed numbers.</summary>
    static int FreePort()
    {
        while (true)
        {
            int port = s_Ports.Next(20000, 32000);
            try
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, port);
                probe.Start();
                probe.Stop();
                return port;
            }
            catch (SocketException)
            {
            }
        }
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
        // A click or press comes through the UI's event camera, as NGUI's events do.
        UICamera.current = UICamera.eventHandler;
        UICamera.currentCamera = UICamera.mainCamera;
        if (words[0] == "click" && words.Length >= 2)
            Find(string.Join(" ", words, 1, words.Length - 1), output)?.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        else if (words[0] == "press" && words.Length == 3 && (words[2] == "down" || words[2] == "up"))
            Find(words[1], output)?.SendMessage("OnPress", words[2] == "down", SendMessageOptions.DontRequireReceiver);
        else if (words[0] == "press" && words.Length >= 2)
        {
            // A finger put down on the object and lifted, as NGUI raises it: OnPress(true), OnPress(false), then OnClick.
            GameObject go = Find(words[1], output);
            go?.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
            go?.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
            go?.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        }
        else if (words[0] == "type" && words.Length >= 2)
        {
            GameObject go = Find(words[1], output);
            UIInput field = go?.GetComponent<UIInput>();
            if (field != null) field.value = words.Length == 3 ? words[2] : string.Empty;
            else if (go != null) output.AppendLine("no input field: " + words[1]);
        }
        else if (words[0] == "submit" && words.Length >= 2)
        {
            UIInput field = Find(string.Join(" ", words, 1, words.Length - 1), output)?.GetComponent<UIInput>();
            if (field != null) field.Submit();
        }
        else if (words[0] == "drag" && line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries).Length == 6)
        {
            // A finger on the screen (pixels from the bottom left) moved from one point to another and held there.
            float[] n = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries).Skip(1).Select(w => float.Parse(w, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
            for (int i = 0; i <= 4; i++)
            {
                Input.Finger(true, Vector2.Lerp(new Vector2(n[0], n[1]), new Vector2(n[2], n[3]), i / 4f));
                RunUntil(null, Step);
            }
            RunUntil(null, Math.Max(n[4], Step));
            Input.Finger(false, new Vector2(n[2], n[3]));
        }
        else if (words[0] == "tap" && words.Length >= 2)
        {
            // A finger put down and lifted where the main camera shows the world object (its collider's middle).
            GameObject go = Find(words[1], output);
            Camera camera = Camera.main;
            if (go != null && camera == null) output.AppendLine("no camera");
            else if (go != null)
            {
                Collider body = go.GetComponentInChildren<Collider>();
                Vector3 point = camera.WorldToScreenPoint(body != null ? body.bounds.center : go.transform.position);
                Input.Finger(true, new Vector2(point.x, point.y));
                RunUntil(null, Step);
                Input.Finger(false, new Vector2(point.x, point.y));
            }
        }
        else if (words[0] == "drop")
            gameServer.DropPlayers();
        else if (words[0] == "show" && words.Length >= 2)
            Find(words[1], output)?.SetActive(true);
        else if (words[0] == "console" && words.Length >= 2)
        {
            // The editor's console window: the command joins the history, then runs; what it logs is printed.
            string source = line.Trim().Substring("console".Length).Trim();
            Application.LogCallback print = (text, stack, type) => output.AppendLine(text);
            Application.logMessageReceived += print;
            ScriptManager.sharedInstance.PushCmd(source);
            ScriptManager.sharedInstance.OnConsoleCommand(source);
            Application.logMessageReceived -= print;
        }
        else output.AppendLine(Commands);
        return output.ToString();
    }

    /// <summary>
    /// The object at a path from a root object ("UIRoot/UICanvas/...") or from an open panel's
    /// view by its name ("MainPanel/BottomLeft/System", the newest such panel); a step "name#k"
    /// is the k-th active child of that name (list items share their template's name).
    /// </summary>
    public static GameObject Find(string path, StringBuilder output = null)
    {
        string[] steps = path.Split('/');
        Transform at = null;
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
            if (t.parent == null && t.name == steps[0]) at = t;
        if (at == null)
        {
            int newest = -1;
            foreach (UIScene scene in UnityEngine.Object.FindObjectsOfType<UIScene>())
                if (scene.rootTransform != null && scene.rootTransform.name == steps[0] && scene.sceneId > newest)
                {
                    at = scene.rootTransform;
                    newest = scene.sceneId;
                }
        }
        for (int i = 1; i < steps.Length && at != null; i++)
        {
            string[] step = steps[i].Split('#');
            int k = step.Length > 1 ? int.Parse(step[1]) : 1;
            Transform next = null;
            for (int c = 0; c < at.childCount && next == null; c++)
            {
                Transform child = at.GetChild(c);
                if (child.name == step[0] && (step.Length == 1 || child.gameObject.activeSelf) && --k == 0) next = child;
            }
            at = next;
        }
        if (at == null && output != null) output.AppendLine("no object: " + path);
        return at != null ? at.gameObject : null;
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
        // A number drawn from sprites (the HUD's damage figures): the characters it shows.
        UIArrayTexture figures = node.GetComponent<UIArrayTexture>();
        string shown = figures != null && figures.isVisible ? typeof(UIArrayTexture).GetField("mShowStr", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(figures) as string : null;
        if (panel != null && !string.IsNullOrEmpty(shown))
            text.Append("  ").Append(PathOf(node, panel)).Append(": ").Append(shown).Append('\n');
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
        smsService.Dispose();
    }
}
