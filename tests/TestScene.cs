using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Threading;
using dll_3;
using GeoAr;
using PhoneGps;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The start's scene, and the phone and GeoAR server stand-ins started once for the tests that
/// need them.
/// </summary>
static class TestScene
{
    public const string GeoArAddress = "http://127.0.0.1:5091";

    static readonly Lazy<PhoneGpsServer> phone = new Lazy<PhoneGpsServer>(() =>
    {
        Environment.SetEnvironmentVariable("PHONE_GATEWAY", "127.0.0.1");
        var server = new PhoneGpsServer(GetDataFromPhone.port);
        server.Start();
        return server;
    });

    static readonly Lazy<GeoArServer> geoAr = new Lazy<GeoArServer>(() =>
    {
        var server = new GeoArServer(5091);
        server.Start();
        return server;
    });

    /// <summary>
    /// A new scene, as the start builds it, after its first frame.
    /// </summary>
    public static void Build(string geoArAddress = GeoArAddress)
    {
        _ = phone.Value;
        _ = geoAr.Value;
        Scene.Build(geoArAddress);
        Engine.Step();
    }

    public static T Get<T>(string name) where T : Component => Scene.Objects[name].GetComponent<T>();

    public static string Text(string name) => Get<TMPro.TextMeshPro>(name).text;

    public static Transform User => UnityEngine.Camera.main.transform;

    /// <summary>
    /// Steps frames about 10 ms apart until the condition holds, checking it after each frame, so
    /// a text shown for a single frame is seen; false when it still fails after the timeout.
    /// </summary>
    public static bool RunUntil(Func<bool> condition, double seconds)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!condition())
        {
            if (watch.Elapsed.TotalSeconds > seconds)
                return false;
            Thread.Sleep(10);
            Engine.Step();
        }
        return true;
    }

    /// <summary>
    /// What the action writes to the console (the engine's log, the inspector's boxes).
    /// </summary>
    public static string Log(Action action)
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    public static void SetPhoneFix(double latitude, double longitude, double altitude)
    {
        string fix = FormattableString.Invariant($"{{\"latitude\":{latitude},\"longitude\":{longitude},\"altitude\":{altitude}}}");
        using var client = new HttpClient();
        client.PutAsync($"http://127.0.0.1:{GetDataFromPhone.port}/gPSPoint", new StringContent(fix)).Result.EnsureSuccessStatusCode();
    }

    public static void AssertNear(Vector3 expected, Vector3 actual, float tolerance)
    {
        Assert.True((expected - actual).magnitude < tolerance, $"expected {expected}, got {actual}");
    }
}
