/*
 * xUnit tests that play the scenes through Engine: they type into start-screen fields, click
 * buttons, hold axes and step frames, then check object positions, the drawn lines, the saved CSV
 * and the Calculator's intercept. Engine, Input and the scenes are static and shared, so test
 * parallelization is turned off and each test starts by loading StartScene. Tests that save change
 * the working directory to a fresh temp folder, which Application.dataPath returns here.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
    /// <summary>
    /// Runs once before the first test; AddScene overwrites by name, so registering again would be
    /// harmless.
    /// </summary>
    static JobTests() => Program.AddScenes();

    // The start screen with these texts typed into fields 1, 2, ..., then Start: the main scene is loaded.
    static void StartGame(params string[] texts)
    {
        Engine.LoadScene("StartScene");
        Engine.Frame();
        for (int i = 0; i < texts.Length; i++)
            Engine.Type(i + 1, texts[i]);
        // Frame clears the typed texts after each OnGUI pass, so they reach the fields only in
        // this frame.
        Engine.Frame();
        Engine.Click("Start");
        // The scene requested by the Start button is loaded at the end of this frame, so the main
        // scene exists on return but has not yet run Start.
        Engine.Frame();
    }

    static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
            Engine.Frame();
    }

    // Runs the main scene until the result window opens; gives the frames it took.
    static int RunToResult()
    {
        int frames = 0;
        while (!Engine.Drawn.Contains("== my Window =="))
        {
            // Fails after 2000 frames rather than looping forever.
            Assert.True(++frames < 2000, "no intercept");
            Engine.Frame();
        }
        return frames;
    }

    static void ClickBackToStartScreen(string label)
    {
        Engine.Click(label);
        Engine.Frame();
        // The first frame delivers the click and loads the start scene at its end; the second
        // draws that scene so the check can see it.
        Engine.Frame();
        Assert.Contains("Plane initial positions: ", Engine.Drawn);
    }

    static string FreshFolder()
    {
        string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        Directory.CreateDirectory(folder);
        Directory.SetCurrentDirectory(folder);
        return folder;
    }

    static Vector3 Position(string name) => GameObject.Find(name).transform.position;

    static string[][] SavedRows(string folder)
    {
        // The columns are expected to be separated with the current culture's list separator.
        string separator = CultureInfo.CurrentCulture.TextInfo.ListSeparator;
        return File.ReadAllLines(Directory.GetFiles(folder, "*.csv").Single())
            .Where(l => l != "").Select(l => l.Split(separator)).ToArray();
    }

    // A scene with Calculator after the start screen with these texts; its first frame must end.
    static Calculator RunCalculator(params string[] texts)
    {
        StartGame(texts);
        Engine.AddScene("Calculator", () =>
        {
            Calculator calculator = new GameObject("Calculator").AddComponent<Calculator>();
            calculator.plane = new GameObject("plane");
            calculator.rocket = new GameObject("rocket");
        });
        Engine.LoadScene("Calculator");
        // Frame runs on a task with a 20 second limit, so a calculation that never ends fails the
        // test instead of hanging it.
        Assert.True(Task.Run(Engine.Frame).Wait(TimeSpan.FromSeconds(20)), "the engagement never ends");
        return GameObject.Find("Calculator").GetComponent<Calculator>();
    }

    [Fact]
    public void StartScreenValuesPlaceThePlane()
    {
        StartGame("30000", "10000", "0", "0", "1000", "3000", "3", "60");
        Engine.Frame();
        // 30000 / 200 - 1001 / 100 / 60 = 150 - 0.1668, about 149.833 after one frame.
        Assert.Equal(30000 / 200f - (1000 + 60 / 60f) / 100f / 60f, Position("plane").x, 3);
        Assert.Equal(10000 / 200f, Position("plane").y, 3);
    }

    [Fact]
    public void EmptyFieldIsLoggedAndTheStartScreenStays()
    {
        TextWriter console = Console.Error;
        StringWriter log = new StringWriter();
        // Send writes a failing message to Console.Error, so the log is captured here and restored
        // in finally for the other tests.
        Console.SetError(log);
        try
        {
            StartGame("");
            Engine.Frame();
        }
        finally
        {
            Console.SetError(console);
        }
        Assert.Contains("FormatException: ", log.ToString());
        // Field 1 is still drawn and no plane exists, so the main scene never loaded.
        Assert.Contains("[1] ", Engine.Drawn);
        Assert.Null(GameObject.Find("plane"));
    }

    [Fact]
    public void EngagementEndsInTheResultWindowAndPauses()
    {
        StartGame();
        RunToResult();
        double rtm = double.Parse(Engine.Drawn.First(l => l.StartsWith("RTM: ")).Substring(5));
        Assert.InRange(rtm, 0, 70);
        Assert.NotEqual(0, GameObject.Find("rocket").transform.eulerAngles.x);
        Vector3 plane = Position("plane"), rocket = Position("rocket");
        // Ten more frames leave both positions unchanged, which shows the engagement is paused.
        Frames(10);
        Assert.Equal(plane, Position("plane"));
        Assert.Equal(rocket, Position("rocket"));
    }

    [Fact]
    public void GuidanceTakesOutTheHeadingError()
    {
        string folder = FreshFolder();
        StartGame("40000", "12000", "0", "0", "1000", "3000", "3", "0", "20");
        Frames(200);
        ClickBackToStartScreen("Exit");
        string[][] rows = SavedRows(folder);
        // Aimed 20 degrees above the collision course, the rocket is commanded down, less so as the error goes.
        double first = double.Parse(rows[1][5]), later = double.Parse(rows[200][5]);
        // Column 5 is xnc; row 1 is the first frame and row 200 a later one.
        Assert.True(first < 0 && later > first, first + " then " + later);
    }

    [Fact]
    public void HoldingVerticalRaisesThePlaneAndItsXnt()
    {
        StartGame();
        Engine.Frame();
        float y = Position("plane").y;
        Engine.Hold("Vertical", 1);
        try
        {
            Frames(30);
        }
        finally
        {
            // Input.axes is static, so the axis is released even if a frame throws, or it would
            // leak into later tests.
            Engine.Hold("Vertical", 0);
        }
        // Thirty frames at a full axis raise y by 1, that is 1/30 per frame.
        Assert.Equal(y + 1, Position("plane").y, 3);
        Assert.Contains("Plane Xnt: 1.00", Engine.Drawn);
    }

    [Fact]
    public void HudShowsPositionsAndExitSaves()
    {
        string folder = FreshFolder();
        StartGame();
        Engine.Frame();
        Assert.Contains("Plane location: 199.83 60.00", Engine.Drawn);
        Assert.Contains("Rocket location: 0.23 0.09", Engine.Drawn);
        Assert.Contains("Plane Xnt: 0.00", Engine.Drawn);
        ClickBackToStartScreen("Exit");
        Assert.Single(Directory.GetFiles(folder, "*.csv"));
    }

    [Fact]
    public void SaveWritesEveryFrameAndTheTime()
    {
        string folder = FreshFolder();
        StartGame();
        int frames = RunToResult();
        ClickBackToStartScreen("Save");
        string[][] rows = SavedRows(folder);
        Assert.Equal("xplane yplane xrocket yrocket vc xnc xnt rtm time", string.Join(" ", rows[0]));
        // One header row plus one row per frame that RunToResult counted.
        Assert.Equal(frames + 1, rows.Length);
        // Column 8 holds the time only on the last row and is empty on every earlier one.
        Assert.All(rows.Skip(1).SkipLast(1), row => Assert.Equal("", row[8]));
        Assert.True(double.Parse(rows.Last()[8]) >= 0);
    }

    [Fact]
    public void CancelWritesNothing()
    {
        string folder = FreshFolder();
        StartGame();
        RunToResult();
        ClickBackToStartScreen("Cancel");
        Assert.Empty(Directory.GetFiles(folder));
    }

    [Fact]
    public void CalculatorPutsTheRocketAtTheInterceptPoint()
    {
        Calculator calculator = RunCalculator("40000", "10000", "500", "1000", "1000", "3000", "4", "96.6", "-20");
        Assert.Equal(new Vector3(40000, 10000, 0), Position("plane"));
        // On the plane's turning path: (40000 - vt / w * sin(w t), 10000 + vt / w * (1 - cos(w t))), w = xnt / vt.
        Assert.Equal(30642.8, Position("rocket").x, 1.0);
        Assert.Equal(15925.1, Position("rocket").y, 1.0);
        Assert.InRange(calculator.rtm, 0, 3);
    }

    [Fact]
    public void CalculatorEndsWhenTheRocketStartsOnThePlane()
    {
        RunCalculator("40000", "12000", "40000", "12000");
        // The rocket starts at the plane's position, so the calculation ends at once and the two
        // positions match.
        Assert.Equal(Position("plane"), Position("rocket"));
    }
}
