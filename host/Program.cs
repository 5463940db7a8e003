// The start: does the engine's part and no more. It sets the data and resource folders, puts the
// packed data where streamingAssetsPath expects it, starts the update server stand-in at the port
// of the packed LocalVersion.xml's VersionInfoURL, plugs in the platform SDK stand-in, builds the
// first scene's root object (LauncherCenter, RootScript) and runs frames at a steady step until the
// program quits. Standard input is the engine's input and screen:
//   click <object path> | type <object path> <text> | wait <seconds> | screen | quit
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Selrifen.LauncherForm.Center;
using Selrifen.UpdateForm.Form;
using UnityEngine;

static class Program
{
    const float Step = 1f / 30f;
    static TextWriter s_Screen;

    static int Main()
    {
        // The engine's log goes to standard error; standard output is the screen.
        s_Screen = Console.Out;
        Console.SetOut(Console.Error);

        string repo = AppContext.BaseDirectory;
        while (repo != null && !File.Exists(Path.Combine(repo, "Client.csproj"))) repo = Path.GetDirectoryName(repo);
        repo = repo ?? Directory.GetCurrentDirectory();

        EngineLoop.DataFolder = Environment.GetEnvironmentVariable("UNITY_DATA_DIR") ?? Path.Combine(Directory.GetCurrentDirectory(), "unity-data");
        EngineLoop.ResourcesFolder = Environment.GetEnvironmentVariable("UNITY_RESOURCES_DIR") ?? Path.Combine(repo, "Resources");
        CopyFolder(Path.Combine(repo, "Data", "StreamingAssets"), Application.streamingAssetsPath);

        Uri versionUrl = new Uri(XDocument.Load(Path.Combine(Application.streamingAssetsPath, "LocalVersion.xml")).Root.Element("VersionInfoURL").Value);
        UpdateServer.FolderServer server = new UpdateServer.FolderServer(Path.Combine(repo, "Data", "UpdateServer"), versionUrl.Port);
        server.Start();
        PlatformSdk.AndroidPlatformSdk.Install();

        GameObject root = new GameObject("UIRoot");
        root.layer = 5;
        root.AddComponent<UIRoot>();
        root.AddComponent<LauncherCenter>();
        root.AddComponent<RootScript>();

        ConcurrentQueue<string> input = new ConcurrentQueue<string>();
        new Thread(() => { string line; while ((line = Console.In.ReadLine()) != null) input.Enqueue(line); }) { IsBackground = true }.Start();

        Stopwatch clock = Stopwatch.StartNew();
        double next = 0, waitUntil = 0;
        while (!EngineLoop.quitRequested)
        {
            string line;
            while (clock.Elapsed.TotalSeconds >= waitUntil && input.TryDequeue(out line))
            {
                string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0) continue;
                float seconds;
                if (words[0] == "quit") Application.Quit();
                else if (words[0] == "screen") s_Screen.Write(Screen());
                else if (words[0] == "wait" && words.Length == 2 && float.TryParse(words[1], out seconds)) waitUntil = clock.Elapsed.TotalSeconds + seconds;
                else if (words[0] == "click" && words.Length >= 2) Find(words[1])?.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
                else if (words[0] == "type" && words.Length >= 2)
                {
                    UIInput field = Find(words[1])?.GetComponent<UIInput>();
                    if (field != null) field.value = words.Length == 3 ? words[2] : string.Empty;
                    else if (Find(words[1]) != null) s_Screen.WriteLine("no input field: " + words[1]);
                }
                else s_Screen.WriteLine("commands: click <path> | type <path> <text> | wait <seconds> | screen | quit");
                s_Screen.Flush();
            }
            PlatformSdk.AndroidPlatformSdk.DeliverMessages();
            EngineLoop.RunFrame(Step);
            next += Step;
            int sleep = (int)((next - clock.Elapsed.TotalSeconds) * 1000);
            if (sleep > 0) Thread.Sleep(sleep);
        }
        // The quit frame sends OnApplicationQuit and saves PlayerPrefs.
        EngineLoop.RunFrame(Step);
        server.Stop();
        return 0;
    }

    static GameObject Find(string path)
    {
        GameObject go = GameObject.Find(path);
        if (go == null) s_Screen.WriteLine("no object: " + path);
        return go;
    }

    /// <summary>
    /// The active root objects, then the active panels (UIScene objects, and the children of a UI
    /// root that hold the client's own components) with the text of their visible labels.
    /// </summary>
    static string Screen()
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
}
