/*
 * Checks what the spatial anchor inspectors print, and the image size the texture importer
 * internals report for a file. Inspect renders one inspector pass and returns the log text
 * captured during it, and the tests search that text for warning and status lines. The texture
 * test writes its own file to the temp folder and deletes it in a finally block.
 */
using System;
using System.IO;
using Microsoft.Azure.SpatialAnchors.Unity;
using UnityEditor;
using UnityEditor.XR.ARSubsystems.InternalBridge;
using UnityEngine;
using Xunit;

public class InspectorTests
{
    /// <summary>
    /// When editorType is null, CreateEditor picks the editor for the target; a given type forces
    /// that editor onto it.
    /// </summary>
    static string Inspect(UnityEngine.Object target, Type editorType = null)
    {
        return TestScene.Log(() => Editor.CreateEditor(target, editorType).OnInspectorGUI());
    }

    [Fact]
    public void ConfigWarnsOfTheAccountKeyOnlyWhenBothAreFilled()
    {
        var config = new GameObject("config").AddComponent<SpatialAnchorConfig>();
        config.SpatialAnchorsAccountId = "id";
        config.SpatialAnchorsAccountKey = "key";
        Assert.Contains("[Warning] Warning: This script is configured to use the Spatial Anchors Account Key", Inspect(config));

        // A key of a single space counts as not filled, so the warning gives way to the "not
        // configued" status.
        config.SpatialAnchorsAccountKey = " ";
        Assert.Contains("not configued", Inspect(config));
    }

    [Fact]
    public void ConfigEditorOnAnotherComponentLogsAndSaysNotConfigured()
    {
        var other = new GameObject("other").AddComponent<SpatialAnchorManager>();
        // Forces the config editor onto a manager component, which it rejects with a logged error.
        string output = Inspect(other, typeof(SpatialAnchorConfigEditor));
        Assert.Contains("Invalid component type for SpatialAnchorConfigEditor", output);
        Assert.Contains("not configued", output);
    }

    [Theory]
    [InlineData(AuthenticationMode.AccountKey, "Account Key")]
    [InlineData(AuthenticationMode.DeveloperAccessToken, "access token")]
    [InlineData(AuthenticationMode.SharedAccessSignature, "Shared Access Signature")]
    public void ManagerShowsTheBoxOfTheModeWhoseFieldsAreFilled(AuthenticationMode mode, string box)
    {
        var manager = new GameObject("manager").AddComponent<SpatialAnchorManager>();
        manager.AuthenticationMode = mode;
        manager.SpatialAnchorsAccountId = "id";
        // With only the account id filled, the manager still shows as not configured, whatever the
        // mode.
        Assert.Contains("not configued", Inspect(manager));

        manager.SpatialAnchorsAccountKey = "key";
        manager.SpatialAnchorsAccessToken = "token";
        manager.SpatialAnchorsSharedAccessSignature = "signature";
        // All three credential fields are filled, so the box shown must follow the mode alone.
        string output = Inspect(manager);
        Assert.Contains(box, output);
        Assert.DoesNotContain("not configued", output);
    }
}

public class TextureImporterInternalsTests
{
    [Fact]
    public void DimensionsComeFromTheSourceImage()
    {
        // A Guid in the name keeps concurrent runs from sharing one temp file.
        string path = Path.Combine(Path.GetTempPath(), "texture-" + Guid.NewGuid() + ".png");
        byte[] png = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R', 0, 0, 1, 0x2C, 0, 0, 0, 21, 8, 6, 0, 0, 0 };
        File.WriteAllBytes(path, png);
        try
        {
#pragma warning disable CS0618
            // The call is marked obsolete, hence the CS0618 warning is switched off around it.
            Vector2Int size = TextureImporterInternals.GetSourceTextureDimensions((TextureImporter)AssetImporter.GetAtPath(path));
#pragma warning restore CS0618
            Assert.Equal(300, size.x);
            Assert.Equal(21, size.y);
        }
        finally
        {
            // Deletes the temp file even when an assert fails.
            File.Delete(path);
        }
    }
}
