// The host program: it plays Unity's part (running frames with the stand-in's EngineLoop.RunFrame and
// sending Unity's pause and quit messages) and a game's part (calling each of the SDK's jobs once).
// Usage: dotnet run --project example -- http://127.0.0.1:PORT
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using DRAVETIA;
using DRAVETIA.Event;
using DRAVETIA.Leaderboard;
using UnityEngine;

// Both server URLs take the same address, so one local server answers the API calls and the
// settings pulls alike.
string url = args.Length > 0 ? args[0] : "http://127.0.0.1:5050";
var sdk = CytaTo.Instance;
sdk.Settings.APIServerURL = url;
sdk.Settings.SettingsServerURL = url;

// The handlers are attached before StartSDK because StartSDK itself starts the session, and
// SessionManager.StartSession raises OnSessionStart right away.
bool initDone = false;
SDKEvents.OnInit += (init) =>
{
    initDone = true;
    Console.WriteLine($"game: OnInit enforcement={init.Enforcement} hasErrors={init.HasErrors} lastUpdate={init.LastUpdate:u} updatedPolicy={init.UpdatedPolicy:yyyy-MM-dd} updatedTerms={init.UpdatedTerms:yyyy-MM-dd}");
};
SDKEvents.OnSessionStart += (sessionId) => Console.WriteLine("game: OnSessionStart " + sessionId);
SDKEvents.OnSettingsLoad += () => Console.WriteLine($"game: OnSettingsLoad pull={sdk.Settings.SettingsServerIntervalPullSeconds}s sessionTimeout={sdk.Settings.SessionTimeoutSeconds}s beacon={sdk.Settings.BeaconIntervalSeconds}s");

sdk.StartSDK("example-game", DRAVETIA.Environment.SANDBOX);
// Runs frames until the OnInit handler sets initDone or 10 s pass; RunFrames gives no sign of a
// timeout, so the run goes on either way.
RunFrames(() => initDone, 10);

// One flag serves every request below: it is reset to false before each call so that RunFrames
// waits for that call's own callback.
bool done = false;
sdk.StartCoroutine(LeaderboardAPI.GetAvailableLeaderboards((response) =>
{
    Console.WriteLine($"game: leaderboards code={response.Code} error={response.Error}");
    // When Data is null, for example on a failed request, an empty list is looped instead and only
    // the code and error line is printed.
    foreach (var config in response.Data ?? new LeaderboardConfigList())
    {
        Console.WriteLine($"game:   #{config.Id} {config.Name} {config.Status} {config.OpeningDate:yyyy-MM-dd}..{config.ClosingDate:yyyy-MM-dd} {config.Properties.CalculationType} {config.Properties.SortType} {config.Properties.TimerPartition}");
    }
    done = true;
}));
RunFrames(() => done, 10);

done = false;
sdk.StartCoroutine(LeaderboardAPI.GetLeaderboard(1, "u-42", (response) =>
{
    var result = response.Data;
    Console.WriteLine($"game: leaderboard code={response.Code} error={response.Error}");
    // With no data, only the code and error are printed, and the nested user and top-list fields
    // are not touched.
    if (result != null)
    {
        Console.WriteLine($"game:   {result.CurrentLeaderboard.Name} closes in {result.CurrentLeaderboard.TimeLeftClose}s; {result.CurrentUser.CurrentUser.Nickname} is #{result.CurrentUser.Position} with {result.CurrentUser.TotalScore}");
        foreach (var score in result.UserTop)
        {
            Console.WriteLine($"game:   top #{score.Position} {score.CurrentUser.Nickname} {score.TotalScore}");
        }
    }
    done = true;
}));
RunFrames(() => done, 10);

done = false;
// This uses the same user id as the GetLeaderboard call, so the saved score of 1800 goes to that
// player on leaderboard 1.
var player = new LeaderboardUser { CytaToUserId = "u-42", Level = 7, Nickname = "Ada" };
sdk.StartCoroutine(LeaderboardAPI.SaveScore(1, 1800, player, (response) =>
{
    Console.WriteLine($"game: score saved code={response.Code} error={response.Error}");
    if (response.Data != null)
    {
        Console.WriteLine($"game:   position {response.Data.PositionPrev} -> {response.Data.PositionNew}, score {response.Data.ScorePrev} -> {response.Data.ScoreNew}");
    }
    done = true;
}));
RunFrames(() => done, 10);

done = false;
// SyncWallet starts its coroutine on the SDK object itself, while the leaderboard calls above are
// handed to StartCoroutine here.
sdk.SyncWallet(new Dictionary<string, object> { { "coins", 120 }, { "gems", 5 } }, (answer) =>
{
    Console.WriteLine("game: wallet synced " + answer);
    done = true;
});
RunFrames(() => done, 10);

// Neither call takes a callback, so the condition is always false and one full second of frames is
// run.
new EventBasic("levelCompleted", new Params { { "level", 3 }, { "stars", 2 } }).Send();
ErrorManager.CreateError(42, "Example error");
RunFrames(() => false, 1);

Console.WriteLine("game: pausing for 2 s");
// CytaTo.OnApplicationPause sends EventSdkPaused and SessionManager records the pause time. The 2
// s pause is below the default SessionTimeoutSeconds of 30, so the resume keeps the session unless
// the settings server set a timeout under 2.
sdk.gameObject.SendMessage("OnApplicationPause", true);
RunFrames(() => false, 2);
sdk.gameObject.SendMessage("OnApplicationPause", false);
RunFrames(() => false, 1);

Console.WriteLine("game: quitting");
// After this, SdkStarted is false and the scheduler is disposed, so any event sent later is logged
// and dropped.
sdk.gameObject.SendMessage("OnApplicationQuit");
RunFrames(() => false, 1);

// Runs frames, about 100 a second, until the condition holds or the seconds have passed.
static void RunFrames(Func<bool> until, double seconds)
{
    // The condition is checked before each frame, so if it is already true no frame runs. Each
    // pass sleeps 10 ms, so a slow frame lowers the rate.
    var clock = Stopwatch.StartNew();
    while (!until() && clock.Elapsed.TotalSeconds < seconds)
    {
        EngineLoop.RunFrame();
        Thread.Sleep(10);
    }
}
