using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using Peltalix.Nonogram.CodeBase.DI;
using Peltalix.Nonogram.CodeBase.Menu.Levels;
using Peltalix.Nonogram.CodeBase.Menu.Main;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Peltalix.Player
{
    // One run of the game: builds the project context and the scenes, then runs typed commands.
    public sealed class PlayerSession
    {
        private const int FramesPerCommand = 30;
        private const int DragSteps = 10;

        private readonly StringBuilder _log = new StringBuilder();

        private PlayerSession()
        {
        }

        public static PlayerSession Start()
        {
            var session = new PlayerSession();
            EngineHost.Reset();
            EngineHost.LogSink = line => session._log.AppendLine(line);
            EngineHost.Boot(typeof(ProjectInstaller).Assembly);
            EngineHost.Build(ProjectScene.Build);
            EngineHost.RegisterScene(0, "Menu", MenuScene.Build);
            EngineHost.RegisterScene(1, "Level", LevelScene.Build);
            SceneManager.LoadScene(0);
            // Longer real pauses at the start: the first web request (online time) takes a while.
            session.Frames(FramesPerCommand, 10);
            return session;
        }

        // What the game logged since the last call.
        public string TakeLog()
        {
            string text = _log.ToString();
            _log.Clear();
            return text;
        }

        public string Execute(string commandLine)
        {
            string line = (commandLine ?? string.Empty).Trim();
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string command = words.Length > 0 ? words[0].ToLowerInvariant() : string.Empty;
            string rest = words.Length > 1 ? line.Substring(words[0].Length).Trim() : string.Empty;
            string output = string.Empty;

            try
            {
                output = Run(command, rest, words);
            }
            catch (Exception e)
            {
                output = "[Exception] " + e;
            }

            return TakeLog() + (output.Length > 0 ? output + Environment.NewLine : string.Empty);
        }

        private string Run(string command, string rest, string[] words)
        {
            GameObject target;

            switch (command)
            {
                case "":
                    Frames(FramesPerCommand);
                    return string.Empty;
                case "show":
                    return Show(rest.Length == 0 ? null : rest);
                case "click":
                    if ((target = Find(rest)) == null)
                    {
                        return Unknown(rest);
                    }

                    PointerSimulator.Click(target);
                    break;
                case "tap":
                case "hold":
                    string name = command == "tap" ? rest : Join(words, 1, words.Length - 1);

                    if ((target = Find(name)) == null)
                    {
                        return Unknown(name);
                    }

                    Press(0, Center(target), command == "tap" ? 2f / 60 : Number(words[^1]));
                    break;
                case "drag":
                    for (int split = 2; split < words.Length; split++)
                    {
                        GameObject from = Find(Join(words, 1, split));
                        GameObject to = Find(Join(words, split, words.Length));

                        if (from != null && to != null)
                        {
                            Drag(0, Center(from), Center(to));
                            return Settle();
                        }
                    }

                    return "No active objects for drag " + rest;
                case "scroll":
                    name = Join(words, 1, words.Length - 2);

                    if ((target = Find(name)) == null)
                    {
                        return Unknown(name);
                    }

                    Vector2 start = Center(target);
                    Drag(1, start, start + new Vector2(Number(words[^2]), Number(words[^1])));
                    break;
                case "type":
                    for (int split = 2; split <= words.Length; split++)
                    {
                        if ((target = Find(Join(words, 1, split))) != null && target.GetComponent<TMP_InputField>() != null)
                        {
                            var input = target.GetComponent<TMP_InputField>();
                            string text = Join(words, split, words.Length);
                            input.text = text;
                            input.onEndEdit.Invoke(text);
                            return Settle();
                        }
                    }

                    return "No active input field in: " + rest;
                case "slide":
                    name = Join(words, 1, words.Length - 1);

                    if ((target = Find(name)) == null || target.GetComponent<Slider>() == null)
                    {
                        return "No active slider named '" + name + "'";
                    }

                    target.GetComponent<Slider>().value = Number(words[^1]);
                    break;
                case "wait":
                    Wait(Number(rest));
                    break;
                case "quit":
                    EngineHost.Quit();
                    return "Bye";
                default:
                    return "Unknown command '" + command + "'. Commands: show [name], click <name>, hold <name> <seconds>, "
                        + "tap <name>, drag <from> <to>, scroll <name> <dx> <dy>, type <name> <text>, slide <name> <value>, wait <seconds>, quit";
            }

            return Settle();
        }

        private string Settle()
        {
            Frames(FramesPerCommand);
            return string.Empty;
        }

        // Frames with a short real pause each, so awaited delays and web requests can complete.
        private void Frames(int count, int sleepMs = 1)
        {
            for (int i = 0; i < count; i++)
            {
                EngineHost.Frame();
                Thread.Sleep(sleepMs);
            }

            NameClones();
        }

        private void Wait(float seconds)
        {
            for (float left = seconds; left > 0; left -= 0.1f)
            {
                EngineHost.RunSeconds(Math.Min(0.1f, left));
                Thread.Sleep(2);
            }

            Frames(FramesPerCommand);
        }

        // The mouse pressed at a point for a while, then released.
        private void Press(int button, Vector2 point, float seconds)
        {
            Input.SetMousePosition(point);
            EngineHost.Frame();
            Input.SetMouseButton(button, true);
            EngineHost.Frame();
            EngineHost.RunSeconds(seconds);
            Input.SetMouseButton(button, false);
        }

        private void Drag(int button, Vector2 from, Vector2 to)
        {
            Input.SetMousePosition(from);
            EngineHost.Frame();
            Input.SetMouseButton(button, true);
            // Held a moment at the start, as a finger rests before moving.
            EngineHost.RunSeconds(0.1f);

            for (int i = 1; i <= DragSteps; i++)
            {
                Input.SetMousePosition(Vector2.Lerp(from, to, (float)i / DragSteps));
                EngineHost.Frame();
            }

            Input.SetMouseButton(button, false);
        }

        private static Vector2 Center(GameObject go)
        {
            return PointerSimulator.ScreenCenter(go);
        }

        private static float Number(string text)
        {
            return float.Parse(text, CultureInfo.InvariantCulture);
        }

        private static string Join(string[] words, int from, int to)
        {
            return from >= to ? string.Empty : string.Join(" ", words, from, to - from);
        }

        private static string Unknown(string name)
        {
            return "No active object named '" + name + "'";
        }

        // The first active object with that name or path end `Parent/Child` (exact, else ignoring case).
        private static GameObject Find(string name)
        {
            List<GameObject> all = Active().ToList();
            return all.FirstOrDefault(g => Named(g, name, StringComparison.Ordinal))
                ?? all.FirstOrDefault(g => Named(g, name, StringComparison.OrdinalIgnoreCase));
        }

        private static bool Named(GameObject go, string name, StringComparison comparison)
        {
            Transform at = go.transform;
            string[] parts = name.Split('/');

            for (int i = parts.Length - 1; i >= 0; i--, at = at.parent)
            {
                if (at == null || !string.Equals(at.name, parts[i], comparison))
                {
                    return false;
                }
            }

            return true;
        }

        private static IEnumerable<GameObject> Active()
        {
            foreach (GameObject root in EngineHost.Roots)
            {
                foreach (GameObject go in Tree(root))
                {
                    yield return go;
                }
            }
        }

        private static IEnumerable<GameObject> Tree(GameObject go)
        {
            if (go == null || !go.activeSelf)
            {
                yield break;
            }

            yield return go;

            foreach (Transform child in go.transform)
            {
                foreach (GameObject inner in Tree(child.gameObject))
                {
                    yield return inner;
                }
            }
        }

        // Spawned copies get unique names: Card_<bucket>, Level_<n>, else <prefab>_<n>.
        private static void NameClones()
        {
            foreach (GameObject go in Active().Where(g => g.name.EndsWith("(Clone)")).ToList())
            {
                string prefab = go.name.Substring(0, go.name.Length - "(Clone)".Length);
                int index = 1;

                if (go.transform.parent != null)
                {
                    foreach (Transform sibling in go.transform.parent)
                    {
                        if (sibling == go.transform)
                        {
                            break;
                        }

                        index++;
                    }
                }

                if (go.GetComponent<Category>() != null)
                {
                    go.name = "Card_" + go.GetComponentInChildren<TMP_Text>().text.Replace(' ', '_');
                }
                else
                {
                    go.name = (go.GetComponent<SelectLevelItem>() != null ? "Level" : prefab) + "_" + index;
                }
            }
        }

        private static string Show(string name)
        {
            var text = new StringBuilder();

            if (name == null)
            {
                foreach (GameObject root in EngineHost.Roots)
                {
                    Describe(root, 0, text);
                }

                return text.ToString().TrimEnd();
            }

            GameObject target = Find(name);

            if (target == null)
            {
                return Unknown(name);
            }

            Describe(target, 0, text);
            return text.ToString().TrimEnd();
        }

        // One line per active object: name, then texts and control states.
        private static void Describe(GameObject go, int depth, StringBuilder text)
        {
            if (!go.activeSelf)
            {
                return;
            }

            text.Append(' ', depth * 2).Append(go.name);
            var input = go.GetComponent<TMP_InputField>();
            var label = go.GetComponent<TMP_Text>();
            var button = go.GetComponent<Button>();
            var toggle = go.GetComponent<Toggle>();
            var slider = go.GetComponent<Slider>();
            var image = go.GetComponent<Image>();
            var raw = go.GetComponent<RawImage>();
            var sprite = go.GetComponent<SpriteRenderer>();

            if (label != null)
            {
                text.Append(" \"").Append(label.text).Append('"');
            }

            if (input != null)
            {
                text.Append(" input \"").Append(input.text).Append('"');
            }

            if (button != null)
            {
                text.Append(button.interactable ? " button" : " button(off)");
            }

            if (toggle != null)
            {
                text.Append(toggle.isOn ? " toggle on" : " toggle off");
            }

            if (slider != null)
            {
                text.Append(" slider ").Append(slider.value.ToString(CultureInfo.InvariantCulture));
            }

            if (image != null)
            {
                text.Append(" image ").Append(Hex(image.color)).Append(image.sprite != null ? " " + image.sprite.name : string.Empty);
            }

            if (go.GetComponent<Outline>() is Outline outline && outline.enabled)
            {
                text.Append(" outlined");
            }

            if (raw != null && raw.texture != null)
            {
                text.Append(" picture ").Append(raw.texture.width).Append('x').Append(raw.texture.height);
            }

            if (sprite != null)
            {
                text.Append(" sprite ").Append(Hex(sprite.color)).Append(sprite.sprite != null ? " " + sprite.sprite.name : string.Empty);
            }

            text.AppendLine();

            foreach (Transform child in go.transform)
            {
                Describe(child.gameObject, depth + 1, text);
            }
        }

        private static string Hex(Color color)
        {
            return "#" + string.Concat(new[] { color.r, color.g, color.b, color.a }.Select(c => Mathf.RoundToInt(Mathf.Clamp01(c) * 255).ToString("X2")));
        }
    }
}
