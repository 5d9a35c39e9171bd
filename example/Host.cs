// The start: a console host that does the engine's part for the app's scripts and reads one user
// action a line from standard input.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.MixedReality.Toolkit.UI;
using TMPro;
using UnityEngine;

public static class Host
{
    /// <summary>
    /// Printed once at start and again for any unknown first word; each line names a command, its
    /// words and what it changes.
    /// </summary>
    public const string Help =
        "call <object> <handler> [<argument object>]   call a public handler, as a UI event does\n" +
        "set <object> <value>                           set a slider, toggle, toggle collection or dropdown\n" +
        "move <x> <y> <z> | turn <degrees>              move the camera (the user) or turn it about the vertical\n" +
        "wait <seconds> | frames <n>                    let the app run\n" +
        "type digit|phone <characters>                  type through a TMP validator\n" +
        "show                                           the texts and the active objects\n" +
        "quit";

    /// <summary>
    /// args[0]: the GeoAR server's base address.
    /// </summary>
    public static void Main(string[] args)
    {
        // The server address defaults to a local one when no argument is given. Scene.Build resets
        // the engine and clears the object table, so it must run before any action refers to an
        // object by name.
        Scene.Build(args.Length > 0 ? args[0] : "http://127.0.0.1:5081");
        Console.WriteLine(Help);
        Run(Console.In);
    }

    /// <summary>
    /// Steps a frame about every 10 ms and carries out each action as it arrives; ends at "quit"
    /// or at the end of the input.
    /// </summary>
    public static void Run(TextReader input)
    {
        // The reader thread blocks on ReadLine while the main thread keeps stepping frames, and
        // the collection hands each line across. As a background thread it does not keep the
        // process alive after "quit".
        BlockingCollection<string> lines = new BlockingCollection<string>();
        new Thread(() =>
        {
            string line;
            while ((line = input.ReadLine()) != null)
                lines.Add(line);
            // Marking the end of input lets IsCompleted turn true once every queued line has been
            // taken, which ends the loop.
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();

        while (!lines.IsCompleted)
        {
            Engine.Step();
            // The 10 ms wait in TryTake paces the frames when no input arrives. A false from
            // Execute means "quit" and ends Run at once, even if lines are still queued.
            if (lines.TryTake(out string line, 10) && !Execute(line))
                return;
        }
    }

    /// <summary>
    /// Carries out one action; false at "quit".
    /// </summary>
    public static bool Execute(string line)
    {
        // A quoted run counts as one word with its quotes stripped, so call "Main Menu" Start
        // gives the three words call, Main Menu and Start. A blank line gives no words and is
        // skipped without an echo.
        string[] words = Regex.Matches(line, "\"[^\"]*\"|\\S+").Select(match => match.Value.Trim('"')).ToArray();
        if (words.Length == 0)
            return true;
        Console.WriteLine("> " + line);
        try
        {
            // A missing word, an unparsable number or an unknown object throws inside this block.
            // The catch below reports it, so one bad line never ends the session.
            Transform camera = Camera.main.transform;
            switch (words[0])
            {
                case "call":
                    Call(Find(words[1]), words[2], words.Length > 3 ? Find(words[3]) : null);
                    break;
                case "set":
                    Set(Find(words[1]), words[2]);
                    break;
                case "move":
                    camera.position = new Vector3(Number(words[1]), Number(words[2]), Number(words[3]));
                    break;
                case "turn":
                    camera.rotation = Quaternion.Euler(0f, Number(words[1]), 0f);
                    break;
                case "wait":
                    Engine.Run(Number(words[1]));
                    break;
                case "frames":
                    for (int i = 0; i < int.Parse(words[1]); i++)
                        Engine.Step();
                    break;
                case "type":
                    // Any word other than "phone" picks the digit validator. The rest of the words
                    // are joined again with single spaces, so runs of spaces collapse to one.
                    Type(words[1] == "phone" ? new TMP_PhoneNumberValidator() : new TMP_DigitValidator(), string.Join(" ", words.Skip(2)));
                    break;
                case "show":
                    Show();
                    break;
                case "quit":
                    return false;
                default:
                    Console.WriteLine(Help);
                    break;
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine("Cannot do that: " + ex.Message);
        }
        return true;
    }

    /// <summary>
    /// Objects the scene was built with, inactive ones too, else any active object of that name.
    /// </summary>
    private static GameObject Find(string name)
    {
        // The scene table also reaches inactive objects. An entry that compares equal to null
        // falls back to GameObject.Find, which only finds active objects.
        if (Scene.Objects.TryGetValue(name, out GameObject gameObject) && gameObject != null)
            return gameObject;
        return GameObject.Find(name) ?? throw new ArgumentException("no object named " + name);
    }

    private static void Call(GameObject target, string handler, GameObject argument)
    {
        // Only the first component with a public instance method of that name is called; later
        // components are not tried.
        foreach (MonoBehaviour behaviour in target.GetComponents<MonoBehaviour>())
        {
            MethodInfo method = behaviour.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.Public);
            if (method == null)
                continue;
            // A GameObject parameter gets the argument object itself. Any other parameter gets the
            // argument's component of that parameter's type, so such a handler needs an argument
            // object.
            object[] parameters = method.GetParameters().Select(parameter =>
                parameter.ParameterType == typeof(GameObject) ? argument : (object)argument.GetComponent(parameter.ParameterType)).ToArray();
            try
            {
                method.Invoke(behaviour, parameters);
            }
            catch (TargetInvocationException ex)
            {
                // An exception thrown inside the handler is logged here, and the call still counts
                // as handled.
                Debug.LogError(ex.InnerException);
            }
            return;
        }
        throw new ArgumentException(target.name + " has no handler " + handler);
    }

    private static void Set(GameObject control, string value)
    {
        // The first matching control type wins, in this order. An object that has both a toggle
        // collection and an Interactable is therefore set through its collection index.
        if (control.GetComponent<PinchSlider>() != null)
            control.GetComponent<PinchSlider>().SliderValue = Number(value);
        else if (control.GetComponent<InteractableToggleCollection>() != null)
            control.GetComponent<InteractableToggleCollection>().CurrentIndex = int.Parse(value);
        else if (control.GetComponent<Interactable>() != null)
            control.GetComponent<Interactable>().IsToggled = bool.Parse(value);
        else if (control.GetComponent<TMP_Dropdown>() != null)
            control.GetComponent<TMP_Dropdown>().value = int.Parse(value);
        else
            throw new ArgumentException(control.name + " is no control");
    }

    private static void Type(TMP_InputValidator validator, string characters)
    {
        // Each call starts from empty text. The validator decides per character what is kept, and
        // the printed text is the result.
        string text = "";
        int position = 0;
        foreach (char ch in characters)
            validator.Validate(ref text, ref position, ch);
        Console.WriteLine("typed: " + text);
    }

    private static void Show()
    {
        // FindObjectsOfType lists active objects only, so objects under an inactive parent are not
        // shown.
        foreach (TMP_Text text in UnityEngine.Object.FindObjectsOfType<TMP_Text>())
            Console.WriteLine("text " + text.name + ": " + text.text);
        foreach (Transform transform in UnityEngine.Object.FindObjectsOfType<Transform>())
            Console.WriteLine("object " + transform.name + " at " + transform.position);
    }

    private static float Number(string word)
    {
        // The invariant culture makes "0.5" parse the same way whatever the machine's locale is.
        return float.Parse(word, CultureInfo.InvariantCulture);
    }
}
