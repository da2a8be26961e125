using System;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Tests
{
    /// <summary>
    /// The small object trees the tool tests need, laid out as a scene would carry them: the
    /// "Main Camera" (orthographic size 5 at z -10: 76.8 screen pixels a world unit, world origin at
    /// screen 512,384), a Canvas tagged "Canvas", UI tools and world sprites with colliders.
    /// </summary>
    static class ToolRig
    {
        public static GameObject Canvas()
        {
            Host.B.Camera();
            GameObject canvas = Host.B.Canvas();
            canvas.tag = "Canvas";
            return canvas;
        }

        /// <summary>A UI tool in the tool bar at screen point x,y: Image + UGUIDrag + the tool component T (added last, as listed in the inspector).</summary>
        public static T UiTool<T>(string name, GameObject parent, float x, float y, Action<T> fields = null) where T : BaseTool
        {
            GameObject go = Host.B.Ui(name, parent, x, y, 100, 100, typeof(Image), typeof(UGUIDrag));
            go.transform.position = new Vector3(x, y, 0);
            T tool = go.AddComponent<T>();
            tool.tool_default_Image = go.GetComponent<Image>();
            if (fields != null) fields(tool);
            return tool;
        }

        /// <summary>A UI drop target at screen point x,y with a box collider of its own size.</summary>
        public static BoxCollider2D UiTarget(string name, GameObject parent, float x, float y, float size = 200)
        {
            GameObject go = Host.B.Ui(name, parent, x, y, size, size, typeof(Image));
            go.transform.position = new Vector3(x, y, 0);
            BoxCollider2D col = go.AddComponent<BoxCollider2D>();
            col.size = new Vector2(size, size);
            return col;
        }

        public static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f)
        {
            Xunit.Assert.True(Vector3.Distance(expected, actual) <= tolerance, "expected " + expected + ", got " + actual);
        }

        /// <summary>Screen point of a world position through the main camera.</summary>
        public static Vector3 Screen(Vector3 world)
        {
            Vector3 s = Camera.main.WorldToScreenPoint(world);
            s.z = 0;
            return s;
        }

        /// <summary>Mouse pressed on a world point, moved in frames along the points, released on the last.</summary>
        public static void Swipe(params Vector3[] worldPoints)
        {
            Host.InputScript.Mouse(Screen(worldPoints[0]), "down");
            for (int i = 1; i < worldPoints.Length; i++)
            {
                Vector3 a = worldPoints[i - 1], b = worldPoints[i];
                int steps = Mathf.Max(1, Mathf.CeilToInt(Vector3.Distance(a, b) / 0.1f));
                for (int s = 1; s <= steps; s++)
                {
                    Host.InputScript.Mouse(Screen(Vector3.Lerp(a, b, (float)s / steps)), "move");
                }
            }
            Host.InputScript.Mouse(Screen(worldPoints[worldPoints.Length - 1]), "up");
        }

        /// <summary>A press and release on a world point.</summary>
        public static void Tap(Vector3 world)
        {
            Host.InputScript.Mouse(Screen(world), "down");
            Host.InputScript.Mouse(Screen(world), "up");
        }

        /// <summary>Zig-zag rows across a square of the given half size around centre, as a child scrubbing it.</summary>
        public static Vector3[] Scrub(Vector3 centre, float half, int rows)
        {
            var pts = new Vector3[rows * 2];
            for (int r = 0; r < rows; r++)
            {
                float y = centre.y - half + 2 * half * r / (rows - 1);
                float x0 = r % 2 == 0 ? centre.x - half : centre.x + half;
                float x1 = r % 2 == 0 ? centre.x + half : centre.x - half;
                pts[r * 2] = new Vector3(x0, y, 0);
                pts[r * 2 + 1] = new Vector3(x1, y, 0);
            }
            return pts;
        }
    }

    /// <summary>
    /// The level's view controller part a level scene carries: the inspector lists its tools in
    /// checkTools and wires a tool's hover to a handler that marks the tool done, as GameControl does.
    /// </summary>
    public class RigViewController : BaseGameViewController
    {
        public CollisionTriggerTool doneOnHover;

        public void OnToolHover()
        {
            SetToolDone(doneOnHover.gameObject);
        }

        protected override void OnAllToolsDone()
        {
        }
    }
}
