// Stand-in for the device's screen and touch (the Unity player): reads commands, one a line, until
// `quit` or the end of input. press / release (Fire1; one frame runs), wait SECONDS (frames run),
// key KEYCODE (down for one frame, which runs), click BUTTON (the topmost active object of that name,
// as a touch meets it, is clicked in the next frame, which runs, if it is a button), type FIELD TEXT
// (sets an active input field's text, then a frame runs), show (prints every active UI Text as
// `name: text`). PlayerPrefs are saved on quit.
using System;
using System.Globalization;
using System.IO;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class ConsolePlayer
    {
        public static void Run(TextReader input)
        {
            string line;
            while ((line = input.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                int space = line.IndexOf(' ');
                string command = space < 0 ? line : line.Substring(0, space);
                string argument = space < 0 ? "" : line.Substring(space + 1).Trim();
                if (command == "quit") break;
                Execute(command, argument);
            }
            PlayerPrefs.Save();
        }

        private static void Execute(string command, string argument)
        {
            switch (command)
            {
                case "press":
                    Input.PressButton("Fire1");
                    Engine.Frame();
                    break;
                case "release":
                    Input.ReleaseButton("Fire1");
                    Engine.Frame();
                    break;
                case "wait":
                    float seconds;
                    if (float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) Engine.Run(seconds);
                    else Console.WriteLine("wait needs seconds, e.g. wait 1.5");
                    break;
                case "key":
                    KeyCode key;
                    if (Enum.TryParse(argument, true, out key))
                    {
                        Input.TapKey(key);
                        Engine.Frame();
                    }
                    else Console.WriteLine("no key " + argument);
                    break;
                case "click":
                    Button button = FindActive<Button>(argument);
                    if (button != null && button.interactable)
                    {
                        Engine.QueueAction(() => button.onClick.Invoke());
                        Engine.Frame();
                    }
                    else Console.WriteLine("no button " + argument);
                    break;
                case "type":
                    int space = argument.IndexOf(' ');
                    string fieldName = space < 0 ? argument : argument.Substring(0, space);
                    string text = space < 0 ? "" : argument.Substring(space + 1);
                    InputField field = FindActive<InputField>(fieldName);
                    if (field != null)
                    {
                        Engine.QueueAction(() => field.text = text);
                        Engine.Frame();
                    }
                    else Console.WriteLine("no input field " + fieldName);
                    break;
                case "show":
                    foreach (GameObject go in Engine.SceneObjects)
                        foreach (Text t in go.GetComponents<Text>())
                            if (t.isActiveAndEnabled) Console.WriteLine(go.name + ": " + t.text);
                    break;
                default:
                    Console.WriteLine("unknown command " + command + " (press, release, wait, key, click, type, show, quit)");
                    break;
            }
        }

        // The enabled component of that type on the topmost (last built) active scene object with
        // that name: an object drawn over another of the same name takes its touches.
        private static T FindActive<T>(string name) where T : Behaviour
        {
            GameObject topmost = null;
            foreach (GameObject go in Engine.SceneObjects)
                if (go.name == name && go.activeInHierarchy) topmost = go;
            T component = topmost == null ? null : topmost.GetComponent<T>();
            return component != null && component.isActiveAndEnabled ? component : null;
        }
    }
}
