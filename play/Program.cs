/*
 * Drives the game from text commands read from standard input. Main boots once, which loads scene
 * 0, then hands each line to Commands.Run until input ends. Run splits a line into words and then
 * does one thing: advances time, holds a key or an axis for a span, clicks a button, prints the
 * visible UI, or calls a public method on a named object through reflection. Key presses, clicks
 * and method calls end with one extra frame. Parse and lookup failures print as error lines
 * instead of ending the loop.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Play
{
    /// <summary>Unity's part: builds the assets and scenes once, loads scene 0 and runs its first frame.</summary>
    public static class Game
    {
        /// <summary>
        /// Set only after Build and Register both return; later Boot calls skip straight to loading
        /// scene 0.
        /// </summary>
        static bool built;

        public static void Boot()
        {
            if (!built)
            {
                Assets.Build();
                Scenes.Register();
                built = true;
            }
            SceneManager.LoadScene(0);
            Host.Frame();
            Host.Frame();
        }
    }

    /// <summary>The player's input, one command a line (see README).</summary>
    public static class Commands
    {
        /// <summary>
        /// Numbers parse with the invariant culture, so 0.5 is always a half whatever the system
        /// locale.
        /// </summary>
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        static void Say(string s) => System.Console.WriteLine(s);

        public static void Run(string line)
        {
            line = line.Trim();
            // Blank lines and lines starting with # are skipped with no echo and no frame.
            if (line.Length == 0 || line.StartsWith("#")) return;
            Say("> " + line);
            // Repeated spaces yield no empty words; words[0] is the command and the rest are its
            // arguments.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            try
            {
                switch (words[0])
                {
                    // wait N advances time by N through Host.Run and runs no extra frame.
                    case "wait": Host.Run(float.Parse(words[1], Inv)); return;
                    // key K N holds K for N, releases it, then runs one more frame so the release
                    // is seen, e.g. key Space 0.5.
                    case "key":
                        KeyCode key = Enum.Parse<KeyCode>(words[1]);
                        Input.SetKey(key, true);
                        Host.Run(float.Parse(words[2], Inv));
                        Input.SetKey(key, false);
                        Host.Frame();
                        return;
                    // axis NAME V N sets the axis to V for N, then back to 0.
                    case "axis":
                        Input.SetAxis(words[1], float.Parse(words[2], Inv));
                        Host.Run(float.Parse(words[3], Inv));
                        Input.SetAxis(words[1], 0);
                        return;
                    // Takes everything after the six characters of "click ", so names containing
                    // spaces work; a bare click makes Substring throw ArgumentOutOfRangeException,
                    // an ArgumentException, which is printed.
                    case "click": Click(line.Substring(6).Trim()); break;
                    case "show": Show(); return;
                    default:
                        // Any other first word must be Object.Method, e.g. UIManager.changeUIStat
                        // main; text after the first word, if any, becomes the single argument.
                        int dot = words[0].IndexOf('.');
                        if (dot < 0) { Say("error: unknown command " + words[0]); return; }
                        Call(words[0].Substring(0, dot), words[0].Substring(dot + 1), words.Length > 1 ? line.Substring(words[0].Length).Trim() : null);
                        break;
                }
            }
            catch (Exception ex) when (ex is FormatException || ex is ArgumentException || ex is IndexOutOfRangeException || ex is InvalidCastException)
            {
                // Only the four filtered exception types become error lines;
                // IndexOutOfRangeException covers missing arguments such as wait with no number.
                Say("error: " + ex.Message);
                return;
            }
            // Reached only after click and method calls, which get one frame to take effect.
            Host.Frame();
        }

        /// <summary>
        /// Searches active buttons by object name first, then by any child Text, inactive children
        /// included, whose text equals the name; the first match wins.
        /// </summary>
        static void Click(string name)
        {
            Button[] buttons = UnityEngine.Object.FindObjectsOfType<Button>();
            Button b = buttons.FirstOrDefault(x => x.name == name)
                ?? buttons.FirstOrDefault(x => x.GetComponentsInChildren<Text>(true).Any(t => t.text == name));
            if (b == null) Say("error: no active button " + name);
            else b.onClick.Invoke();
        }

        /// <summary>
        /// Tries the object's MonoBehaviours in order and calls the first public instance method
        /// with this name and at most one parameter; once one matches, no later component is tried.
        /// With no parameter and an arg given, the arg is read as x,y and moved into
        /// Input.mousePosition first, e.g. 100,200.
        /// </summary>
        static void Call(string objectName, string methodName, string arg)
        {
            // GameObject.Find sees only active objects, hence the error wording.
            GameObject go = GameObject.Find(objectName);
            if (go == null) { Say("error: no active object " + objectName); return; }
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
            {
                MethodInfo m = mb.GetType().GetMethods().FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length <= 1 && !x.IsStatic);
                if (m == null) continue;
                ParameterInfo[] ps = m.GetParameters();
                // Convert runs outside the inner try, so its errors reach the filter in Run.
                object[] args = ps.Length == 0 ? new object[0] : new[] { Convert(arg, ps[0].ParameterType) };
                if (ps.Length == 0 && arg != null) Input.mousePosition = Point(arg);
                // Exceptions from the invoked method come wrapped; the inner one's type and
                // message are printed instead.
                try { m.Invoke(mb, args); }
                catch (TargetInvocationException ex) { Say("error: " + ex.InnerException.GetType().Name + ": " + ex.InnerException.Message); }
                return;
            }
            Say("error: " + objectName + " has no method " + methodName);
        }

        /// <summary>
        /// Parses x,y in invariant culture; a missing y throws IndexOutOfRangeException, which Run
        /// reports.
        /// </summary>
        static Vector2 Point(string arg)
        {
            string[] xy = arg.Split(',');
            return new Vector2(float.Parse(xy[0], Inv), float.Parse(xy[1], Inv));
        }

        /// <summary>
        /// Turns the text argument into the parameter type. Strings pass as is, enums parse by
        /// name, BaseEventData becomes a PointerEventData at x,y and GameObject is found by active
        /// name. Anything else goes through ChangeType, e.g. "3" for int gives 3. A missing
        /// argument throws ArgumentException, which Run prints.
        /// </summary>
        static object Convert(string arg, Type type)
        {
            if (arg == null) throw new ArgumentException("the method needs an argument");
            if (type == typeof(string)) return arg;
            if (type.IsEnum) return Enum.Parse(type, arg);
            if (type == typeof(BaseEventData)) return new PointerEventData { position = Point(arg) };
            if (type == typeof(GameObject)) return GameObject.Find(arg) ?? throw new ArgumentException("no active object " + arg);
            return System.Convert.ChangeType(arg, type, Inv);
        }

        /// <summary>
        /// Prints the scene name, then each object named Canvas with its active subtree, then every
        /// texture and rect recorded in GUI.Drawn.
        /// </summary>
        static void Show()
        {
            Say("scene " + SceneManager.GetActiveScene().name);
            foreach (GameObject canvas in UnityEngine.Object.FindObjectsOfType<RectTransform>().Where(r => r.name == "Canvas").Select(r => r.gameObject))
                Show(canvas.transform, 0);
            foreach (var (texture, rect) in GUI.Drawn) Say("gui " + texture + " " + rect);
        }

        /// <summary>
        /// Prints one active object per line, indented two spaces per depth; an inactive object
        /// hides its whole subtree. A Text adds its text with line breaks escaped; an Image
        /// replaces that with fill and width, e.g. fill 0.50 width 150.
        /// </summary>
        static void Show(Transform t, int depth)
        {
            if (!t.gameObject.activeInHierarchy) return;
            string what = "";
            Text text = t.GetComponent<Text>();
            Image image = t.GetComponent<Image>();
            if (text != null) what = " \"" + text.text.Replace("\n", "\\n") + "\"";
            if (image != null) what = string.Format(Inv, " fill {0:F2} width {1:F0}", image.fillAmount, ((RectTransform)t).sizeDelta.x);
            Say(new string(' ', depth * 2) + t.name + what);
            for (int i = 0; i < t.childCount; i++) Show(t.GetChild(i), depth + 1);
        }
    }

    static class Program
    {
        /// <summary>
        /// ReadLine returns null when input ends, which ends the program.
        /// </summary>
        static void Main()
        {
            Game.Boot();
            string line;
            while ((line = System.Console.ReadLine()) != null) Commands.Run(line);
        }
    }
}
