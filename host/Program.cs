// The start program: opens the Game scene, runs the stand-in's frames at a fixed step of 1/60 s,
// turns typed commands into input and prints what a player would see.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandardAssets.SceneUtils;

namespace Host
{
    /// <summary>
    /// Drives an engine scene from typed lines. Input commands set mouse or key state, run frames
    /// so scripts read it, then release it and run one more frame so the release is read too. A
    /// print runs no frame. Session keeps no fields of its own, and its constructor resets the
    /// engine through Scenes.Setup.
    /// </summary>
    public class Session
    {
        /// <summary>
        /// Passed to every EngineLoop.Step, so 60 frames advance one second of step time; for
        /// example, wait 600 steps ten seconds.
        /// </summary>
        public const float FrameTime = 1f / 60f;
        /// <summary>
        /// Printed at start and for any line that fails to parse or match. Key and hold take a
        /// KeyCode name, and the coordinates are screen pixels.
        /// </summary>
        const string Usage = "usage: key NAME | hold NAME FRAMES | mouse X Y | click X Y | dblclick X Y | drag X1 Y1 X2 Y2 | rclick X Y | scroll AMOUNT | button build|shoot|nextcamera|scene|url | wait FRAMES | load SCENE | print";

        /// <summary>
        /// Setup must run before LoadScene: it resets the engine and registers the Game and Samples
        /// scenes that LoadScene opens by name.
        /// </summary>
        public Session(string scene = "Game")
        {
            Scenes.Setup();
            SceneManager.LoadScene(scene);
        }

        /// <summary>
        /// Reads standard input until it ends, when ReadLine returns null. No frame runs between
        /// lines except those a command asks for.
        /// </summary>
        public static void Main()
        {
            Session session = new Session();
            Console.WriteLine("Game scene open. " + Usage);
            string line;
            while ((line = Console.ReadLine()) != null)
                session.Run(line);
        }

        /// <summary>
        /// Steps the engine count times at FrameTime. Zero or a negative count runs nothing, so
        /// wait 0 does nothing.
        /// </summary>
        public void Frames(int count)
        {
            for (int i = 0; i < count; i++) EngineLoop.Step(FrameTime);
        }

        /// <summary>
        /// Parses with the invariant culture, so 1.5 reads the same under any system locale. Bad
        /// text throws FormatException, which Run turns into the usage line.
        /// </summary>
        static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

        /// <summary>
        /// Only sets the position; scripts see it on the next frame, so every caller runs at least
        /// one frame afterwards.
        /// </summary>
        void MouseTo(string x, string y) { Input.mousePosition = new Vector3(F(x), F(y), 0f); }

        /// <summary>
        /// Holds the button for the given frames, then releases it and runs one frame so scripts
        /// see the release. A click is therefore two frames, one down and one up. A dblclick is
        /// four, with its two downs two frames apart.
        /// </summary>
        void Press(int button, int frames)
        {
            Input.SetMouseButton(button, true);
            Frames(frames);
            Input.SetMouseButton(button, false);
            Frames(1);
        }

