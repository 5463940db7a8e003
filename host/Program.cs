// The start: does the engine's part and no more (see Host). Standard input is the engine's input and
// screen, one command a line:
//   click <object path> | type <object path> <text> | drag <x0> <y0> <x1> <y1> <seconds> | tap <object path> |
//   wait <seconds> | screen | drop | quit
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;

static class Program
{
    static int Main()
    {
        // The engine's log goes to standard error; standard output is the screen.
        TextWriter screen = Console.Out;
        Console.SetOut(Console.Error);

        // HOST_FREE_PORTS=1 runs the stand-in servers on free ports (several starts side by side).
        Host host = new Host(null, Environment.GetEnvironmentVariable("HOST_FREE_PORTS") == "1");

        ConcurrentQueue<string> input = new ConcurrentQueue<string>();
        new Thread(() => { string line; while ((line = Console.In.ReadLine()) != null) input.Enqueue(line); }) { IsBackground = true }.Start();

        Stopwatch clock = Stopwatch.StartNew();
        double next = 0, waitUntil = 0;
        while (!EngineLoop.quitRequested)
        {
            string line;
            while (clock.Elapsed.TotalSeconds >= waitUntil && input.TryDequeue(out line))
            {
                string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                float seconds;
                if (words.Length == 0) continue;
                if (words[0] == "quit") Application.Quit();
                else if (words[0] == "wait" && words.Length == 2 && float.TryParse(words[1], out seconds)) waitUntil = clock.Elapsed.TotalSeconds + seconds;
                else screen.Write(host.Command(line));
                screen.Flush();
            }
            host.Frame();
            next += Host.Step;
            int sleep = (int)((next - clock.Elapsed.TotalSeconds) * 1000);
            if (sleep > 0) Thread.Sleep(sleep);
        }
        host.Dispose();
        return 0;
    }
}
