/*
 * Loads scenes from the GeoAR server and walks the experiment through its conditions.
 * LoadFromServer is shared by both classes. It calibrates indoors, picks a scene, starts loading
 * and polls the dialog text until landmark creation begins, keeping every text seen on the way.
 * ExperimentManagerTests pairs each landmark id with the buildings that should appear beside it,
 * and checks the order text, colors and visibility after Next, Return, ChangeLandmarkColor and
 * CloseExperiment.
 */
using System;
using System.Collections.Generic;
using Microsoft.MixedReality.Toolkit.UI;
using UnityEngine;
using Xunit;
using static TestScene;

public class SceneFromServerTests
{
    /// <summary>
    /// Calibrates indoors and loads the scene until its landmarks are being created; gives the
    /// dialog texts shown on the way and the log.
    /// </summary>
    internal static (HashSet<string> Texts, string Log) LoadFromServer(int scene, string address = GeoArAddress)
    {
        Build(address);
        // Indoor debugging calibrates at once, so loading does not wait on walked spheres.
        Get<Interactable>("CheckBoxDebuggingIndoor").IsToggled = true;
        Get<StartCalibration>("StartCalibration").startCalibration();
        Get<InteractableToggleCollection>("SceneSelector").CurrentIndex = scene;
        var texts = new HashSet<string>();
        string log = Log(() =>
        {
            Get<GeoObjectsManager>("GeoObjectsManager").LoadScene();
            Assert.True(RunUntil(() =>
            {
                // Every polled text is kept, so short-lived messages such as request failures can
                // still be asserted after the dialog moves on.
                texts.Add(Text("DialogWithUserText"));
                return Text("DialogWithUserText").StartsWith("Creating");
            }, 10));
        });
        return (texts, log);
    }

    [Fact]
    public void ExperimentSceneLoadsLandmarksAndFacadesHidden()
    {
        LoadFromServer(1);
        Assert.True(Scene.Objects["ConditionMenu"].activeSelf);
        Assert.False(Scene.Objects["MainMenu"].activeSelf);
        Assert.Equal("Creating 9 Game Objects Landmarks", Text("DialogWithUserText"));
        // The asserts expect Find to give null here, because landmarks and facades start hidden.
        Assert.Null(GameObject.Find("1"));
        Assert.Null(GameObject.Find("007781"));

        // Both faces of 007781 hang under one building, which one toggle shows.
        var manager = Get<GeoObjectsManager>("GeoObjectsManager");
        // One call shows the buildings, and a second call hides them again.
        manager.ToggleBuildingsActive();
        Assert.NotNull(GameObject.Find("007781_f2"));
        Assert.Equal("007781", GameObject.Find("007781_f1").transform.parent.name);
        Assert.Null(GameObject.Find("999999"));

        // A light level of 0 gives the facades the Occluder shared material.
        Get<PinchSlider>("BuildingLightSlider").SliderValue = 0f;
        manager.UpdateBuildindsLight();
        Assert.Equal("Occluder", GameObject.Find("007780_f1").GetComponent<Renderer>().sharedMaterial.name);
        // At 0.5 the facade gets its own material, colored (0.5, 0, 0.5, 1).
        Get<PinchSlider>("BuildingLightSlider").SliderValue = 0.5f;
        manager.UpdateBuildindsLight();
        Assert.Equal(new Color(0.5f, 0f, 0.5f, 1f), GameObject.Find("007780_f1").GetComponent<Renderer>().material.color);

        manager.ToggleBuildingsActive();
        Assert.Null(GameObject.Find("007780"));
    }

    [Fact]
    public void ServerDownShowsTheFailuresAndMakesNothing()
    {
        // No GeoAR server is expected at this address, so both requests fail. The landmark failure
        // shows in the dialog, while the building failure only reaches the log.
        var loaded = LoadFromServer(1, "http://127.0.0.1:5099");
        Assert.Contains("Fail to request landmarks from GeoAR DB", loaded.Texts);
        Assert.Contains("Fail to request buildings from GeoAR DB", loaded.Log);
        Assert.Null(GameObject.Find("1"));
        Get<GeoObjectsManager>("GeoObjectsManager").ToggleBuildingsActive();
        Assert.Null(GameObject.Find("007781"));
    }

    [Fact]
    public void ChurchSceneShowsItsLandmarksAndCount()
    {
        var loaded = LoadFromServer(2);
        Assert.Contains("Total of Landmarks loaded: 3", loaded.Log);
        Assert.Equal("Creating 3 Game Objects Landmarks", Text("DialogWithUserText"));
        Assert.NotNull(GameObject.Find("Karlskirche"));
        Assert.Null(GameObject.Find("1"));
    }
}

