// The engine's part, as Unity would play it: builds the two scenes, runs the frames and takes the player's
// commands from standard input, printing what the last frame drew.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
    const string Commands = "commands: type N TEXT | click LABEL | hold AXIS VALUE | run N | quit";

    /// <summary>
    /// Registers a builder per scene name; the main scene's builder creates the plane and rocket
    /// first, so that DataCollector and GUIComponents can be handed both objects in their fields
    /// before any Start runs.
    /// </summary>
    public static void AddScenes()
    {
        Engine.AddScene("StartScene", () => new GameObject("StartScene").AddComponent<StartScene>());
        Engine.AddScene("mainScene", () =>
        {
            GameObject plane = new GameObject("plane");
            plane.AddComponent<PlaneBehavior>();
            GameObject rocket = new GameObject("rocket");
            rocket.AddComponent<RocketBehavior>();
            DataCollector collector = new GameObject("DataCollector").AddComponent<DataCollector>();
            collector.plane = plane;
            collector.rocket = rocket;
            GUIComponents gui = new GameObject("GUI").AddComponent<GUIComponents>();
            gui.plane = plane;
            gui.rocket = rocket;
        });
    }

    public static void Main()
    {
        AddScenes();
        Engine.LoadScene("StartScene");
        // The first frame runs StartScene's Start and OnGUI, so the start screen is printed before
        // any command is read.
        Engine.Frame();
        Console.WriteLine(string.Join(Environment.NewLine, Engine.Drawn));
        string line;
        while ((line = Console.ReadLine()) != null && line != "quit")
        {
            // A limit of three parts keeps a typed TEXT with spaces whole in words[2].
            string[] words = line.Split(' ', 3);
            // Type, click and hold keep this count of one, so the input takes effect in a single
            // frame; only run replaces it.
            int frames = 1;
            // Click takes the rest of the line rather than words[1], so labels with spaces still
            // match.
            if (words[0] == "type" && words.Length > 1 && int.TryParse(words[1], out int field))
                Engine.Type(field, words.Length > 2 ? words[2] : "");
            else if (words[0] == "click" && words.Length > 1)
                Engine.Click(line.Substring("click ".Length));
            else if (words[0] == "hold" && words.Length == 3 && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float value))
                Engine.Hold(words[1], value);
            else if (!(words[0] == "run" && words.Length == 2 && int.TryParse(words[1], out frames)))
            {
                // An unknown or malformed command, including a run whose N fails to parse, prints
                // the usage and runs no frame.
                Console.WriteLine(Commands);
                continue;
            }
            for (int i = 0; i < frames; i++)
                Engine.Frame();
            Console.WriteLine(string.Join(Environment.NewLine, Engine.Drawn));
        }
    }
}