        /// <summary>Runs one command line; a wrong line gets the usage and nothing else happens.</summary>
        public void Run(string line)
        {
            // Splits on single spaces and drops empty entries, so runs of spaces are allowed. A
            // blank line returns before any frame runs.
            string[] a = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (a.Length == 0) return;
            // As in the engine, a scene just opened runs its first frame before any command reaches it.
            if (Scenes.OpenedAt == Time.frameCount) Frames(1);
            try
            {
                // Keys the switch on name and argument count, so drag 0 0 100 50 becomes drag/4. A
                // known name with the wrong count, or a name in other letter case, falls to
                // default.
                switch (a[0] + "/" + (a.Length - 1))
                {
                    case "key/1": Hold(a[1], "1"); break;
                    case "hold/2": Hold(a[1], a[2]); break;
                    case "mouse/2": MouseTo(a[1], a[2]); Frames(1); break;
                    case "click/2": MouseTo(a[1], a[2]); Press(0, 1); break;
                    case "dblclick/2": MouseTo(a[1], a[2]); Press(0, 1); Press(0, 1); break;
                    case "rclick/2": MouseTo(a[1], a[2]); Press(1, 1); break;
                    case "drag/4": Drag(F(a[1]), F(a[2]), F(a[3]), F(a[4])); break;
                    case "scroll/1": Input.SetScroll(F(a[1])); Frames(1); break;
                    // For a name the scene lacks, Button throws before this frame runs, so a
                    // rejected button runs no frame.
                    case "button/1": Button(a[1]); Frames(1); break;
                    case "wait/1": Frames(int.Parse(a[1])); break;
                    // No frame runs here; the check at the top of the next Run gives the new scene
                    // its first frame before that command.
                    case "load/1": SceneManager.LoadScene(a[1]); break;
                    // Runs no frame, but Print drains the day events and each source's played
                    // sounds, so each print shows only what happened since the previous one.
                    case "print/0": Console.Write(Print()); break;
                    default: Console.WriteLine(Usage); break;
                }
            }
            catch (FormatException)
            {
                Console.WriteLine(Usage);
            }
            catch (ArgumentException)
            {
                Console.WriteLine(Usage);
            }
        }

        /// <summary>
        /// Parses the name ignoring case, so space and Space both give KeyCode.Space. Parsing comes
        /// before SetKey, so an unknown name leaves no key held. key NAME is hold NAME 1: one frame
        /// down, one frame up.
        /// </summary>
        void Hold(string key, string frames)
        {
            KeyCode code = Enum.Parse<KeyCode>(key, true);
            Input.SetKey(code, true);
            Frames(int.Parse(frames));
            Input.SetKey(code, false);
            Frames(1);
        }

        /// <summary>
        /// Presses at the start point for one frame, moves in ten equal steps of one frame each,
        /// then releases for a last frame: twelve frames in all.
        /// </summary>
        void Drag(float x1, float y1, float x2, float y2)
        {
            Input.mousePosition = new Vector3(x1, y1, 0f);
            Input.SetMouseButton(0, true);
            Frames(1);
            for (int i = 1; i <= 10; i++)
            {
                // Step i is i tenths of the way. For drag 0 0 100 50 the positions are (10, 5),
                // (20, 10) and so on, up to (100, 50) at i = 10.
                Input.mousePosition = new Vector3(x1 + (x2 - x1) * i / 10f, y1 + (y2 - y1) * i / 10f, 0f);
                Frames(1);
            }
            Input.SetMouseButton(0, false);
            Frames(1);
        }

        /// <summary>The scene's UI buttons and what they are wired to; one the open scene lacks is a wrong line.</summary>
        static void Button(string name)
        {
            Player player = UnityEngine.Object.FindObjectOfType<Player>();
            CameraSwitch cameras = UnityEngine.Object.FindObjectOfType<CameraSwitch>();
            SceneAndURLLoader loader = UnityEngine.Object.FindObjectOfType<SceneAndURLLoader>();
            switch (name)
            {
                case "build" when player != null: player.CreatePlaceableBuild(player.placeableBuildTest); break;
                case "shoot" when player != null: player.CatapultShootMode(); break;
                case "nextcamera" when cameras != null: cameras.NextCamera(); break;
                case "scene" when loader != null: loader.SceneLoad("Samples"); break;
                case "url" when loader != null: loader.LoadURL("https://example.org/rts"); break;
                default: throw new ArgumentException(name);
            }
        }

