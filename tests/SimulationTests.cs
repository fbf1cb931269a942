/*
 * Loads the scene and drives the script through SendMessage as the engine and UI would: text is
 * typed into an InputField, then the method that the field's edit or button would call is sent,
 * and frames are run by sending Update. Private fields are read and written by name through
 * Scene.Get, and the tests check label texts, child counts, positions and headings. Quiet sets
 * both noises to zero and one step per frame, so the motion of a frame can be worked out by hand.
 * Several tests write into the arrays PrePos and PreDir, which reach the script itself because
 * arrays are references.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SimulationTests
{
    /// <summary>
    /// The first line of each CSV file the script writes; the last test checks that each file holds
    /// it exactly once.
    /// </summary>
    const string Header = "\"N\",\"L\",\"v\",\"r\",\"η\",\"minOP\",\"MaxOP\",\"OP\",";

    /// <summary>The scene loaded and its first frame run, as the engine runs frames before any click.</summary>
    static PlayButton_Coroutine Open()
    {
        PlayButton_Coroutine script = Scene.Load();
        script.SendMessage("Update");
        return script;
    }

    /// <summary>
    /// A wrong T throws InvalidCastException, and a name that is no field makes Scene.Get throw.
    /// </summary>
    static T Field<T>(PlayButton_Coroutine script, string name) => (T)Scene.Get(script, name);

    /// <summary>
    /// Only the text changes; the script sees it when a method that reads the field is sent later.
    /// </summary>
    static void Type(PlayButton_Coroutine script, string field, string text) => Field<InputField>(script, field).text = text;

    /// <summary>Types into a field and ends the edit, which sends the field's method.</summary>
    static void Enter(PlayButton_Coroutine script, string field, string text, string method)
    {
        Type(script, field, text);
        script.SendMessage(method);
    }

    static void Frames(PlayButton_Coroutine script, int count)
    {
        for (int i = 0; i < count; i++)
        {
            script.SendMessage("Update");
        }
    }

    /// <summary>
    /// Timetext counts steps; at the default two steps per frame, 20 frames give 40.
    /// </summary>
    static int Steps(PlayButton_Coroutine script) => int.Parse(Field<Text>(script, "Timetext").text);

    static void StepsPerFrame(PlayButton_Coroutine script, float steps)
    {
        // The value is set first, because TimeScale reads the slider when it is sent; a value of 0
        // stops the stepping.
        Field<Slider>(script, "ScaleSlider").value = steps;
        script.SendMessage("TimeScale");
    }

    /// <summary>Plays with a window of steps 2 to 4.</summary>
    static void PlayWithAShortWindow(PlayButton_Coroutine script)
    {
        Enter(script, "inputFieldMinTime", "2", "InputMinTime");
        Enter(script, "inputFieldMaxTime", "4", "InputMaxTime");
        // Sending Method is the play, here with 10 particles.
        Enter(script, "NumSlider", "10", "Method");
    }

    /// <summary>Plays with a window of steps 2 to 4 and runs until its average is taken.</summary>
    static void Measure(PlayButton_Coroutine script)
    {
        PlayWithAShortWindow(script);
        // Three frames at two steps each reach step 6, past the window's last step 4; at step 4 no
        // average has been taken yet.
        Frames(script, 3);
    }

    static void AssertInTheBox(PlayButton_Coroutine script, float half)
    {
        for (int i = 0; i < script.ActuallyNumFish; i++)
        {
            Vector3 position = script.allFish[i].transform.position;
            // The box is centred on the origin with side Size, so size 4 allows -2..2 on each
            // axis.
            Assert.All(new[] { position.x, position.y, position.z }, axis => Assert.InRange(axis, -half, half));
        }
    }

    /// <summary>Plays N particles with no noise, so each step only averages and moves.</summary>
    static PlayButton_Coroutine Quiet(string n, string size, string speed, string radius)
    {
        PlayButton_Coroutine script = Open();
        Type(script, "NumSlider", n);
        Type(script, "SizeSlider", size);
        Type(script, "SpeedSlider", speed);
        Type(script, "RadiusSlider", radius);
        Type(script, "NoiseSlider", "0");
        Type(script, "NoiseZehtaSlider", "0");
        script.SendMessage("Method");
        // One step per frame makes each Frames(script, 1) exactly one step.
        StepsPerFrame(script, 1);
        return script;
    }

    static void AssertClose(Vector3 expected, Vector3 actual)
    {
        // xUnit rounds both sides to 6 places, so the squared distance must be below about 5e-7, a
        // distance under about 0.0007.
        Assert.Equal(0, (expected - actual).sqrMagnitude, 6);
    }

    [Fact]
    public void StartShowsTheDefaults()
    {
        PlayButton_Coroutine script = Scene.Load();

        // Each tuple is an input field, its label and the default text; Scene.Load alone has set
        // both, before any Update.
        foreach (var (field, label, text) in new[] { ("NumSlider", "Numtext", "100"), ("SizeSlider", "Sizetext", "5.0"),
            ("SpeedSlider", "Speedtext", "0.03"), ("RadiusSlider", "Radiustext", "1.00"), ("NoiseSlider", "Noisetext", "0.1"),
            ("NoiseZehtaSlider", "NoiseZehtatext", "0.1") })
        {
            Assert.Equal(text, Field<InputField>(script, field).text);
            Assert.Equal(text, Field<Text>(script, label).text);
        }
        Assert.Equal(2, Field<Slider>(script, "ScaleSlider").value);
        Assert.Equal("2", Field<Text>(script, "Scaletext").text);
    }

    [Fact]
    public void PlayFillsTheCubeAndReplacesTheParticlesBefore()
    {
        PlayButton_Coroutine script = Open();
        Type(script, "NumSlider", "50");
        Type(script, "SizeSlider", "4");
        script.SendMessage("Method");

        Assert.Equal(50, script.ActuallyNumFish);
        AssertInTheBox(script, 2);
        // Size 4 gives an orthographic size of 2, half the side, and a cube scale of 4 on each
        // axis.
        Assert.Equal(2f, script.m_OrthographicCamera.orthographicSize);
        AssertClose(new Vector3(4, 4, 4), Field<GameObject>(script, "cube").transform.localScale);

        // The stub's Destroy only takes an object out of its parent, so a count of 0 later means
        // every old particle was destroyed.
        Transform before = script.allFish[0].transform.parent;
        Enter(script, "NumSlider", "20", "Method");

        Assert.Equal(0, before.childCount);
        Assert.Equal(20, script.allFish[0].transform.parent.childCount);

        Enter(script, "NumSlider", "20000", "Method");

        // The 20000 asked for are held to 10000.
        Assert.Equal(10000, script.ActuallyNumFish);
    }

    [Fact]
    public void FramesStepWithinTheBoxAndAlignWithoutNoise()
    {
        PlayButton_Coroutine script = Open();
        Type(script, "NumSlider", "30");
        Type(script, "SizeSlider", "1");
        Type(script, "SpeedSlider", "0.1");
        script.SendMessage("Method");
        Frames(script, 20);

        Assert.Equal(40, Steps(script));
        Assert.InRange(float.Parse(Field<Text>(script, "Ordertext").text), 0f, 1f);
        AssertInTheBox(script, 0.5f);

        // Radius 3 in a box of side 1 puts every particle within every other's radius, so one
        // noiseless step gives all the same heading and an order parameter of 1.
        script = Quiet("30", "1", "0.03", "3");
        Frames(script, 1);

        Assert.InRange(float.Parse(Field<Text>(script, "Ordertext").text), 0.999f, 1.001f);
    }

    [Fact]
    public void MeasurementAveragesTheWindowOncePerRun()
    {
        PlayButton_Coroutine script = Open();
        PlayWithAShortWindow(script);
        // Two frames reach step 4, the window's end; no average and no point yet.
        Frames(script, 2);

        Assert.Equal("0", Field<Text>(script, "AverageOPText").text);
        Assert.Equal(0, Field<RectTransform>(script, "Graph").childCount);

        // Eleven more frames reach step 26, yet only one point and one "OP=" appear, so each run
        // averages once.
        Frames(script, 11);

        Assert.InRange(float.Parse(Field<Text>(script, "AverageOPText").text), 0.001f, 1f);
        Assert.Equal(1, Field<RectTransform>(script, "Graph").childCount);
        Assert.Single(Field<Text>(script, "LogText").text.Split("OP=")[1..]);
    }

    [Fact]
    public void StopHoldsTheFramesUntilPressedAgain()
    {
        PlayButton_Coroutine script = Open();
        script.SendMessage("Method");
        Frames(script, 1);
        script.SendMessage("Stop");
        // Stop holds the count at 2, the step reached by the one frame before it.
        Frames(script, 3);

        Assert.Equal(2, Steps(script));

        // A second Stop resumes, and one frame adds two steps.
        script.SendMessage("Stop");
        Frames(script, 1);

        Assert.Equal(4, Steps(script));
    }

    [Fact]
    public void TheSliderSetsTheStepsPerFrameAndZeroHolds()
    {
        PlayButton_Coroutine script = Open();
        script.SendMessage("Method");
        StepsPerFrame(script, 5);
        Frames(script, 2);

        // Two frames at five steps each give 10.
        Assert.Equal(10, Steps(script));
        Assert.Equal("5", Field<Text>(script, "Scaletext").text);

        StepsPerFrame(script, 0);
        Frames(script, 2);

        Assert.Equal(10, Steps(script));
    }

    [Fact]
    public void SetSliderValueCopiesTheFieldsAndResetSliderRestoresThem()
    {
        PlayButton_Coroutine script = Open();
        Type(script, "NumSlider", "7");
        Type(script, "NoiseSlider", "2.5");
        // SetSliderValue copies each field's text into its label, and ResetSlider puts the
        // defaults back into the fields.
        script.SendMessage("SetSliderValue");

        Assert.Equal("7", Field<Text>(script, "Numtext").text);
        Assert.Equal("2.5", Field<Text>(script, "Noisetext").text);

        script.SendMessage("ResetSlider");

        Assert.Equal("100", Field<InputField>(script, "NumSlider").text);
        Assert.Equal("0.1", Field<InputField>(script, "NoiseSlider").text);
    }

    [Fact]
    public void TheTypedColourPaintsTheNextPoint()
    {
        PlayButton_Coroutine script = Open();
        Enter(script, "inputFieldRed", "255", "InputRed");
        Enter(script, "inputFieldGreen", "51", "InputGreen");
        Enter(script, "inputFieldBlue", "102", "InputBlue");
        Measure(script);

        Color color = Field<RectTransform>(script, "Graph").GetChild(0).GetComponent<Image>().color;
        // 255, 51 and 102 over 255 give 1, 0.2 and 0.4; the alpha of 0.6 comes from the script,
        // not from the fields.
        Assert.Equal((1f, 0.2f, 0.4f, 0.6f), (color.r, color.g, color.b, color.a));
    }

    [Fact]
    public void DeleteDataRemovesTheLastPointAndRow()
    {
        PlayButton_Coroutine script = Open();
        // With no point yet, DeleteData must leave the script able to measure.
        script.SendMessage("DeleteData");
        Measure(script);
        Transform first = Field<RectTransform>(script, "Graph").GetChild(0);
        Measure(script);
        script.SendMessage("DeleteData");

        Assert.Equal(1, Field<RectTransform>(script, "Graph").childCount);
        // The first point stays the same object, and one row remains.
        Assert.Same(first, Field<RectTransform>(script, "Graph").GetChild(0));
        Assert.Single(Field<List<string>>(script, "list"));
    }

    [Fact]
    public void EachFileGetsOneHeaderAndEachRowOnce()
    {
        PlayButton_Coroutine script = Open();
        script.SendMessage("FilePath");

        // FilePath puts a fixed folder into inputPath; the test then types a temporary folder
        // instead.
        Assert.Equal("F:/大学関連/研究", Field<InputField>(script, "inputPath").text);

        string folder = Directory.CreateTempSubdirectory().FullName;
        Type(script, "inputPath", folder);
        Measure(script);
        Enter(script, "inputName", "a", "SaveButton");
        Measure(script);
        Enter(script, "inputName", "b", "SaveButton");
        // The second row, saved to b, is taken back, and a third takes its place in the rows.
        script.SendMessage("DeleteData");
        Measure(script);
        // Rows r1, r2 and r3 trace like this: a got r1 and b got r1 and r2; now a gains only r3
        // and b gains only r3, as rows already in a file are not written again.
        Enter(script, "inputName", "a", "SaveButton");
        Enter(script, "inputName", "b", "SaveButton");

        string[] a = File.ReadAllLines(Path.Combine(folder, "a.csv")), b = File.ReadAllLines(Path.Combine(folder, "b.csv"));
        Directory.Delete(folder, true);
        Assert.Equal(4, b.Length);
        Assert.Equal(Header, b[0]);
        Assert.Equal(new[] { Header, b[1], b[3] }, a);
        // b[2] is r2, deleted from the rows but kept in b; it starts with the settings columns and
        // the window 2 and 4.
        Assert.StartsWith("\"100\",\"5.0\",\"0.03\",\"1.00\",\"0.1\",\"2\",\"4\",\"", b[2]);
    }

    [Fact]
    public void PlayWithAnEmptyNumberThrowsAndTheNextPlayWorks()
    {
        PlayButton_Coroutine script = Open();
        Type(script, "NumSlider", "");

        // SendMessage passes the parse error on as FormatException, not inside a
        // TargetInvocationException.
        Assert.Throws<FormatException>(() => script.SendMessage("Method"));

        Enter(script, "NumSlider", "10", "Method");
        Frames(script, 1);

        Assert.Equal(10, script.ActuallyNumFish);
        // The failed play leaves nothing behind: one frame still gives two steps.
        Assert.Equal(2, Steps(script));
    }

    [Fact]
    public void TheFirstStepMovesEachParticleAlongItsStartingHeading()
    {
        // Size 100 and radius 0 with no noise keep each heading, and few particles reach a face.
        PlayButton_Coroutine script = Quiet("20", "100", "0.1", "0");
        var before = new Vector3[20];
        var headings = new Vector3[20];
        for (int i = 0; i < 20; i++)
        {
            before[i] = script.allFish[i].transform.position;
            headings[i] = script.allFish[i].transform.localEulerAngles;
        }
        Frames(script, 1);

        for (int i = 0; i < 20; i++)
        {
            Vector3 moved = script.allFish[i].transform.position - before[i];
            // A particle that crossed a face comes back in on the other side, one box length away.
            moved = new Vector3((float)Math.IEEERemainder(moved.x, 100), (float)Math.IEEERemainder(moved.y, 100), (float)Math.IEEERemainder(moved.z, 100));
            // Speed 0.1 times the up vector turned by the heading's angles is the expected move.
            AssertClose(0.1f * (Quaternion.Euler(headings[i]) * Vector3.up), moved);
        }
    }

    [Fact]
    public void NeighboursAreFoundThroughThePeriodicBoundary()
    {
        PlayButton_Coroutine script = Quiet("2", "2", "0", "0.5");
        // These are the script's own arrays, so writing into them sets what the next step reads.
        var positions = Field<Vector3[]>(script, "PrePos");
        var headings = Field<Vector3[]>(script, "PreDir");
        // 1.8 apart inside the box, 0.28 apart across its x and y faces.
        positions[0] = new Vector3(-0.9f, 0.9f, 0);
        positions[1] = new Vector3(0.9f, -0.9f, 0);
        headings[0] = new Vector3(0, 0, 90);
        headings[1] = new Vector3(0, 90, 90);
        Frames(script, 1);

        // Headings (0,0,90) and (0,90,90) point along -x and +z, and their mean points halfway
        // between, which is (0,45,90); speed 0 leaves the positions.
        AssertClose(new Vector3(0, 45, 90), headings[0]);
        AssertClose(new Vector3(0, 45, 90), headings[1]);

        // 1 apart both ways: out of the radius, each keeps its heading.
        positions[0] = new Vector3(-0.5f, 0, 0);
        positions[1] = new Vector3(0.5f, 0, 0);
        headings[1] = new Vector3(0, 90, 90);
        Frames(script, 1);

        AssertClose(new Vector3(0, 45, 90), headings[0]);
        AssertClose(new Vector3(0, 90, 90), headings[1]);
    }

    [Fact]
    public void TheOrderParameterIsOneForAlikeHeadingsAndZeroForOpposite()
    {
        PlayButton_Coroutine script = Quiet("2", "2", "0", "0");
        var headings = Field<Vector3[]>(script, "PreDir");
        // Radius 0 and no noise keep the headings; two equal headings give an order parameter of
        // 1.
        headings[0] = headings[1] = new Vector3(0, 30, 60);
        Frames(script, 1);

        Assert.Equal(1f, float.Parse(Field<Text>(script, "Ordertext").text), 5);

        // (0,30,60) turns up to about (-0.75, 0.5, 0.43) and (0,210,120) to its negative, so the
        // two cancel and the order parameter is 0.
        headings[1] = new Vector3(0, 210, 120);
        Frames(script, 1);

        Assert.Equal(0f, float.Parse(Field<Text>(script, "Ordertext").text), 5);
    }
}
