using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The built example in a child process on a data folder of its own: a command script in,
    /// what it printed out. The folder lives as long as this object, so runs can follow each other.
    /// </summary>
    public sealed class Game : IDisposable
    {
        /// <summary>Waits out the loading of the room; a later run starts at the main menu.</summary>
        public const string Boot = "wait 2\n";

        /// <summary>From a fresh start with the tutorials seen: the main menu's start button, then the room.</summary>
        public const string Start = Boot + "click Btn_Start\nwait 0.5\n";

        public readonly string Data = Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N"));

        /// <summary>The time zone (TZ) the game runs in, when set.</summary>
        public string TimeZone;

        public Game() { Directory.CreateDirectory(Data); }

        public void Dispose() { Directory.Delete(Data, true); }

        /// <summary>Runs a script; with a clock rate the game's wall clock runs that many times faster (libfaketime).</summary>
        public string Run(string script, string options = "", int clockRate = 0)
        {
            string exe = Path.Combine(AppContext.BaseDirectory, "example.dll");
            string args = "exec \"" + exe + "\" --data \"" + Data + "\" " + options;
            var psi = new ProcessStartInfo(clockRate > 0 ? "faketime" : "dotnet", clockRate > 0 ? "-f \"+0 x" + clockRate + "\" dotnet " + args : args)
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false
            };
            if (TimeZone != null) psi.Environment["TZ"] = TimeZone;
            using (var p = Process.Start(psi))
            {
                var err = p.StandardError.ReadToEndAsync();
                p.StandardInput.Write(script);
                p.StandardInput.Close();
                string output = p.StandardOutput.ReadToEnd();
                Assert.True(p.WaitForExit(120000), "the game did not end");
                return (output + err.Result).Replace("\r", "");
            }
        }

        /// <summary>Runs and checks that nothing failed: no exception, no command error.</summary>
        public string Play(string script, string options = "", int clockRate = 0)
        {
            string output = Run(script, options, clockRate);
            Assert.DoesNotContain("Exception", output);
            Assert.DoesNotContain("error:", output);
            return output;
        }

        /// <summary>Sets PlayerPrefs before a run: int, float or string values, as the game stores them.</summary>
        public void Prefs(params object[] keysAndValues)
        {
            string file = Path.Combine(Data, "prefs.json");
            var prefs = File.Exists(file) ? JsonNode.Parse(File.ReadAllText(file)).AsObject() : new JsonObject();
            for (int i = 0; i < keysAndValues.Length; i += 2)
            {
                object v = keysAndValues[i + 1];
                prefs[(string)keysAndValues[i]] = v is float f ? new JsonObject { ["f"] = f } : JsonValue.Create(v);
            }
            File.WriteAllText(file, prefs.ToJsonString());
        }

        /// <summary>The tutorials are done: later runs go from the main menu straight to the room.</summary>
        public void SkipTutorials() { Prefs("Tutorial_1", 1, "Tutorial_2", 1); }

        /// <summary>A saved PlayerPrefs value as text, or null when absent.</summary>
        public string Pref(string key)
        {
            var prefs = JsonNode.Parse(File.ReadAllText(Path.Combine(Data, "prefs.json"))).AsObject();
            JsonNode v;
            if (!prefs.TryGetPropertyValue(key, out v)) return null;
            return v is JsonObject o ? o["f"].ToString() : v.ToString();
        }

        /// <summary>The lines of one object's block in a `look` print, from its line to the next line at its depth or above.</summary>
        public static string Block(string output, string name, int occurrence = 1)
        {
            var lines = output.Split('\n');
            int start = -1;
            for (int i = 0, seen = 0; i < lines.Length; i++)
                if (lines[i].TrimStart().StartsWith(name + " ") || lines[i].Trim() == name)
                    if (++seen == occurrence) { start = i; break; }
            Assert.True(start >= 0, name + " not shown");
            int depth = lines[start].Length - lines[start].TrimStart().Length;
            var block = new List<string> { lines[start] };
            for (int i = start + 1; i < lines.Length && lines[i].Length - lines[i].TrimStart().Length > depth && lines[i].Trim() != ""; i++)
                block.Add(lines[i]);
            return string.Join("\n", block);
        }
    }
}
