using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Host
{
    /// <summary>
    /// Plays player input from a script. One command a line; '#' starts a comment.
    ///   wait S                 run S simulated seconds
    ///   until NAME S           run until an active object NAME exists (at most S seconds)
    ///   click NAME             pointer click on the UI object NAME (a name or a /path)
    ///   drag NAME TARGET [N]   drag the UI object NAME onto the object TARGET in N steps (default 5)
    ///   tap NAME               mouse press and release on the world object NAME (through the camera)
    ///   swipe NAME TARGET      mouse press on world object NAME, move to TARGET in steps, release
    ///   mouse X Y down|up|move mouse at screen point X Y
    ///   key KEY                press a key (KeyCode name) for one frame
    ///   expect TEXT            fail unless a trace line so far contains TEXT
    /// </summary>
    public static class InputScript
    {
        /// <summary>Runs the lines; returns the number of failed commands.</summary>
        public static int Run(string[] lines)
        {
            int failed = 0;
            foreach (string raw in lines)
            {
                string line = raw.Split('#')[0].Trim();
                if (line.Length == 0) continue;
                string[] p = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                try
                {
                    if (!Do(p)) { failed++; Console.WriteLine("input: FAILED " + line); }
                }
                catch (Exception e)
                {
                    failed++;
                    Console.WriteLine("input: FAILED " + line + ": " + e.Message);
                }
            }
            return failed;
        }

        static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

        static bool Do(string[] p)
        {
            switch (p[0])
            {
                case "wait": Engine.RunFor(F(p[1])); return true;
                case "until": return Engine.RunUntil(() => GameObject.Find(p[1]) != null, F(p[2]));
                case "click": Pointer.Click(Need(p[1])); Engine.Step(); return true;
                case "drag":
                    {
                        GameObject go = Need(p[1]);
                        Pointer.DragTo(go, Pointer.ScreenPos(go), Pointer.ScreenPos(Need(p[2])), p.Length > 3 ? int.Parse(p[3]) : 5);
                        Engine.Step();
                        return true;
                    }
                case "tap":
                    {
                        Vector3 s = Camera.main.WorldToScreenPoint(Need(p[1]).transform.position);
                        Mouse(s, "down"); Mouse(s, "up");
                        return true;
                    }
                case "swipe":
                    {
                        Vector3 a = Camera.main.WorldToScreenPoint(Need(p[1]).transform.position);
                        Vector3 b = Camera.main.WorldToScreenPoint(Need(p[2]).transform.position);
                        Mouse(a, "down");
                        for (int i = 1; i <= 10; i++) Mouse(Vector3.Lerp(a, b, i / 10f), "move");
                        Mouse(b, "up");
                        return true;
                    }
                case "mouse": Mouse(new Vector3(F(p[1]), F(p[2]), 0), p[3]); return true;
                case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), p[1])); Engine.Step(); return true;
                case "expect": 
                    {
                        string text = string.Join(" ", p.Skip(1));
                        bool ok = Engine.TraceLog.Any(l => l.Contains(text));
                        Console.WriteLine("expect " + text + ": " + (ok ? "ok" : "MISSING"));
                        return ok;
                    }
                default: throw new ArgumentException("unknown command " + p[0]);
            }
        }

        /// <summary>Moves the mouse to a screen point and presses, releases or only moves it, then runs a frame.</summary>
        public static void Mouse(Vector3 screen, string action)
        {
            Input.SetMousePosition(screen);
            if (action == "down") Input.PressMouse(0);
            else if (action == "up") Input.ReleaseMouse(0);
            Engine.Step();
        }

        static GameObject Need(string name)
        {
            GameObject go = GameObject.Find(name);
            if (go == null) throw new ArgumentException("no active object " + name);
            return go;
        }
    }
}
