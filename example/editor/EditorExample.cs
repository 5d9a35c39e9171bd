// Stands in for the editor, which loads and calls the editor parts 005 and 007: prints a source image's dimensions
// as the texture importer of a selected asset gives them, or opens the inspector of an anchor config or manager and
// draws it, so its help box is printed.
using System;
using System.IO;
using Microsoft.Azure.SpatialAnchors.Unity;
using UnityEditor;
using UnityEditor.XR.ARSubsystems.InternalBridge;
using UnityEngine;

public static class EditorExample
{
    public const string Usage =
        "<image file>                                   the source dimensions of a PNG or JPEG\n" +
        "config <account id> <account key>              the inspector of an anchor config\n" +
        "manager <mode> <account id> <account key> <access token> <shared access signature>\n" +
        "                                               the inspector of an anchor manager; mode None, AccountKey,\n" +
        "                                               DeveloperAccessToken or SharedAccessSignature";

    public static int Main(string[] args)
    {
        if (args.Length == 3 && args[0] == "config")
        {
            var config = new GameObject("SpatialAnchorConfig").AddComponent<SpatialAnchorConfig>();
            config.SpatialAnchorsAccountId = args[1];
            config.SpatialAnchorsAccountKey = args[2];
            return Inspect(config);
        }
        if (args.Length == 6 && args[0] == "manager" && Enum.TryParse(args[1], true, out AuthenticationMode mode))
        {
            var manager = new GameObject("SpatialAnchorManager").AddComponent<SpatialAnchorManager>();
            manager.AuthenticationMode = mode;
            manager.SpatialAnchorsAccountId = args[2];
            manager.SpatialAnchorsAccountKey = args[3];
            manager.SpatialAnchorsAccessToken = args[4];
            manager.SpatialAnchorsSharedAccessSignature = args[5];
            return Inspect(manager);
        }
        if (args.Length == 1 && args[0] != "config" && args[0] != "manager")
            return PrintDimensions(args[0]);
        Console.Error.WriteLine(Usage);
        return 2;
    }

    /// <summary>Opens the component's inspector, as the editor does when it is selected, and draws it.</summary>
    private static int Inspect(Component component)
    {
        Editor.CreateEditor(component).OnInspectorGUI();
        return 0;
    }

    private static int PrintDimensions(string path)
    {
        if (AssetImporter.GetAtPath(path) is not TextureImporter importer)
        {
            Console.Error.WriteLine(path + (File.Exists(path) ? " is no PNG or JPEG file" : " does not exist"));
            return 1;
        }
        try
        {
#pragma warning disable CS0618
            Vector2Int size = TextureImporterInternals.GetSourceTextureDimensions(importer);
#pragma warning restore CS0618
            Console.WriteLine("width " + size.x + ", height " + size.y);
            return 0;
        }
        catch (InvalidDataException e)
        {
            Console.Error.WriteLine(e.Message);
            return 1;
        }
    }
}
