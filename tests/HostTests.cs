/*
 * Runs a whole typed session through Host.Run, line by line as a console user would, and checks
 * the printed output. The script sets controls, calls component methods by object and method name,
 * walks the user to three corners with waits, loads two scenes, steps the experiment and types a
 * phone number.
 */
using System.IO;
using Xunit;
using static TestScene;

public class HostTests
{
    [Fact]
    public void TypedSessionCalibratesLoadsScenesAndStepsTheExperiment()
    {
        Build();
        // A quarter-second capture interval is short enough that each six-second wait records a
        // point. The three corners then produce "Calibrated with 3 points".
        Scene.Objects["CalibrationSphere"].GetComponent<Calibrating>().capturePointEveryXsecond = 0.25f;
        string session = string.Join("\n",
            "set SquareLengthSlider 0.2",
            "set CheckBoxFakeCoords true",
            "call StartCalibration startCalibration",
            "move 1.5 0 1.5", "wait 6",
            "move 1.5 0 -1.5", "wait 6",
            "move -1.5 0 1.5", "wait 6",
            "call SquareLengthText textUpdate SquareLengthSlider",
            "set SceneSelector 0",
            "call GeoObjectsManager LoadScene",
            "show",
            "set SceneSelector 1",
            "call GeoObjectsManager LoadScene",
            "wait 1",
            "set ConditionSelector 3",
            "call ExperimentManager Next",
            "type phone 12a34567890",
            "show",
            "quit");
        string output = Log(() => Host.Run(new StringReader(session)));

        Assert.Contains("text CalibrationText: Calibrated with 3 points", output);
        Assert.Contains("text SquareLengthText: 3m", output);
        Assert.Contains("object Gusshaus at (", output);
        Assert.Matches(@"text LandmarkIdText: 1\.\d", output);
        Assert.Contains("typed: (123) 456-7890", output);
    }
}
