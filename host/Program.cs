// The host program: does what Unity's player does for this game. It registers the placeholder assets
// and the three scenes in build order (0 "TitleSence", 1 "MapSence", 2 "LevelSence"), loads scene 0,
// runs the frame loop and delivers the player's commands read from standard input, one per line:
//   click <path>          a tap on that object: OnMouseDown/OnMouseUp if it has a collider, and a UI
//                         pointer click (bubbling to the parents) if it or a parent takes clicks
//   swap x1 y1 x2 y2      press on board cell (x1,y1) and drag to (x2,y2) (columns/rows 0..8)
//   tap x y               press and release on board cell (x,y)
//   key <KeyCode>         a key press (e.g. key Escape)
//   wait <seconds>        let the game run (40 frames a second, no real sleeping)
//   show                  the loaded scene, then every active object holding a Text or TextMesh:
//                         its path and text (and the board in the level scene)
//   show <path>           the active objects under that path, with their texts and [sprites]
//   quit                  stop
// Paths are object names from a root, '/' separated; "Name[2]" picks the third of same-named
// siblings (show prints the index where names repeat). Every command is echoed as "> command".
// After click, swap, tap and key the host runs 10 frames (0.25 s) so the game can react; after
// loading the first scene it also runs 10 frames. Lines that are empty or start with '#' are skipped.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    public static class Program
    {
        /// <summary>Frames run after an input command (and after the first scene loads).</summary>
        public const int SettleFrames = 10;

        static TextWriter s_out = Console.Out;
        static bool s_quit;

        /// <summary>Starts the host on the save folder (the first argument, else $MATCH3_DATA, else
        /// ~/.match3-host) and reads commands until end of input or quit.</summary>
        public static int Main(string[] args)
        {
            string data = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("MATCH3_DATA");
            if (string.IsNullOrEmpty(data))
                data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".match3-host");
            s_out = Console.Out;
            Boot(data);
            string line;
            while (!s_quit && (line = Console.ReadLine()) != null)
                Execute(line, Console.Out);
            Console.Out.Flush();
            return 0;
        }

        /// <summary>A fresh world on that save folder: assets, the three scenes, scene 0 loaded and started.</summary>
        public static void Boot(string persistentDataPath)
        {
            s_quit = false;
            EngineHost.Log -= OnLog;
            EngineHost.Log += OnLog;
            EngineHost.Reset(persistentDataPath);
            Assets.Register();
            Scenes.LevelScene.RegisterAssets();
            EngineHost.RegisterScene("TitleSence", Scenes.TitleScene.Build);
            EngineHost.RegisterScene("MapSence", Scenes.MapScene.Build);
            EngineHost.RegisterScene("LevelSence", Scenes.LevelScene.Build);
            EngineHost.LoadScene(0);
            EngineHost.RunFrames(SettleFrames);
        }

        /// <summary>Boots on that folder, runs the commands and returns everything printed (game logs included).</summary>
        public static string Run(string persistentDataPath, params string[] commands)
        {
            var sw = new StringWriter();
            s_out = sw;
            try
            {
                Boot(persistentDataPath);
                foreach (string c in commands)
                {
                    if (s_quit) break;
                    Execute(c, sw);
                }
            }
            finally
            {
                s_out = Console.Out;
            }
            return sw.ToString();
        }

        static void OnLog(string line)
        {
            s_out.WriteLine(line);
        }

        /// <summary>Runs one command line; what it prints (and what the game logs meanwhile) goes to output.</summary>
        public static void Execute(string commandLine, TextWriter output)
        {
            s_out = output;
            string line = (commandLine ?? "").Trim();
            if (line.Length == 0 || line.StartsWith("#")) return;
            output.WriteLine("> " + line);
            int sp = line.IndexOf(' ');
            string cmd = (sp < 0 ? line : line.Substring(0, sp)).ToLowerInvariant();
            string rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
            try
            {
                switch (cmd)
                {
                    case "click": Click(rest, output); break;
                    case "swap":
                        {
                            int[] n = Ints(rest, 4);
                            if (n == null) { output.WriteLine("usage: swap x1 y1 x2 y2"); break; }
                            LevelInput.Swap(n[0], n[1], n[2], n[3]);
                            EngineHost.RunFrames(SettleFrames);
                            break;
                        }
                    case "tap":
                        {
                            int[] n = Ints(rest, 2);
                            if (n == null) { output.WriteLine("usage: tap x y"); break; }
                            LevelInput.Tap(n[0], n[1]);
                            EngineHost.RunFrames(SettleFrames);
                            break;
                        }
                    case "key":
                        {
                            KeyCode k;
                            if (!Enum.TryParse(rest, true, out k)) { output.WriteLine("unknown key: " + rest); break; }
                            EngineHost.PressKey(k);
                            EngineHost.RunFrames(SettleFrames);
                            break;
                        }
                    case "wait":
                        {
                            float s;
                            if (!float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out s)) { output.WriteLine("usage: wait <seconds>"); break; }
                            EngineHost.RunSeconds(s);
                            break;
                        }
                    case "show":
                        if (rest.Length == 0) Show(output); else ShowTree(rest, output);
                        break;
                    case "quit":
                        s_quit = true;
                        break;
                    default:
                        output.WriteLine("unknown command: " + cmd + " (click, swap, tap, key, wait, show, quit)");
                        break;
                }
            }
            catch (Exception e)
            {
                output.WriteLine("host: " + e.GetType().Name + ": " + e.Message);
            }
            if (EngineHost.QuitRequested && !s_quit)
            {
                output.WriteLine("(the game quit)");
                s_quit = true;
            }
        }

        static int[] Ints(string s, int count)
        {
            string[] parts = s.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != count) return null;
            var r = new int[count];
            for (int i = 0; i < count; i++)
                if (!int.TryParse(parts[i], NumberStyles.Integer, CultureInfo.InvariantCulture, out r[i])) return null;
            return r;
        }

        // ------------------------------------------------------------ click

        static void Click(string path, TextWriter output)
        {
            GameObject go = Resolve(path);
            if (go == null) { output.WriteLine("no object: " + path); return; }
            if (!go.activeInHierarchy) { output.WriteLine("not active: " + path); return; }
            bool hasCollider = go.GetComponent<Collider>() != null;
            bool takesClicks = false;
            for (Transform t = go.transform; t != null && !takesClicks; t = t.parent)
                foreach (Component c in t.GetComponents<Component>())
                    if (c is IPointerClickHandler) { takesClicks = true; break; }
            if (!hasCollider && !takesClicks) { output.WriteLine("nothing to click on " + path); return; }

            // The finger goes down over the object, then up: OnMouseDown/OnMouseUp reach a collider's
            // scripts, and the EventSystem's pointer click reaches the click handlers.
            Camera cam = Camera.main;
            if (cam != null)
            {
                Vector3 s = cam.WorldToScreenPoint(go.transform.position);
                EngineHost.MousePosition = new Vector3(s.x, s.y, 0);
            }
            EngineHost.MouseButton = true;
            if (hasCollider) EngineHost.MouseDown(go);
            EngineHost.Frame();
            EngineHost.MouseButton = false;
            if (hasCollider) EngineHost.MouseUp(go);
            if (takesClicks) EngineHost.Click(go);
            EngineHost.RunFrames(SettleFrames);
        }

        // ------------------------------------------------------------ paths

        /// <summary>"A/B[1]/C": the root A (first active one of that name), then children by name;
        /// "[i]" picks the i-th (from 0) of the siblings with that name.</summary>
        public static GameObject Resolve(string path)
        {
            string[] parts = path.Trim().Trim('/').Split('/');
            if (parts.Length == 0 || parts[0].Length == 0) return null;
            string name; int index;
            Split(parts[0], out name, out index);
            GameObject cur = null;
            int seen = 0;
            foreach (GameObject go in EngineHost.AllObjects)
            {
                if (go.transform.parent != null || go.name != name || !go.activeInHierarchy) continue;
                if (seen++ == index) { cur = go; break; }
            }
            for (int p = 1; p < parts.Length && cur != null; p++)
            {
                Split(parts[p], out name, out index);
                GameObject next = null;
                seen = 0;
                Transform t = cur.transform;
                for (int i = 0; i < t.childCount; i++)
                {
                    Transform c = t.GetChild(i);
                    if (c.name != name) continue;
                    if (seen++ == index) { next = c.gameObject; break; }
                }
                cur = next;
            }
            return cur;
        }

        static void Split(string part, out string name, out int index)
        {
            name = part;
            index = 0;
            if (part.EndsWith("]"))
            {
                int open = part.LastIndexOf('[');
                int i;
                if (open > 0 && int.TryParse(part.Substring(open + 1, part.Length - open - 2), out i))
                {
                    name = part.Substring(0, open);
                    index = i;
                }
            }
        }

        /// <summary>The object's name in a path: "Name", or "Name[i]" when siblings share the name.</summary>
        static string Segment(GameObject go)
        {
            Transform parent = go.transform.parent;
            int index = 0, count = 0;
            if (parent == null)
            {
                foreach (GameObject r in EngineHost.AllObjects)
                {
                    if (r.transform.parent != null || r.name != go.name || !r.activeInHierarchy) continue;
                    if (r == go) index = count;
                    count++;
                }
            }
            else
            {
                for (int i = 0; i < parent.childCount; i++)
                {
                    Transform c = parent.GetChild(i);
                    if (c.name != go.name) continue;
                    if (c.gameObject == go) index = count;
                    count++;
                }
            }
            return count > 1 ? go.name + "[" + index + "]" : go.name;
        }

        public static string PathOf(GameObject go)
        {
            var parts = new List<string>();
            for (Transform t = go.transform; t != null; t = t.parent) parts.Add(Segment(t.gameObject));
            parts.Reverse();
            return string.Join("/", parts);
        }

        // ------------------------------------------------------------ show

        static IEnumerable<GameObject> Roots()
        {
            foreach (GameObject go in EngineHost.AllObjects)
                if (go.transform.parent == null && go.activeInHierarchy) yield return go;
        }

        static void Walk(GameObject go, List<GameObject> into)
        {
            if (!go.activeInHierarchy) return;
            into.Add(go);
            Transform t = go.transform;
            for (int i = 0; i < t.childCount; i++) Walk(t.GetChild(i).gameObject, into);
        }

        static string TextOf(GameObject go)
        {
            Text text = go.GetComponent<Text>();
            if (text != null && text.enabled) return text.text ?? "";
            TextMesh mesh = go.GetComponent<TextMesh>();
            if (mesh != null) return mesh.text ?? "";
            return null;
        }

        static string Quote(string s)
        {
            return "\"" + s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "") + "\"";
        }

        static void Show(TextWriter output)
        {
            output.WriteLine("scene: " + Application.loadedLevelName);
            var all = new List<GameObject>();
            foreach (GameObject r in Roots()) Walk(r, all);
            foreach (GameObject go in all)
            {
                string text = TextOf(go);
                if (text != null) output.WriteLine("  " + PathOf(go) + " = " + Quote(text));
            }
            string board = LevelInput.Board();
            if (board != null) output.WriteLine(board);
        }

        /// <summary>The active objects under path, one a line: path, text if any, [sprite] of an image,
        /// and "(clear)" for a graphic drawn fully transparent or "(off)" for a disabled one.</summary>
        static void ShowTree(string path, TextWriter output)
        {
            GameObject go = Resolve(path);
            if (go == null || !go.activeInHierarchy) { output.WriteLine("no active object: " + path); return; }
            var all = new List<GameObject>();
            Walk(go, all);
            foreach (GameObject g in all)
            {
                var sb = new StringBuilder("  " + PathOf(g));
                string text = TextOf(g);
                if (text != null) sb.Append(" = ").Append(Quote(text));
                Image img = g.GetComponent<Image>();
                if (img != null && img.sprite != null) sb.Append(" [").Append(img.sprite.name).Append(']');
                SpriteRenderer sr = g.GetComponent<SpriteRenderer>();
                if (sr != null && sr.sprite != null) sb.Append(" [").Append(sr.sprite.name).Append(']');
                Graphic gr = g.GetComponent<Graphic>();
                if (gr != null && !gr.enabled) sb.Append(" (off)");
                else if (gr != null && gr.color.a == 0f) sb.Append(" (clear)");
                output.WriteLine(sb.ToString());
            }
        }
    }
}
