using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Common;
using Selrifen.LauncherForm.Center;
using Selrifen.Update.Manager;
using Selrifen.UpdateForm.Form;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Client.Tests
{
    [Collection("Engine")]
    public class StartTests
    {
        /// <summary>
        /// The start as the host runs it, with the shipped data and views: splash, the updater
        /// against its stand-in server, Launcher, the main scene with StartLauncher, the client's
        /// Start, ClientProxy, UpdateState and LoginState, which opens StartGamePanel.
        /// </summary>
        [Fact]
        public void StartRunsFromLauncherCenterToTheStartScreen()
        {
            string repo = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(repo, "Client.csproj"))) repo = Path.GetDirectoryName(repo);
            EngineLoop.Reset();
            EngineLoop.DataFolder = Path.Combine(Path.GetTempPath(), "start-tests-" + Path.GetRandomFileName());
            EngineLoop.ResourcesFolder = Path.Combine(repo, "Resources");
            foreach (string file in Directory.GetFiles(Path.Combine(repo, "Data", "StreamingAssets"), "*", SearchOption.AllDirectories))
            {
                string target = Path.Combine(Application.streamingAssetsPath, Path.GetRelativePath(Path.Combine(repo, "Data", "StreamingAssets"), file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string localXml = Path.Combine(Application.streamingAssetsPath, "LocalVersion.xml");
            File.WriteAllText(localXml, File.ReadAllText(localXml).Replace("127.0.0.1:18080", "127.0.0.1:" + port));
            Singleton<UpdateManager>.Destroy();
            Singleton<LocalVersion>.Destroy();
            PlatformSdk.AndroidPlatformSdk.Install(Path.Combine(repo, "stubs", "PlatformSdk", "PlatformSdk.json"));

            using (UpdateServer.FolderServer server = new UpdateServer.FolderServer(Path.Combine(repo, "Data", "UpdateServer"), port))
            {
                server.Start();
                GameObject root = new GameObject("UIRoot");
                root.AddComponent<UIRoot>();
                root.AddComponent<LauncherCenter>();
                root.AddComponent<RootScript>();
                Stopwatch watch = Stopwatch.StartNew();
                while (SceneManager.GetActiveScene().name != "Main" && watch.ElapsedMilliseconds < 30000)
                {
                    PlatformSdk.AndroidPlatformSdk.DeliverMessages();
                    EngineLoop.RunFrame(0.1f);
                    System.Threading.Thread.Sleep(10);
                }
                watch.Restart();
                while (UIManager.Instance.FindUISceneByType<StartGamePanel>(false) == null && watch.ElapsedMilliseconds < 30000)
                {
                    PlatformSdk.AndroidPlatformSdk.DeliverMessages();
                    EngineLoop.RunFrame(0.1f);
                    System.Threading.Thread.Sleep(10);
                }
            }

            Assert.Equal("Main", SceneManager.GetActiveScene().name);
            Assert.NotNull(GameObject.Find("Main").GetComponent<Start>());
            Assert.Null(GameObject.Find("UIRoot/UIUpdateForm"));
            StartGamePanel panel = UIManager.Instance.FindUISceneByType<StartGamePanel>(false);
            Assert.NotNull(panel);
            Assert.True(panel.gameObject.activeInHierarchy);
            Singleton<UpdateManager>.Destroy();
        }
    }
}
