/*
 * Reads command-line options, makes a data folder, then registers the scenes, resets the engine
 * and loads the first scene. After that it plays an optional input script and runs the simulated
 * clock for a set number of seconds. The exit code is 2 for an unknown option, 1 when any input
 * command failed, and 0 otherwise. Start keeps registration ahead of the load, so the named
 * scene's builder exists when LoadScene looks it up.
 */
using System;
using System.IO;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The start: does the part of Unity's player. Registers the scenes and prefabs, loads the first scene,
    /// runs the simulated frame loop and plays an input script.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Printed to standard error when an argument matches no case, and Main then returns 2.
        /// </summary>
        const string Usage =
            "usage: host [--scene NAME] [--seconds N] [--input FILE] [--data DIR] [--quiet]\n" +
            "  --scene    first scene to load (default Launch)\n" +
            "  --seconds  simulated seconds to run after the input script (default 20)\n" +
            "  --input    input script, one command a line (see README.md)\n" +
            "  --data     folder for PlayerPrefs and saved files (default: a new temp folder)\n" +
            "  --quiet    no trace on the console (input failures and 'expect' results still print)";

        public static int Main(string[] args)
        {
            string scene = "Launch", input = null, data = null;
            float seconds = 20;
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--scene": scene = args[++i]; break;
                    // The invariant culture makes "2.5" parse the same way on every system locale.
                    case "--seconds": seconds = float.Parse(args[++i], System.Globalization.CultureInfo.InvariantCulture); break;
                    case "--input": input = args[++i]; break;
                    case "--data": data = args[++i]; break;
                    case "--quiet": Engine.TraceToConsole = false; break;
                    default: Console.Error.WriteLine(Usage); return 2;
                }
            }
            // "N" formats the Guid as 32 hex digits without hyphens, so each run without --data
            // gets its own new folder.
            data = data ?? Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N"));
            // CreateDirectory does nothing when the folder exists, so passing the same --data
            // folder again keeps its earlier contents.
            Directory.CreateDirectory(data);
            Start(data, scene);
            // The script advances the clock itself through wait, until and the frame each command
            // steps, so --seconds is extra time after the script ends.
            int failed = input == null ? 0 : InputScript.Run(File.ReadAllLines(input));
            Engine.RunFor(seconds);
            // Time.time counts the script's time as well as the final run.
            Console.WriteLine("end: scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + " at " + Time.time.ToString("0.00") + " s");
            return failed == 0 ? 0 : 1;
        }

        /// <summary>Registers everything, resets the engine on the data folder and loads the first scene.</summary>
        public static void Start(string dataFolder, string scene = "Launch")
        {
            // RegisterAll returns at once after its first call, so calling Start again only resets
            // and loads.
            GameScenes.RegisterAll();
            Engine.Reset(dataFolder);
            UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
        }
    }
}