public class ExperimentManagerTests
{
    /// <summary>
    /// Maps each landmark id to the buildings expected to be shown with it; landmark 6 has four.
    /// </summary>
    static readonly Dictionary<string, string[]> buildings = new Dictionary<string, string[]>
    {
        { "1", new[] { "007781" } }, { "2", new[] { "096043" } }, { "3", new[] { "006920" } },
        { "4", new[] { "096043" } }, { "5", new[] { "006940" } }, { "6", new[] { "106771", "006933", "006908", "006950" } },
        { "7", new[] { "106830" } }, { "8", new[] { "006973" } }, { "9", new[] { "007780" } },
    };

    /// <summary>
    /// LandmarkIdText reads "&lt;position&gt;.&lt;id&gt;", so the piece after the first dot is the
    /// landmark id.
    /// </summary>
    static string Shown() => Text("LandmarkIdText").Split('.')[1];

    /// <summary>
    /// The expected color keeps the hue and saturation and sets the value to ((400 - d) / 300)^2 *
    /// 0.5 + 0.5 for the user's distance d. So d = 100 gives 1.0 and d = 250 gives 0.625.
    /// </summary>
    static Color Shaded(Color color, GameObject landmark)
    {
        float distance = Vector3.Distance(User.position, landmark.transform.position);
        Color.RGBToHSV(color, out float h, out float s, out float _);
        return Color.HSVToRGB(h, s, (float)Math.Pow((400 - distance) / 300, 2) * 0.5f + 0.5f);
    }

    [Fact]
    public void NextShowsOneLandmarkAtATimeAsTheConditionSays()
    {
        SceneFromServerTests.LoadFromServer(1);
        var experiment = Get<ExperimentManager>("ExperimentManager");
        var condition = Get<InteractableToggleCollection>("ConditionSelector");

        // Condition index 3 shows a magenta landmark shaded by distance, along with its buildings.
        condition.CurrentIndex = 3;
        experiment.Next();
        string first = Shown();
        Assert.StartsWith("1.", Text("LandmarkIdText"));
        GameObject landmark = GameObject.Find(first);
        Assert.Equal(Shaded(Color.magenta, landmark), landmark.GetComponent<Renderer>().material.color);
        foreach (string building in buildings[first])
            Assert.NotNull(GameObject.Find(building));

        // Only the color changes to white, still shaded; the landmark and its position stay.
        experiment.ChangeLandmarkColor();
        Assert.Equal("1." + first, Text("LandmarkIdText"));
        Assert.Equal(Shaded(Color.white, landmark), landmark.GetComponent<Renderer>().material.color);

        // Under condition 0 the previous landmark is hidden, the new one is plain white and its
        // buildings stay hidden.
        condition.CurrentIndex = 0;
        experiment.Next();
        string second = Shown();
        Assert.Null(GameObject.Find(first));
        Assert.Equal(Color.white, GameObject.Find(second).GetComponent<Renderer>().material.color);
        Assert.Null(GameObject.Find(buildings[second][0]));

        condition.CurrentIndex = 2;
        // Returning under condition 2 brings back the first landmark in plain white, with its
        // buildings shown.
        experiment.Return();
        Assert.Equal("1." + first, Text("LandmarkIdText"));
        Assert.Equal(Color.white, landmark.GetComponent<Renderer>().material.color);
        Assert.NotNull(GameObject.Find(buildings[first][0]));
        // A second Return at position 1 stays on the first landmark.
        experiment.Return();
        Assert.Equal("1." + first, Text("LandmarkIdText"));

        var seen = new HashSet<string> { first };
        // Eight more steps must give eight new ids, so all nine landmarks come up once.
        for (int i = 2; i <= 9; i++)
        {
            experiment.Next();
            seen.Add(Shown());
        }
        Assert.Equal(9, seen.Count);
        // Once all nine have been shown, Next shows "#".
        experiment.Next();
        Assert.Equal("#", Text("LandmarkIdText"));

        // Closing resets the text to "0.0" and hides both the landmark and the buildings.
        experiment.CloseExperiment();
        Assert.Equal("0.0", Text("LandmarkIdText"));
        Assert.Null(GameObject.Find(second));
        Assert.Null(GameObject.Find(buildings[first][0]));
        // After closing, a color change leaves the text untouched.
        experiment.ChangeLandmarkColor();
        Assert.Equal("0.0", Text("LandmarkIdText"));
    }

    [Fact]
    public void ConditionTextNamesTheFourConditions()
    {
        Build();
        var experiment = Get<ExperimentManager>("ExperimentManager");
        var condition = Get<InteractableToggleCollection>("ConditionSelector");
        string labels = "";
        // Index 4 lies past the four conditions and shows X.
        foreach (int index in new[] { 0, 1, 2, 3, 4 })
        {
            condition.CurrentIndex = index;
            experiment.ChangeConditionText();
            labels += Text("ConditionText");
        }
        Assert.Equal("ABCDX", labels);
    }
}
