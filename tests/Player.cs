using System;
using System.Diagnostics;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RalbeVex.Tests
{
    /// <summary>Starts the game as a person does: `player/` with commands on standard input, a fresh save folder.</summary>
    public class Player
    {
        /// <summary>
        /// Each Player has its own save folder. Runs of the same Player share it, so a later run is
        /// a restart.
        /// </summary>
        public string DataPath { get; } = Directory.CreateTempSubdirectory("ralbevex").FullName;

        public string Errors { get; private set; }

        /// <summary>Runs the script (one command a line) and returns what the game printed (the `look` screens).</summary>
        public string Run(string script)
        {
            ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "player.dll"))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = AppContext.BaseDirectory
            };
            start.Environment["PERSISTENT_DATA_PATH"] = DataPath;
            using (Process process = Process.Start(start))
            {
                // Standard error is read on its own task while standard output is read here, so
                // neither pipe can fill up and stall the child.
                var errors = process.StandardError.ReadToEndAsync();
                // One command per line. The closing `quit` ends the process so that ReadToEnd
                // returns.
                process.StandardInput.Write(script.Replace("; ", "\n") + "\nquit\n");
                process.StandardInput.Close();
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                Errors = errors.Result;
                return output;
            }
        }
    }
}
