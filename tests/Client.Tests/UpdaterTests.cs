/*
 * Runs the resource updater from start to finish against a local folder server. Each version file
 * gives every resource a version, a size and an md5. The packed copy sits in streamingAssets and
 * the server's copy in a temporary folder. Callbacks record the name of each flow as it begins and
 * the code each run finishes with, while the test runs engine frames until a finish is recorded.
 * The first run has the server up and updates the files. The second runs without a server to check
 * the failure path.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using Common;
using Selrifen.Update.Enum;
using Selrifen.Update.Manager;
using Selrifen.UpdateForm.Form;
using UnityEngine;
using Xunit;

namespace Client.Tests
{
    [Collection("Engine")]
    public class UpdaterTests
    {
        static string Entry(string path, int version, string content)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(content);
            // The md5 is the lowercase hex of the content's UTF-8 bytes, and the size is their
            // byte count.
            string md5 = System.Convert.ToHexString(MD5.HashData(bytes)).ToLowerInvariant();
            return "<file path=\"" + path + "\" version=\"" + version + "\" size=\"" + bytes.Length + "\" md5=\"" + md5 + "\"/>";
        }

        static string VersionFile(string resVersion, params string[] entries)
        {
            return "<version_info><app_version>1.0</app_version><res_version>" + resVersion + "</res_version>" + string.Concat(entries) + "</version_info>";
        }

        [Fact]
        public void UpdaterDownloadsNewerResourcesAndReportsFailureWithoutServer()
        {
            EngineLoop.Reset();
            string folder = Path.Combine(Path.GetTempPath(), "updater-tests-" + Path.GetRandomFileName());
            EngineLoop.DataFolder = folder;
            EngineLoop.ResourcesFolder = folder;
            // Listening on port 0 finds a free port. The listener is stopped at once so
            // FolderServer can bind that port later, and the port goes into VersionInfoURL.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            // The packed resources: a.txt version 1 and b.txt version 2; the server has a.txt 2 and b.txt 1.
            string packed = Application.streamingAssetsPath;
            Directory.CreateDirectory(packed);
            File.WriteAllText(Path.Combine(packed, "LocalVersion.xml"), "<local_info><VersionInfoURL>http://127.0.0.1:" + port
                + "/RemoteVersion.xml</VersionInfoURL><local_patch_res_version>1.0.0</local_patch_res_version><local_app_version>1.0</local_app_version></local_info>");
            File.WriteAllText(Path.Combine(packed, "ResVersion.xml"), VersionFile("1.0.0", Entry("a.txt", 1, "old a"), Entry("b.txt", 2, "b two")));
            File.WriteAllText(Path.Combine(packed, "a.txt"), "old a");
            File.WriteAllText(Path.Combine(packed, "b.txt"), "b two");
            string served = Path.Combine(folder, "server");
            Directory.CreateDirectory(served);
            File.WriteAllText(Path.Combine(served, "RemoteVersion.xml"), VersionFile("1.0.1", Entry("a.txt", 2, "new a"), Entry("b.txt", 1, "b one")));
            File.WriteAllText(Path.Combine(served, "a.txt"), "new a");
            File.WriteAllText(Path.Combine(served, "b.txt"), "b one");

            Singleton<UpdateManager>.Destroy();
            UpdateManager manager = Singleton<UpdateManager>.Instance;
            string store = Application.persistentDataPath + "/StreamingAssets";
            manager.Initialize(store + "/LocalVersion.xml", packed + "/LocalVersion.xml", Application.dataPath, store, true, 2, false);
            List<string> flows = new List<string>();
            List<int> finishes = new List<int>();
            manager.SetOnFlowBeginCallback(obj => flows.Add((string)obj));
            // Every download prompt is answered by resuming the current flow with true, so no one
            // has to confirm the download.
            manager.SetDownloadNoticeFunc((size, content) => manager.CurrentFlow.Resume(true));
            // Records 0 for success and the returned code otherwise.
            manager.SetFinishCallback((result, ret) => finishes.Add(result ? 0 : ret));
            new GameObject("UIRoot").AddComponent<RootScript>();
            // The updater's event listener is connected through a RootScript on a UIRoot object.
            RootScript.UpdateEventLisenter = manager.EventLisenter;

            void RunUpdate(bool serve)
            {
                // The server runs only during a serving update and is stopped when the update
                // ends.
                UpdateServer.FolderServer server = serve ? new UpdateServer.FolderServer(served, port) : null;
                server?.Start();
                finishes.Clear();
                manager.StartUpdate();
                Stopwatch watch = Stopwatch.StartNew();
                // Runs 50 ms frames until the finish callback fires, giving up after 30 s of wall
                // time.
                while (finishes.Count == 0 && watch.ElapsedMilliseconds < 30000)
                {
                    EngineLoop.RunFrame(0.05f);
                    System.Threading.Thread.Sleep(10);
                }
                server?.Stop();
            }

            RunUpdate(true);

            Assert.Equal(new[] { "Flow1TransResource", "Flow2LocalXml", "Flow3RemoteXml", "Flow8CheckResource", "Flow9RepairResource" }, flows);
            Assert.Equal(new[] { 0 }, finishes);
            // a.txt is newer on the server (version 2 over 1), so it is downloaded. b.txt is older
            // there (1 under 2), so the packed "b two" is kept.
            Assert.Equal("new a", File.ReadAllText(Path.Combine(store, "a.txt")));
            Assert.Equal("b two", File.ReadAllText(Path.Combine(store, "b.txt")));
            // The stored LocalVersion.xml takes the server's resource version, 1.0.1.
            Assert.Contains("1.0.1", File.ReadAllText(Path.Combine(store, "LocalVersion.xml")));

            flows.Clear();
            RunUpdate(false);
            // Without a server the run stops after the remote version flow and finishes with
            // Download_Section_Failed.
            Assert.Equal(new[] { "Flow1TransResource", "Flow2LocalXml", "Flow3RemoteXml" }, flows);
            Assert.Equal(new[] { (int)ErrorCodeEnum.Download_Section_Failed }, finishes);
            Singleton<UpdateManager>.Destroy();
        }
    }
}
