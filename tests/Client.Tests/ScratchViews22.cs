using System.IO;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Client.Tests
{
    public class ScratchViews22
    {
        readonly ITestOutputHelper o;
        public ScratchViews22(ITestOutputHelper o) { this.o = o; }

        [Fact]
        public void Load()
        {
            string repo = Directory.GetCurrentDirectory();
            while (!File.Exists(Path.Combine(repo, "Client.csproj"))) repo = Path.GetDirectoryName(repo);
            EngineLoop.ResourcesFolder = Path.Combine(repo, "Resources");
            StringWriter err = new StringWriter();
            TextWriter old = System.Console.Error;
            System.Console.SetError(err);
            foreach (string f in Directory.GetFiles(Path.Combine(repo, "Resources/UI/Panel"), "*.prefab", SearchOption.AllDirectories))
            {
                string rel = Path.GetRelativePath(Path.Combine(repo, "Resources"), f).Replace(".prefab", "");
                Object go = Resources.Load(rel);
                o.WriteLine(rel + ": " + (go != null));
            }
            System.Console.SetError(old);
            o.WriteLine(err.ToString());
        }
    }
}
