/*
 * Runs the game without a window from a line-based script. Main reads the options and points the
 * Application folders and the "ServerIP" preference at local paths. It then builds the scene and
 * passes each line from the script or standard input to Run. Run turns a command into pointer
 * input on Engine plus one or more Step calls, or it sets a UI control or prints state directly.
 * Step advances the engine by one sixtieth of a second. When --realtime started the clock, Step
 * also sleeps so frames keep pace with wall time. A failing line prints its error and the loop
 * goes on.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace GameHost
{
    /// <summary>
    /// Hosts the game: sets the folders, screen, seed and server, creates the scene, then turns
    /// commands (one a line, from SCRIPT or standard input) into frames and touches.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Length of one step in seconds; wait converts seconds into steps at 60 a second.
        /// </summary>
        const float Frame = 1f / 60f;
        /// <summary>
        /// Pointer position used by press, release and click. Those commands send pointer events
        /// straight to the named object, so this position never decides what is hit.
        /// </summary>
        static readonly Vector2 Corner = Vector2.zero;
        /// <summary>With --realtime: frames never run ahead of the clock, so a server's reply comes within the game's timeouts.</summary>
        static System.Diagnostics.Stopwatch clock;
        /// <summary>
        /// Steps taken since start; it is only read for pacing while the clock runs.
        /// </summary>
        static int frame;

        public static int Main(string[] args)
        {
            string root = FindRoot();
            string data = Path.Combine(root, "example", "data"), server = "127.0.0.1", script = null;
            // An option that takes a value consumes the next argument. Any other argument names
            // the script, and the last such argument wins.
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--data": data = Path.GetFullPath(args[++i]); break;
                    case "--server": server = args[++i]; break;
                    case "--realtime": clock = System.Diagnostics.Stopwatch.StartNew(); break;
                    // The same seed gives the same random sequence on each run.
                    case "--seed": UnityEngine.Random.InitState(int.Parse(args[++i])); break;
                    case "--screen":
                        // Expects WIDTHxHEIGHT, such as 1080x1920.
                        var wh = args[++i].Split('x');
                        Screen.width = int.Parse(wh[0]);
                        Screen.height = int.Parse(wh[1]);
                        break;
                    default: script = args[i]; break;
                }
            }
            // The folders and the server preference are all set before Scene.Create, so the
            // components created there already see these values.
            Application.dataPath = Path.Combine(root, "src");
            Application.streamingAssetsPath = Path.Combine(root, "src", "StreamingAssets");
            Application.persistentDataPath = data;
            Directory.CreateDirectory(data);
            PlayerPrefs.SetString("ServerIP", server);
            Scene.Create();

            var input = script == null ? Console.In : new StreamReader(script);
            string line;
            while ((line = input.ReadLine()) != null)
            {
                line = line.Trim();
                if (line == "quit") break;
                // Blank lines and lines starting with # are skipped without taking a frame.
                if (line.Length == 0 || line.StartsWith("#")) continue;
                // An exception from one command is printed with its line, and the script continues
                // with the next line.
                try { Run(line); }
                catch (Exception e) { Console.WriteLine("error: " + line + ": " + e.Message); }
            }
            Engine.Quit();
            return 0;
        }

        /// <summary>The folder that holds src/Resources, above this program.</summary>
        static string FindRoot()
        {
            // Walks up from the program's folder to the first ancestor that contains
            // src/Resources.
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
                if (Directory.Exists(Path.Combine(dir.FullName, "src", "Resources"))) return dir.FullName;
            throw new DirectoryNotFoundException("src/Resources not found above " + AppContext.BaseDirectory);
        }

        static void Run(string line)
        {
            // The line is split into at most three words, so the third word of type keeps any
            // spaces that follow it. rest is the whole line after the command and one space, so
            // object names may contain spaces.
            string[] w = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            string rest = line.Length > w[0].Length ? line.Substring(w[0].Length + 1) : "";
            switch (w[0])
            {
                case "wait":
                    // For example, "wait 0.5" rounds 0.5 × 60 to 30 steps; with no number it steps
                    // once.
                    int frames = w.Length > 1 ? (int)Math.Round(Num(w[1]) * 60) : 1;
                    for (int i = 0; i < frames; i++) Step();
                    break;
                case "press":
                    Engine.Mouse(Corner, true);
                    Engine.PointerDown(Engine.FindObject(rest));
                    Step();
                    break;
                case "release":
                    Engine.Mouse(Corner, false);
                    Engine.PointerUp(Engine.FindObject(rest));
                    Step();
                    break;
                case "click":
                    var go = Engine.FindObject(rest);
                    Engine.Mouse(Corner, true);
                    Engine.PointerDown(go);
                    Step();
                    Engine.Mouse(Corner, false);
                    Engine.PointerUp(go);
                    // Down, up and click all go to the same object across two frames, with no hit
                    // test.
                    Engine.Click(go);
                    Step();
                    break;
                case "tap":
                    var box = Engine.FindObject(rest).GetComponent<BoxCollider2D>();
                    if (box == null) throw new ArgumentException(rest + " has no BoxCollider2D");
                    // Presses at the screen position of the collider's center, so whatever handles
                    // the mouse by position decides what is hit.
                    Vector2 at = Camera.main.WorldToScreenPoint(box.Center);
                    Engine.Mouse(at, true);
                    Step();
                    Engine.Mouse(at, false);
                    Step();
                    break;
                case "drag":
                    // The drag starts at the screen center and moves in quarters. For example,
                    // "drag 100 -40" passes center+(25,-10), center+(50,-20) and center+(75,-30),
                    // then releases at center+(100,-40), six steps in all.
                    var start = new Vector2(Screen.width / 2f, Screen.height / 2f);
                    var move = new Vector2(Num(w[1]), Num(w[2]));
                    Engine.Mouse(start, true);
                    Step();
                    for (int i = 1; i <= 4; i++)
                    {
                        Engine.Mouse(start + move * (i / 4f));
                        Step();
                    }
                    Engine.Mouse(start + move, false);
                    Step();
                    break;
                case "type":
                    Engine.FindObject(w[1]).GetComponent<InputField>().text = w.Length > 2 ? w[2] : "";
                    break;
                case "set":
                    Engine.FindObject(w[1]).GetComponent<Slider>().value = Num(w[2]);
                    break;
                case "scroll":
                    Engine.FindObject(w[1]).GetComponent<ScrollRect>().ScrollTo(Num(w[2]));
                    break;
                case "look":
                    // With no name, look prints the tree of "Canvas(Clone)".
                    Console.Write(Engine.Dump(Engine.FindObject(w.Length > 1 ? rest : "Canvas(Clone)")));
                    break;
                case "prefs":
                    Console.Write(PlayerPrefs.Dump());
                    break;
                default:
                    throw new ArgumentException("unknown command");
            }
        }

        static void Step()
        {
            Engine.Step(Frame);
            if (clock == null) return;
            // The target time is the step count at 1/60 s each. At step 30 that is about 500 ms,
            // so with 420 ms elapsed the step sleeps about 80 ms; a late step does not sleep.
            long ahead = (long)(++frame * Frame * 1000) - clock.ElapsedMilliseconds;
            if (ahead > 0) System.Threading.Thread.Sleep((int)ahead);
        }

        /// <summary>
        /// Uses invariant culture, so "0.5" parses the same whatever the machine's locale.
        /// </summary>
        static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
    }
}