        /// <summary>
        /// One decimal and the invariant culture, so output does not vary by locale; (2.04, 0,
        /// -3.46) prints as (2.0, 0.0, -3.5).
        /// </summary>
        static string V(Vector3 v) { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", v.x, v.y, v.z); }

        /// <summary>
        /// Drops the depth and rounds to whole pixels, so the printed pair can be typed back into
        /// click or drag.
        /// </summary>
        static string Screen(Camera cam, Vector3 p)
        {
            Vector3 s = cam.WorldToScreenPoint(p);
            return string.Format(CultureInfo.InvariantCulture, "({0:F0}, {1:F0})", s.x, s.y);
        }

        /// <summary>What a player would see, in lines.</summary>
        public static string Print()
        {
            StringBuilder sb = new StringBuilder();
            Player player = UnityEngine.Object.FindObjectOfType<Player>();
            // No Player means the Samples scene, which gets its own report.
            if (player == null) return PrintSamples(sb);
            Camera cam = Camera.main;
            sb.AppendLine(string.Format("gold {0} wood {1} population {2} state {3}", player.Gold, player.Wood, player.Population, player.CurrState));
            DayNightCycleController clock = ObjRegistry.GetObj<DayNightCycleController>();
            // Lists the day events gathered since the last print; the clear below makes each event
            // appear only once.
            sb.AppendLine(string.Format("clock {0} {1} night {2} events: {3}", MathUtils.HourFormat24(clock.CurrHour), clock.CurrState, clock.IsNight(), string.Join(", ", Scenes.DayEvents)));
            Scenes.DayEvents.Clear();
            ClickableUIManager ui = ObjRegistry.GetObj<ClickableUIManager>();
            int icons = 0;
            // Enumerating a Transform walks its direct children, so this counts the active images
            // under the frame, the first image included.
            foreach (Transform icon in ui.imagesFrame)
                if (icon.gameObject.activeSelf) icons++;
            List<string> selected = new List<string>();
            // Guards against a missing controller or selection, so print works in any player
            // state.
            if (player.UnitController != null && player.UnitController.SelectedElements != null)
                foreach (Clickable c in player.UnitController.SelectedElements) selected.Add(c.ClickableType.ToString());
            sb.AppendLine(string.Format("selection [{0}] panel {1} icons {2}", string.Join(", ", selected), ui.CurrShownClickable, icons));
            // n numbers the units within this print only, in FindObjectsOfType order.
            int n = 0;
            foreach (BaseUnit u in UnityEngine.Object.FindObjectsOfType<BaseUnit>())
            {
                Healthbar hp = u.GetComponentInChildren<Healthbar>();
                // Only villagers carry resources, so other units get no suffix.
                string carry = u is Villager v ? string.Format(" gold {0} wood {1}", v.gold, v.wood) : "";
                sb.AppendLine(string.Format("unit {0} {1} pos {2} screen {3} hp {4} dead {5} selected {6}{7}", n++, u.ClickableType, V(u.transform.position), Screen(cam, u.transform.position), hp.CurrHp, u.Dead, u.Selected, carry));
            }
            foreach (BaseBuild b in UnityEngine.Object.FindObjectsOfType<BaseBuild>())
            {
                Healthbar hp = b.GetComponentInChildren<Healthbar>();
                MeshFilter mesh = b.GetComponent<MeshFilter>();
                // The mesh name shows which construction mesh the MeshFilter holds. Hp shows - for
                // a building with no Healthbar child.
                sb.AppendLine(string.Format("building {0} pos {1} screen {2} construction {3} mesh {4} hp {5} beingBuilt {6}", b.ClickableType, V(b.transform.position), Screen(cam, b.transform.position), b.ConstructionState, mesh != null && mesh.mesh != null ? mesh.mesh.name : "-", hp != null ? hp.CurrHp.ToString(CultureInfo.InvariantCulture) : "-", b.BeingBuilt));
            }
            foreach (GoldMine m in UnityEngine.Object.FindObjectsOfType<GoldMine>())
                sb.AppendLine(string.Format("goldmine pos {0} screen {1} ore {2}", V(m.transform.position), Screen(cam, m.transform.position), m.GoldOre));
            foreach (Wood w in UnityEngine.Object.FindObjectsOfType<Wood>())
                sb.AppendLine(string.Format("tree {0} pos {1} screen {2} logs {3}", w.name, V(w.transform.position), Screen(cam, w.transform.position), w.Logs));
            foreach (PlaceableBuild g in UnityEngine.Object.FindObjectsOfType<PlaceableBuild>())
                sb.AppendLine(string.Format("ghost pos {0} colour {1}", V(g.transform.position), g.GetComponent<MeshRenderer>().material.color));
            // Names each light by its parent, which is the building the lamp sits on.
            foreach (BuildingLight l in UnityEngine.Object.FindObjectsOfType<BuildingLight>())
                sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "light {0} intensity {1:F3}", l.transform.parent.name, l.GetComponent<Light>().intensity));
            foreach (CatapultStone s in UnityEngine.Object.FindObjectsOfType<CatapultStone>())
                sb.AppendLine("stone pos " + V(s.transform.position));
            // Sounds drains what each source recorded, so a clip shows up in one print only.
            sb.AppendLine("sounds: " + Sounds());
            sb.AppendLine(string.Format("camera rig {0} camera {1} main {2}", V(player.playerCamParentTransform.position), V(cam.transform.position), cam.name));
            CameraSwitch cameras = UnityEngine.Object.FindObjectOfType<CameraSwitch>();
            if (cameras != null) sb.AppendLine("menu camera: " + cameras.text.text);
            return sb.ToString();
        }

