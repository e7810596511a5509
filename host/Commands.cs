/*
 * Turns one typed line into a simulated input, a wait or a readout of the live scene, and returns
 * as text whatever the command answers plus anything written to the console while it ran. Run
 * swaps the console writer for a buffer and calls Follow, which splits the line into words and
 * dispatches. Tap and drag look up an object with Find, then send pointer events through Send to
 * that object or its nearest handling parent, while Input.SetMouse keeps the polled mouse in step
 * and Engine.Step advances frames between phases. Touch moves only the mouse. Show assembles a
 * report through Describe. Bad input comes back as "error: ..." text rather than as an exception.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace Host
{
    /// <summary>
    /// The typed commands: tap, drag, touch, wait, show, scene. Each command is followed by one frame.
    /// </summary>
    public static class Commands
    {
        /// <summary>Frames a drag spends between two of its points.</summary>
        const int DragFrames = 6;

        /// <summary>
        /// Invariant culture makes "1.5" parse and print the same on every machine; a culture with
        /// comma decimals would otherwise misread coordinates and seconds.
        /// </summary>
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        /// <summary>Follows one typed line and returns what it and the game printed meanwhile.</summary>
        public static string Run(string line)
        {
            // The game's own console output during the command's frames is captured in this
            // buffer, so it comes back in order with the answer.
            TextWriter old = Console.Out;
            StringWriter sw = new StringWriter();
            Console.SetOut(sw);
            try
            {
                // A null answer means there is nothing to print, as for touch, wait or a blank
                // line.
                string answer = Follow(line);
                if (null != answer)
                    sw.WriteLine(answer);
            }
            catch (Exception e)
            {
                // Any exception from the command or from the frames it steps becomes a single
                // error line, so the reading loop keeps going.
                sw.WriteLine("error: " + e.GetType().Name + ": " + e.Message);
            }
            finally
            {
                // Restoring in finally keeps later output, including the caller's own writes, from
                // going into a discarded buffer after an exception.
                Console.SetOut(old);
            }
            return sw.ToString();
        }

        static string Follow(string line)
        {
            // A null separator splits on any whitespace and RemoveEmptyEntries drops the gaps, so
            // "  tap   A/B " gives ["tap", "A/B"].
            string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return null;
            string cmd = words[0];
            switch (cmd)
            {
                case "tap":
                    if (words.Length < 2) return "error: usage: tap PATH";
                    // The path is cut from the raw line instead of taken from words[1], so a name
                    // holding spaces stays whole.
                    return Tap(Rest(line, cmd));
                case "drag":
                    {
                        // The command, the path and at least two x y pairs give an even count of
                        // six or more; "drag A 0 0 10 10" has six words. The path here is
                        // words[1], so it cannot hold a space.
                        if (words.Length < 6 || words.Length % 2 != 0) return "error: usage: drag PATH X1 Y1 X2 Y2 ...";
                        List<Vector2> points;
                        if (!Points(words, 2, out points)) return "error: bad number in: " + line.Trim();
                        return Drag(words[1], points);
                    }
                case "touch":
                    {
                        // Only pairs follow the word "touch", so the count is odd and at least
                        // three; "touch 5 5" is a single point.
                        if (words.Length < 3 || words.Length % 2 != 1) return "error: usage: touch X1 Y1 X2 Y2 ...";
                        List<Vector2> points;
                        if (!Points(words, 1, out points)) return "error: bad number in: " + line.Trim();
                        Touch(points);
                        return null;
                    }
                case "wait":
                    {
                        float s;
                        // A missing, non-numeric or negative value is rejected, while zero is
                        // accepted.
                        if (words.Length != 2 || !float.TryParse(words[1], NumberStyles.Float, Inv, out s) || s < 0)
                            return "error: usage: wait SECONDS";
                        Engine.Run(s);
                        return null;
                    }
                case "show":
                    {
                        if (words.Length < 2) return "error: usage: show PATH";
                        // The report is taken before the frame is stepped, so it shows the scene
                        // as it stood when the line was typed.
                        string shown = Show(Rest(line, cmd));
                        Engine.Step();
                        return shown;
                    }
                case "scene":
                    if (words.Length != 1) return "error: usage: scene";
                    string name = SceneManager.GetActiveScene().name;
                    Engine.Step();
                    return name;
                default:
                    return "error: unknown command '" + cmd + "' (tap, drag, touch, wait, show, scene)";
            }
        }

        /// <summary>The line after its command word: a path may hold spaces ("Main Camera").</summary>
        static string Rest(string line, string cmd)
        {
            // Cutting cmd.Length characters from the trimmed line works because words[0] is the
            // line's first word.
            return line.Trim().Substring(cmd.Length).Trim();
        }

        static bool Points(string[] words, int from, out List<Vector2> points)
        {
            points = new List<Vector2>();
            // Returns false at the first number that fails to parse. The i + 1 bound would stop
            // before an unpaired last word, but the callers' count checks leave none.
            for (int i = from; i + 1 < words.Length; i += 2)
            {
                float x, y;
                if (!float.TryParse(words[i], NumberStyles.Float, Inv, out x) || !float.TryParse(words[i + 1], NumberStyles.Float, Inv, out y))
                    return false;
                points.Add(new Vector2(x, y));
            }
            return true;
        }

        #region Paths

        /// <summary>Root/Child/...: the root is found by name among the live roots (kept ones too), the rest below it.</summary>
        public static GameObject Find(string path)
        {
            // The part before the first slash names the root, looked up with a leading "/" so that
            // only a top-level object matches. Transform.Find then resolves the rest, which may
            // itself hold further slashes.
            int slash = path.IndexOf('/');
            GameObject root = GameObject.Find("/" + (slash < 0 ? path : path.Substring(0, slash)));
            if (null == root || slash < 0)
                return root;
            Transform t = root.transform.Find(path.Substring(slash + 1));
            return null == t ? null : t.gameObject;
        }

        static string NoObject(string path)
        {
            return "error: no object " + path;
        }

        #endregion

        #region Pointer

        static Vector2 ScreenOf(GameObject go)
        {
            // The tap lands where the main camera projects the object's world position; depth is
            // dropped.
            Vector3 s = Camera.main.WorldToScreenPoint(go.transform.position);
            return new Vector2(s.x, s.y);
        }

        /// <summary>Hands the event to the object or, as the event system does, to the nearest parent that takes it.</summary>
        static GameObject Send<T>(GameObject go, BaseEventData data, ExecuteEvents.EventFunction<T> f) where T : IEventSystemHandler
        {
            // Walks from the object up to its root and stops at the first object whose handler
            // ran; returns null when none did.
            for (Transform t = go.transform; null != t; t = t.parent)
            {
                if (ExecuteEvents.Execute(t.gameObject, data, f))
                    return t.gameObject;
            }
            return null;
        }

        static PointerEventData Pointer(Vector2 position)
        {
            // Each gesture builds new event data, with press and current position equal and no
            // movement yet.
            PointerEventData data = new PointerEventData(EventSystem.current);
            data.button = PointerEventData.InputButton.Left;
            data.position = position;
            data.pressPosition = position;
            data.delta = Vector2.zero;
            return data;
        }

        static string Tap(string path)
        {
            GameObject go = Find(path);
            if (null == go)
                return NoObject(path);
            Vector2 pos = ScreenOf(go);
            EventSystem es = EventSystem.current;
            // The event system is told the pointer is over the target for the length of the
            // gesture, and this is cleared at the end so later input is not reported as over it.
            if (null != es)
                es.pointerOverObject = go;
            PointerEventData data = Pointer(pos);
            // The polled mouse goes down at the same screen point, so code reading Input sees the
            // press in the same frame as the down event.
            Input.SetMouse(pos, true);
            // Records which object took the press, in the same field the event system fills.
            data.pointerPress = Send(go, data, ExecuteEvents.pointerDownHandler);
            // One frame passes between down and up, so the press lasts a frame.
            Engine.Step();
            Input.SetMouse(pos, false);
            // Up and click are both sent starting from the tapped object, whichever ancestor took
            // the down.
            Send(go, data, ExecuteEvents.pointerUpHandler);
            Send(go, data, ExecuteEvents.pointerClickHandler);
            Engine.Step();
            if (null != EventSystem.current)
                EventSystem.current.pointerOverObject = null;
            return null;
        }

        /// <summary>The positions of each frame: the first point, then DragFrames steps towards each next one.</summary>
        static List<Vector2> Path(List<Vector2> points)
        {
            // Example: points (0, 0) and (60, 0) give 7 frames at x 0, 10, 20 … 60; each further
            // point adds 6. k starts at 1 so a shared point is not repeated.
            List<Vector2> frames = new List<Vector2> { points[0] };
            for (int i = 1; i < points.Count; i++)
            {
                for (int k = 1; k <= DragFrames; k++)
                    frames.Add(Vector2.Lerp(points[i - 1], points[i], (float)k / DragFrames));
            }
            return frames;
        }

        static string Drag(string path, List<Vector2> points)
        {
            GameObject go = Find(path);
            if (null == go)
                return NoObject(path);
            List<Vector2> frames = Path(points);
            EventSystem es = EventSystem.current;
            if (null != es)
                es.pointerOverObject = go;
            PointerEventData data = Pointer(frames[0]);
            Input.SetMouse(frames[0], true);
            // If nothing takes the down, press is null and the pointer-up later falls back to the
            // dragged object itself.
            GameObject press = Send(go, data, ExecuteEvents.pointerDownHandler);
            data.pointerPress = press;
            Send(go, data, ExecuteEvents.initializePotentialDrag);
            data.dragging = true;
            // The object that took the drag's start takes the rest of it.
            GameObject target = Send(go, data, ExecuteEvents.beginDragHandler) ?? go;
            // When no object takes the begin-drag, the dragged object receives the drag events
            // anyway.
            data.pointerDrag = target;
            Engine.Step();
            for (int i = 1; i < frames.Count; i++)
            {
                // The delta is the step since the previous frame, (10, 0) in the example above.
                data.delta = frames[i] - frames[i - 1];
                data.position = frames[i];
                Input.SetMouse(frames[i], true);
                Send(target, data, ExecuteEvents.dragHandler);
                Engine.Step();
            }
            Vector2 last = frames[frames.Count - 1];
            Input.SetMouse(last, false);
            data.delta = Vector2.zero;
            Send(target, data, ExecuteEvents.endDragHandler);
            data.dragging = false;
            // The pointer-up goes to the object that took the press, as a real release would.
            Send(press ?? go, data, ExecuteEvents.pointerUpHandler);
            Engine.Step();
            if (null != EventSystem.current)
                EventSystem.current.pointerOverObject = null;
            return null;
        }

        static void Touch(List<Vector2> points)
        {
            // Clearing it means the touch is not reported as over any object left from an earlier
            // gesture.
            if (null != EventSystem.current)
                EventSystem.current.pointerOverObject = null;
            foreach (Vector2 p in Path(points))
            {
                Input.SetMouse(p, true);
                Engine.Step();
            }
            // The release happens at the last given point, which is also the last frame of the
            // path.
            Input.SetMouse(points[points.Count - 1], false);
            Engine.Step();
        }

        #endregion

        #region Show

        static string F(float f)
        {
            // Up to three decimals with trailing zeros dropped: 1.5 gives "1.5", 2 gives "2",
            // 0.12345 gives "0.123".
            return f.ToString("0.###", Inv);
        }

        static string V(Vector3 v)
        {
            // Only x and y are printed; z is left out.
            return "(" + F(v.x) + ", " + F(v.y) + ")";
        }

        static string C(Color c)
        {
            return "(" + F(c.r) + ", " + F(c.g) + ", " + F(c.b) + ", " + F(c.a) + ")";
        }

        static string SpriteName(Sprite s)
        {
            return null == s ? "none" : s.name;
        }

        static string Show(string path)
        {
            GameObject go = Find(path);
            if (null == go)
                return NoObject(path);
            StringBuilder sb = new StringBuilder();
            // "inactive (parent off)" is for an object switched on itself under an ancestor that
            // is off.
            sb.AppendLine(path + ": " + (go.activeInHierarchy ? "active" : go.activeSelf ? "inactive (parent off)" : "inactive"));
            RectTransform rt = go.transform as RectTransform;
            // UI objects report their anchored position, all others their local position.
            sb.AppendLine("position: world " + V(go.transform.position) + " anchored " + V(null != rt ? (Vector3)rt.anchoredPosition : go.transform.localPosition)
                + " scale " + F(go.transform.localScale.x) + " rotation " + F(go.transform.localEulerAngles.z));
            foreach (Component c in go.GetComponents<Component>())
            {
                string line = Describe(c);
                if (null != line)
                    sb.AppendLine(line);
            }
            int active = 0;
            StringBuilder children = new StringBuilder();
            // Counts each child's own active flag, not its hierarchy state. Two children, the
            // second off, print "children: 1 of 2 active: A, B (off)".
            for (int i = 0; i < go.transform.childCount; i++)
            {
                GameObject child = go.transform.GetChild(i).gameObject;
                if (child.activeSelf)
                    active++;
                children.Append(i == 0 ? " " : ", ").Append(child.name).Append(child.activeSelf ? "" : " (off)");
            }
            sb.AppendLine("children: " + active + " of " + go.transform.childCount + " active" + (go.transform.childCount > 0 ? ":" + children : ""));
            // The last line break is trimmed because Run's WriteLine adds one.
            return sb.ToString().TrimEnd();
        }

        static string Enabled(Behaviour b)
        {
            return b.enabled ? "" : " (disabled)";
        }

        static string Describe(Component c)
        {
            // Checks run in order and the first match wins, so specific types come before the
            // Behaviour and plain Component fallbacks; the transform is covered by the position
            // line.
            if (c is Transform)
                return null;
            if (c is Image)
            {
                Image i = (Image)c;
                return "Image" + Enabled(i) + ": sprite " + SpriteName(i.sprite) + ", color " + C(i.color);
            }
            if (c is Text)
            {
                Text t = (Text)c;
                return "Text" + Enabled(t) + ": \"" + t.text + "\", color " + C(t.color);
            }
            if (c is Toggle)
            {
                Toggle t = (Toggle)c;
                return "Toggle" + Enabled(t) + ": isOn " + t.isOn;
            }
            if (c is Button)
            {
                Button b = (Button)c;
                return "Button" + Enabled(b) + ": interactable " + b.interactable;
            }
            if (c is SpriteRenderer)
            {
                SpriteRenderer s = (SpriteRenderer)c;
                return "SpriteRenderer" + (s.enabled ? "" : " (disabled)") + ": sprite " + SpriteName(s.sprite) + ", color " + C(s.color);
            }
            if (c is Collider2D)
            {
                Collider2D col = (Collider2D)c;
                return c.GetType().Name + ": " + (col.enabled ? "enabled" : "disabled");
            }
            if (c is RenderTexturePainter)
            {
                RenderTexturePainter p = (RenderTexturePainter)c;
                // Coverage, alpha and source are read only once the painter reports IsInited.
                return "RenderTexturePainter" + Enabled(p) + ": coverage " + (p.IsInited ? F(p.Coverage) + ", alpha " + F(p.CanvasAlpha) + ", source " + (null == p.SourceTexture ? "none" : p.SourceTexture.name) : "not inited");
            }
            if (c is AudioSource)
            {
                AudioSource a = (AudioSource)c;
                return "AudioSource: " + (null == a.clip ? "no clip" : a.clip.name) + (a.isPlaying ? ", playing" : "") + (a.loop ? ", loop" : "") + (a.mute ? ", mute" : "");
            }
            if (c is ParticleSystem)
                return "ParticleSystem: " + (((ParticleSystem)c).isPlaying ? "playing" : "stopped");
            if (c is Particle2DSystem)
                return "Particle2DSystem: " + (((Particle2DSystem)c).isPlaying ? "playing" : "stopped");
            if (c is Behaviour)
                return c.GetType().Name + Enabled((Behaviour)c);
            return c.GetType().Name;
        }

        #endregion
    }
}
