using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace JalmeDor.Tests
{
    /// <summary>
    /// A temporary folder that holds a packaged game (MyGame/Content), LocalAppData, HOME and the
    /// stand-ins' files, and runs the built JalmeDor.exe in it under Mono as the editor does. The
    /// project also holds an exe without version information, and the runs use a locale that
    /// writes decimal commas, while the ini files keep dots.
    /// </summary>
    public sealed class GameFolder : IDisposable
    {
        public static readonly string s_exeDir = AppDomain.CurrentDomain.BaseDirectory;
        public static readonly string s_settingsPath = Path.Combine(s_exeDir, "settings.xml");

        public string Root { get; } = Path.Combine(Path.GetTempPath(), "jalmedor-" + Guid.NewGuid().ToString("N"));
        public string Game => Path.Combine(Root, "game");
        public string Project => Path.Combine(Game, "MyGame");
        public string ConfigPath => Path.Combine(Root, "lad", "MyGame", "Saved", "Config", "WindowsNoEditor");

        public GameFolder()
        {
            Directory.CreateDirectory(Path.Combine(Project, "Content"));
            Directory.CreateDirectory(Path.Combine(Root, "home"));
            File.WriteAllText(Path.Combine(Project, "CrashReportClient.exe"), "");
            File.Delete(s_settingsPath);
            Displays("DELL U2415|Hdmi|1920|1080|true");
        }

        public void Displays(params string[] lines) => Write("displays.txt", lines);

        public void Devices(params string[] lines) => Write("devices.txt", lines);

        public void Config(string file, params string[] lines)
        {
            Directory.CreateDirectory(ConfigPath);
            File.WriteAllLines(Path.Combine(ConfigPath, file), lines);
        }

        public string ReadConfig(string file) => File.ReadAllText(Path.Combine(ConfigPath, file));

        /// <summary>
        /// Runs the program in the game folder and returns its exit code, standard output and
        /// standard error.
        /// </summary>
        public (int Code, string Out, string Err) Run(params string[] args)
        {
            var info = new ProcessStartInfo("mono", string.Join(" ", new[] { Path.Combine(s_exeDir, "JalmeDor.exe") }.Concat(args).Select(a => "'" + a.Replace("'", "'\\''") + "'")))
            {
                WorkingDirectory = Game,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            info.EnvironmentVariables["LocalAppData"] = Path.Combine(Root, "lad");
            info.EnvironmentVariables["HOME"] = Path.Combine(Root, "home");
            info.EnvironmentVariables["LANG"] = "de_DE.UTF-8";
            info.EnvironmentVariables["STUB_DISPLAYS"] = Path.Combine(Root, "displays.txt");
            info.EnvironmentVariables["STUB_DEVICES"] = Path.Combine(Root, "devices.txt");
            using (Process process = Process.Start(info))
            {
                var error = process.StandardError.ReadToEndAsync();
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return (process.ExitCode, output, error.Result);
            }
        }

        private void Write(string file, string[] lines) => File.WriteAllLines(Path.Combine(Root, file), lines);

        public void Dispose()
        {
            File.Delete(s_settingsPath);
            Directory.Delete(Root, true);
        }
    }
}
