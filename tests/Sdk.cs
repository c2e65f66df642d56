/*
 * Starts the SDK once against a local route server on a free loopback port and gives tests helpers
 * to change routes, inspect received requests and events, and drive frames. The constructor first
 * clears stored player data and saved scores and copies routes.json to a temporary file. It then
 * hooks SDK events into counters, starts the SDK and waits for an init. Route rewrites one entry
 * of that temporary file, which the server reads from disk. RunUntil pumps EngineLoop frames on
 * the calling thread, 5 ms apart, until a condition holds or its time limit passes.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Text.Json.Nodes;
using DRAVETIA;
using DRAVETIA.Init;
using DRAVETIA.Leaderboard;
using DRAVETIA.Server;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DRAVETIA.Tests;

/// <summary>
/// Every test class marked with this collection name shares the single Sdk instance, which xUnit
/// disposes after the last of them.
/// </summary>
[CollectionDefinition("sdk")]
public sealed class SdkCollection : ICollectionFixture<Sdk>
{
}

/// <summary>
/// The SDK started once, as a game starts it, against the backend stand-in serving example/routes.json.
/// </summary>
public sealed class Sdk : IDisposable
{
    public const string GameKey = "example-game";

    /// <summary>
    /// A fresh temporary path per fixture, so edits made through Route never touch the routes.json
    /// beside the tests.
    /// </summary>
    private readonly string routesPath = Path.Combine(Path.GetTempPath(), $"dravetia-routes-{Guid.NewGuid()}.json");

    public readonly List<InitEntity> Inits = new();
    public readonly List<string> Sessions = new();
    public int SettingsLoads;

    public Sdk()
    {
        PlayerData.DeleteAll();
        ResetRoutes();
        int port = FreePort();
        Server = new RouteServer(port, routesPath);
        Url = "http://127.0.0.1:" + port;
        // The handlers stay attached for the fixture's lifetime, so Inits and Sessions gather
        // every event across all tests.
        SDKEvents.OnInit += Inits.Add;
        SDKEvents.OnSessionStart += Sessions.Add;
        SDKEvents.OnSettingsLoad += () => SettingsLoads++;
        LeaderboardAPI.ClearSavedScores();
        Start();
    }

    public RouteServer Server { get; }

    public string Url { get; }

    public static CytaTo Cytato => CytaTo.Instance;

    public void Start()
    {
        Cytato.Settings.APIServerURL = Url;
        Cytato.Settings.SettingsServerURL = Url;
        // The count taken before the call lets Start work when it runs again; with one init
        // recorded, it waits for the second.
        int inits = Inits.Count;
        Cytato.StartSDK(GameKey, Environment.SANDBOX);
        Assert.True(RunUntil(() => Inits.Count > inits));
    }

    public void ResetRoutes()
    {
        WriteRoutes(JsonNode.Parse(File.ReadAllText("routes.json")));
    }

    public void Route(string key, int status, object body)
    {
        var routes = JsonNode.Parse(File.ReadAllText(routesPath));
        // Replaces the whole entry for the key, with the status and the body serialized to JSON.
        routes[key] = new JsonObject { ["status"] = status, ["body"] = JsonSerializer.SerializeToNode(body) };
        WriteRoutes(routes);
    }

    // Written beside and moved in place, so that the server never reads half a file.
    private void WriteRoutes(JsonNode routes)
    {
        File.WriteAllText(routesPath + ".new", routes.ToJsonString());
        File.Move(routesPath + ".new", routesPath, true);
    }

    public List<RouteServer.Request> Received(string path)
    {
        // Only the part before '?' is compared, so "/events?x=1" counts as "/events".
        return Server.Requests.Where(r => r.PathAndQuery.Split('?')[0] == path).ToList();
    }

    public List<JsonElement> Events(string name)
    {
        // Each /events body is parsed as a JSON object; one without a "name" property makes
        // GetProperty throw.
        return Received("/events").Select(r => JsonDocument.Parse(r.Body).RootElement)
            .Where(e => e.GetProperty("name").GetString() == name).ToList();
    }

    public static int FreePort()
    {
        // Port 0 lets the OS choose a free port, which is read and released before RouteServer
        // binds it.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    /// <summary>
    /// Runs frames, as Unity's player loop would, until the condition holds; false after the time limit.
    /// </summary>
    public static bool RunUntil(Func<bool> condition, double seconds = 10)
    {
        var clock = Stopwatch.StartNew();
        while (!condition())
        {
            // The time is checked only after the condition fails, so a condition already true
            // returns true without a frame; RunUntil(() => false, 1.5) runs frames for about 1.5 s
            // and returns false.
            if (clock.Elapsed.TotalSeconds > seconds)
            {
                return false;
            }
            EngineLoop.RunFrame();
            Thread.Sleep(5);
        }
        return true;
    }

    /// <summary>
    /// What the SDK logs while the action runs and frames run until the condition holds.
    /// </summary>
    public static string Log(Action action, Func<string, bool> until)
    {
        // The RunUntil result is ignored, so on timeout Log returns whatever was written so far;
        // finally restores the console even if the action throws.
        var console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try
        {
            action();
            RunUntil(() => until(log.ToString()));
            return log.ToString();
        }
        finally
        {
            Console.SetOut(console);
        }
    }

    public void Dispose()
    {
        Server.Dispose();
        File.Delete(routesPath);
    }
}
