// The start: does the engine's part. Builds the four scenes, loads scene 0 and plays the commands read
// from standard input, one a line, until the input ends or the game quits.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        Boot();
        string line;
        // Quit is tested before reading, so once a command calls Application.Quit no further line
        // is consumed; a null from ReadLine means the input has ended.
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            // An exception from one command is printed by type name and message and the loop goes
            // on, so a missing word, an unknown object or an unparsable number skips only that
            // line.
            try { Do(line); }
            catch (Exception e) { Console.WriteLine(e.GetType().Name + ": " + e.Message); }
        }
    }

    public static void Boot()
    {
        Scenes.Register();
        Engine.quit = false;
        // LoadScene only marks scene 0 as pending; the Frame call then builds it, wakes its roots
        // and runs their first Start.
        SceneManager.LoadScene(0);
        Engine.Frame();
    }

    /// <summary>Plays one command; each but wait and look is followed by one frame.</summary>
    public static void Do(string line)
    {
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return;
        switch (w[0])
        {
            case "click":
                // A fourth word becomes an int when it parses and stays a string otherwise: click
                // X M 2 passes 2, click X M abc passes "abc", and with three words the method gets
                // null.
                object arg = w.Length < 4 ? null : int.TryParse(w[3], out int n) ? n : w[3];
                Named(w[1]).SendMessage(w[2], arg);
                break;
            case "wait":
                // The invariant culture makes 0.5 parse the same under any system locale; Run
                // already steps its own frames, so no extra frame follows.
                Engine.Run(float.Parse(w[1], CultureInfo.InvariantCulture));
                return;
            case "key":
                // Escape is held for 0.1 s, six frames at 60 per second; GetKeyDown sees it only
                // on the first of them, and the frame after the switch runs with the key released.
                Engine.key = Enum.Parse<KeyCode>(w[1], true);
                Engine.Run(.1f);
                Engine.key = null;
                break;
            case "enter":
            case "leave":
                GameObject a = Named(w[1]), b = Named(w[2]);
                string message = w[0] == "enter" ? "OnTriggerEnter" : "OnTriggerExit";
                // Each side gets the message with the other's collider, as a contact between two
                // triggers would deliver it.
                a.SendMessage(message, b.GetComponent<Collider>());
                b.SendMessage(message, a.GetComponent<Collider>());
                break;
            case "break":
                UnityEngine.Object.Destroy(Named(w[1]).GetComponent<HingeJoint>());
                break;
            case "look":
                Look();
                return;
            default:
                Console.WriteLine("commands: click OBJECT METHOD [ARG], wait SECONDS, key escape, enter A B, leave A B, break LINK, look");
                return;
        }
        Engine.Frame();
    }

    /// <summary>
    /// Names are tried before tags, and both searches match only active objects, so a hidden panel
    /// cannot be targeted until something shows it.
    /// </summary>
    static GameObject Named(string nameOrTag) => GameObject.Find(nameOrTag) ?? GameObject.FindWithTag(nameOrTag)
        ?? throw new ArgumentException("no active object named or tagged " + nameOrTag);

    /// <summary>Prints the active objects of the scene with their texts, values and buttons.</summary>
    static void Look()
    {
        Console.WriteLine("scene " + Application.loadedLevel + ":");
        Transform[] active = UnityEngine.Object.FindObjectsOfType<Transform>();
        foreach (Transform t in active)
            if (t.parent == null) Print(t, active, "  ");
    }

    static void Print(Transform t, Transform[] active, string indent)
    {
        string line = indent + t.gameObject.name;
        if (t.tag != "Untagged") line += " #" + t.tag;
        if (t.GetComponent<Text>() is Text text) line += " \"" + text.text + "\"" + (text.color == Color.red ? " (red)" : "");
        if (t.GetComponent<Image>()?.sprite is Sprite sprite) line += " image " + sprite.name;
        if (t.GetComponent<Slider>() is Slider slider) line += " " + slider.value.ToString("0%", CultureInfo.InvariantCulture);
        if (t.GetComponent<Button>() is Button button) line += button.interactable ? " [button]" : " [locked]";
        if (t.eulerAngles != default) line += " rotation " + t.eulerAngles;
        Console.WriteLine(line);
        foreach (Transform child in active)
            if (child.parent == t) Print(child, active, indent + "  ");
    }
}