        /// <summary>
        /// Gathers the clip names each AudioSource recorded, then clears that source's record. The
        /// order follows FindObjectsOfType, then each source's record.
        /// </summary>
        static string Sounds()
        {
            List<string> played = new List<string>();
            foreach (AudioSource source in UnityEngine.Object.FindObjectsOfType<AudioSource>())
            {
                foreach (KeyValuePair<AudioClip, float> p in source.Played) played.Add(p.Key.name);
                source.Played.Clear();
            }
            return string.Join(", ", played);
        }

        /// <summary>
        /// Each line appears only when its object exists. Cloud files are listed, with their sizes
        /// in bytes, from the Clouds folder that Setup creates under Application.dataPath.
        /// </summary>
        static string PrintSamples(StringBuilder sb)
        {
            ExampleWheelController wheel = UnityEngine.Object.FindObjectOfType<ExampleWheelController>();
            if (wheel != null)
                sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "wheel spin {0} motion {1:F3}", V(wheel.GetComponent<Rigidbody>().angularVelocity), wheel.motionVectorRenderer.material.GetFloat("_MotionAmount")));
            RaymarchTest raymarch = UnityEngine.Object.FindObjectOfType<RaymarchTest>();
            if (raymarch != null)
            {
                Material m = raymarch.GetComponent<Renderer>().sharedMaterial;
                Vector4 c = m.GetVector("_SkyCenter");
                sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "raymarch sky center ({0:F1}, {1:F1}, {2:F1}) radius {3:F1}", c.x, c.y, c.z, m.GetFloat("_Radius")));
            }
            foreach (CatapultStone s in UnityEngine.Object.FindObjectsOfType<CatapultStone>())
                sb.AppendLine("stone pos " + V(s.transform.position));
            PlaceTargetWithMouse target = UnityEngine.Object.FindObjectOfType<PlaceTargetWithMouse>();
            if (target != null) sb.AppendLine("target pos " + V(target.transform.position));
            // Printed next to the target so the two positions can be compared.
            if (target != null) sb.AppendLine("follower pos " + V(target.setTargetOn.transform.position));
            string clouds = Path.Combine(Application.dataPath, "Art", "Textures", "Clouds");
            foreach (string file in Directory.GetFiles(clouds, "*.png"))
                sb.AppendLine(string.Format("cloud file {0} {1} bytes", Path.GetFileName(file), new FileInfo(file).Length));
            return sb.ToString();
        }
    }
}
