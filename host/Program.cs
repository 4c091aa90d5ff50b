using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The start: builds the Loading scene, asks LoadingScene to load Home, then runs frames in
    /// real time (about 30 a second) and takes one typed command a line from standard input until
    /// quit or the end of input.
    /// </summary>
    public static class Program
    {
        public const float FrameSeconds = 1f / 30f;

        public static int Main(string[] args)
        {
            string data = Path.Combine(Directory.GetCurrentDirectory(), "data");
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--data")
                {
                    data = args[i + 1];
                }
            }
            // TestControl's inspector values: --test is a test build (debug console and FPS shown),
            // --no-log a build with the logs switched off.
            HomeSceneBuilder.TestMode = Array.IndexOf(args, "--test") >= 0;
            HomeSceneBuilder.Log = Array.IndexOf(args, "--no-log") < 0;
            Start(data);

            ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
            bool inputEnded = false;
            Thread reader = new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    lines.Enqueue(line);
                }
                inputEnded = true;
            }) { IsBackground = true };
            reader.Start();

            Commands commands = new Commands(Console.WriteLine);
            Stopwatch clock = Stopwatch.StartNew();
            double waitUntil = 0;
            double lastFrame = 0;
            while (!commands.QuitRequested && !Engine.HasQuit)
            {
                double frameStart = clock.Elapsed.TotalSeconds;
                string line;
                if (frameStart >= waitUntil && lines.TryDequeue(out line))
                {
                    Console.WriteLine("> " + line);
                    try
                    {
                        commands.Execute(line);
                    }
                    catch (Exception e)
                    {
                        // As in Unity, an exception in a handler is logged and the game goes on.
                        Console.Error.WriteLine("[exception] " + e);
                    }
                    waitUntil = frameStart + commands.WaitSeconds;
                }
                else if (inputEnded && lines.IsEmpty && frameStart >= waitUntil)
                {
                    break;
                }
                // The frame's step is the real time since the last one, so game time keeps up
                // with the wall clock however busy the machine is.
                Engine.Tick((float)(frameStart - lastFrame));
                lastFrame = frameStart;
                double left = FrameSeconds - (clock.Elapsed.TotalSeconds - frameStart);
                if (left > 0)
                {
                    Thread.Sleep(TimeSpan.FromSeconds(left));
                }
            }
            if (!Engine.HasQuit)
            {
                Engine.Quit();
            }
            return 0;
        }

        /// <summary>
        /// Points the engine at the data folder and the game's resources, registers the scenes and
        /// prefabs, opens the Loading scene and asks it to load Home.
        /// </summary>
        public static void Start(string dataFolder)
        {
            Engine.DataFolder = dataFolder;
            Engine.ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
            Billing.BillingStore.Prices["remove_ads"] = "$1.99";
            Prefabs.Register();
            Engine.RegisterScene("Loading", LoadingSceneBuilder.Build);
            Engine.RegisterScene("Home", HomeSceneBuilder.Build);
            UnityEngine.SceneManagement.SceneManager.LoadScene("Loading");
            Engine.Tick(FrameSeconds);
            LoadingScene.instance.LoadScene("Home");
        }
    }
}
