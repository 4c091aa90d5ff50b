using System;
using System.Diagnostics;
using System.IO;

namespace Tests
{
    /// <summary>
    /// Runs the start as a player does: a fresh process of the host on a data folder, the typed
    /// commands on its standard input; gives back what it printed on each stream.
    /// </summary>
    public static class HostRun
    {
        public static string NewDataFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>options: more arguments of the start (--test, --no-log).</summary>
        public static (string Out, string Err) Play(string commands, string dataFolder = null, string options = "")
        {
            string host = Path.Combine(AppContext.BaseDirectory, "Host.dll");
            ProcessStartInfo start = new ProcessStartInfo("dotnet", $"\"{host}\" --data \"{dataFolder ?? NewDataFolder()}\" {options}")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = AppContext.BaseDirectory
            };
            using (Process process = Process.Start(start))
            {
                var err = process.StandardError.ReadToEndAsync();
                var output = process.StandardOutput.ReadToEndAsync();
                process.StandardInput.Write(commands.Replace("; ", "\n") + "\nquit\n");
                process.StandardInput.Close();
                if (!process.WaitForExit(300000))
                {
                    process.Kill();
                }
                return (output.Result, err.Result);
            }
        }
    }
}
