/*
 * End-to-end checks that drive the started SDK through its public calls and coroutines against a
 * server whose answers each test scripts with Route, then assert on the requests the server
 * recorded and on what the SDK raised or stored. Every test shares one SDK instance, so routes are
 * reset before each test, and several tests put back the settings, URL or running state they
 * change. Results are awaited by polling with Sdk.RunUntil rather than by blocking.
 */
using System.Collections;
using System.Text.Json;
using DRAVETIA.API;
using DRAVETIA.API.Authorizer;
using DRAVETIA.Core;
using DRAVETIA.Event;
using DRAVETIA.Init;
using DRAVETIA.Leaderboard;
using Xunit;

namespace DRAVETIA.Tests;

/// <summary>
/// Each job run as a game runs it, through the started SDK and the backend stand-in.
/// </summary>
[Collection("sdk")]
public class JobTests
{
    private static readonly LeaderboardUser Player = new() { CytaToUserId = "u-42", Level = 7, Nickname = "Ada" };

    private readonly Sdk sdk;

    /// <summary>
    /// xUnit builds a new instance for each test, so the route reset runs before every test and
    /// undoes any Route override a previous test left.
    /// </summary>
    public JobTests(Sdk sdk)
    {
        this.sdk = sdk;
        sdk.ResetRoutes();
    }

    private static CytaTo Cytato => Sdk.Cytato;

    // Runs an SDK coroutine that ends in a callback, and gives what it called back with.
    private static T Await<T>(Func<Action<T>, IEnumerator> routine) where T : class
    {
        // The result type is a class so null can mean not yet called back; a callback that passes
        // null leaves RunUntil to fail.
        T result = null;
        Cytato.StartCoroutine(routine(r => result = r));
        Assert.True(Sdk.RunUntil(() => result != null));
        return result;
    }

    private static int Queued()
    {
        // A new FileQueue opened on the leaderboardScore name gives the stored score count without
        // going through LeaderboardAPI.
        return new FileQueue<LeaderboardScoreUpdate>("leaderboardScore").Count;
    }

    [Fact]
    public void StartRaisesOnInitWithTheServersValuesAndAFailedInitRaisesNone()
    {
        var init = sdk.Inits[0];
        Assert.False(init.Enforcement);
        Assert.Equal(new DateTime(2026, 10, 1), init.UpdatedPolicy);
        // LastUpdate is compared after conversion to UTC, so the check holds in any local time
        // zone.
        Assert.Equal(new DateTime(2026, 11, 30, 10, 0, 0, DateTimeKind.Utc), init.LastUpdate.ToUniversalTime());
        Assert.NotEmpty(sdk.Events("sdkStarted"));
        Assert.Contains(sdk.Events("sessionStarted"), e => e.GetProperty("params").GetProperty("session_id").GetString() == sdk.Sessions[0]);

        sdk.Route("GET /init", 500, "down");
        int inits = sdk.Inits.Count;
        // Sdk.Log runs the call and returns the logged text matching the filter; the 500 answer
        // must only log, leaving the OnInit count unchanged.
        string log = Sdk.Log(() => new InitManager().Init(), l => l.Contains("error code: 500"));
        Assert.Contains("Server return an error code: 500", log);
        Assert.Equal(inits, sdk.Inits.Count);
    }

    [Fact]
    public void SettingsAreAppliedFromSavedAndPulledAnswersAndSavedWhenPersisted()
    {
        var settings = Cytato.Settings;
        // A saved answer is applied by Init alone, before any pull from the server.
        PlayerData.SetString("DRAVETIA_SETTINGS", "{\"beacon_interval_seconds\":11}");
        new ConfigurationManager().Init();
        Assert.Equal(11, settings.BeaconIntervalSeconds);

        string config = "GET /config/" + Sdk.GameKey;
        sdk.Route(config, 200, new { beacon_interval_seconds = 7, session_timeout_seconds = 9 });
        int loads = sdk.SettingsLoads;
        settings.SettingsServerIntervalPullSeconds = 1;
        // With a one-second interval, waiting for two more loads ensures at least one pull that
        // started after the new route was set; the answer sets no interval, so the 1 stays.
        Assert.True(Sdk.RunUntil(() => sdk.SettingsLoads > loads + 1));
        Assert.Equal((7, 9, 1), (settings.BeaconIntervalSeconds, settings.SessionTimeoutSeconds, settings.SettingsServerIntervalPullSeconds));
        Assert.Contains("\"beacon_interval_seconds\":7", PlayerData.GetString("DRAVETIA_SETTINGS"));
        Assert.Contains("frguid=" + Cytato.GetCytaToGlobalGuid(), sdk.Received("/config/" + Sdk.GameKey).Last().PathAndQuery);

        sdk.Route(config, 200, new { beacon_interval_seconds = 5, settings_server_persist_data = false });
        Assert.True(Sdk.RunUntil(() => settings.BeaconIntervalSeconds == 5));
        // With settings_server_persist_data false the answer is applied (beacon 5) but the saved
        // copy still holds the earlier 7.
        Assert.Contains("\"beacon_interval_seconds\":7", PlayerData.GetString("DRAVETIA_SETTINGS"));

        sdk.Route(config, 200, "not json");
        loads = sdk.SettingsLoads;
        // An empty action just waits for the next periodic pull to log; bad JSON, a 404 and an
        // invalid URL each log and apply nothing, so the load count and the beacon value stay put.
        Assert.Contains("corrupted", Sdk.Log(() => { }, l => l.Contains("corrupted")));
        sdk.Route(config, 404, "");
        Assert.Contains("404. Not Found", Sdk.Log(() => { }, l => l.Contains("404")));
        settings.SettingsServerURL = "nowhere";
        Assert.Contains("1001. Invalid URL", Sdk.Log(() => { }, l => l.Contains("1001")));
        Assert.Equal((loads, 5), (sdk.SettingsLoads, settings.BeaconIntervalSeconds));

        // Restores the shared settings so later tests do not keep pulling every second from a
        // wrong URL or skip persisting.
        settings.SettingsServerURL = sdk.Url;
        settings.SettingsServerIntervalPullSeconds = 300;
        settings.SettingsServerPersistData = true;
    }

    [Fact]
    public void LeaderboardsAreListedReadAndScored()
    {
        var list = Await<APIResponse<LeaderboardConfigList, string>>(done => LeaderboardAPI.GetAvailableLeaderboards(r => done(r)));
        Assert.Equal(new[] { "Weekly high score", "Daily runs" }, list.Data.Select(c => c.Name));
        Assert.EndsWith("?game_key=" + Sdk.GameKey, sdk.Received("/leaderboard/").Last().PathAndQuery);

        var board = Await<APIResponse<LeaderboardScoreResult, string>>(done => LeaderboardAPI.GetLeaderboard(1, "u-42", r => done(r)));
        Assert.Equal((3L, 1500L), (board.Data.CurrentUser.Position, board.Data.CurrentUser.TotalScore));
        Assert.EndsWith("?fr_user_id=u-42&game_key=" + Sdk.GameKey, sdk.Received("/leaderboard/score/1").Last().PathAndQuery);

        Await<APIResponse<LeaderboardScoreResult, string>>(done => LeaderboardAPI.GetLeaderboard(1, "Ada & Grace", r => done(r)));
        // The user id is percent-encoded, a space as %20 and an ampersand as %26, so it cannot
        // split the query.
        Assert.EndsWith("?fr_user_id=Ada%20%26%20Grace&game_key=" + Sdk.GameKey, sdk.Received("/leaderboard/score/1").Last().PathAndQuery);

        var missing = Await<APIResponse<LeaderboardScoreResult, string>>(done => LeaderboardAPI.GetLeaderboard(9, "u-42", r => done(r)));
        // Unlike UnityWebRequest.isError, which is set only for transport failures, the API
        // response marks an HTTP 404 as an error and keeps the status as its code.
        Assert.Equal((true, 404L), (missing.IsError, missing.Code));

        var saved = Await<APIResponse<LeaderboardScoreUpdateResponse, string>>(done => LeaderboardAPI.SaveScore(1, 1800, Player, r => done(r)));
        Assert.Equal((2L, 1800L), (saved.Data.PositionNew, saved.Data.ScoreNew));
        var put = sdk.Received("/leaderboard/score/1").Last();
        Assert.Equal("PUT", put.Method);
        Assert.Contains("\"score\":1800", put.Body);
    }

    [Fact]
    public void AScoreAnswered500OrRefusedIsQueuedInItsFileAndSentOnTheNextCall()
    {
        // Scores queued by earlier tests may still be stored, so the queue is emptied first to
        // make the counts exact.
        LeaderboardAPI.ClearSavedScores();
        sdk.Route("PUT /leaderboard/score/1", 500, "busy");
        var busy = Await<APIResponse<LeaderboardScoreUpdateResponse, string>>(done => LeaderboardAPI.SaveScore(1, 100, Player, r => done(r)));
        Assert.Equal((true, 500L, 1), (busy.IsError, busy.Code, Queued()));

        // Nothing listens on a free port, so the request is refused: no HTTP status comes back and
        // the code is 0, yet the score is still queued.
        Cytato.Settings.APIServerURL = "http://127.0.0.1:" + Sdk.FreePort();
        var refused = Await<APIResponse<LeaderboardScoreUpdateResponse, string>>(done => LeaderboardAPI.SaveScore(1, 200, Player, r => done(r)));
        Cytato.Settings.APIServerURL = sdk.Url;
        Assert.Equal((true, 0L, 2), (refused.IsError, refused.Code, Queued()));

        sdk.ResetRoutes();
        int puts = sdk.Received("/leaderboard/score/1").Count;
        var lists = new List<APIResponse<LeaderboardConfigList, string>>();
        // Two list calls run at once, yet the two queued scores go out once each, oldest first,
        // and the queue ends empty.
        Cytato.StartCoroutine(LeaderboardAPI.GetAvailableLeaderboards(r => lists.Add(r)));
        Cytato.StartCoroutine(LeaderboardAPI.GetAvailableLeaderboards(r => lists.Add(r)));
        Assert.True(Sdk.RunUntil(() => lists.Count == 2));
        var sent = sdk.Received("/leaderboard/score/1").Skip(puts).Select(r => r.Body).ToList();
        Assert.Equal(2, sent.Count);
        Assert.Contains("\"score\":100", sent[0]);
        Assert.Contains("\"score\":200", sent[1]);
        Assert.Equal(0, Queued());

        sdk.Route("PUT /leaderboard/score/1", 500, "busy");
        Await<APIResponse<LeaderboardScoreUpdateResponse, string>>(done => LeaderboardAPI.SaveScore(1, 300, Player, r => done(r)));
        // Drops the 300 queued by the 500 answer above, so later tests start with an empty queue.
        LeaderboardAPI.ClearSavedScores();
        Assert.Equal(0, Queued());
    }

    [Fact]
    public void WalletSyncAdoptsTheServersUserId()
    {
        // A fresh random id makes sure the adopted id comes from this answer and not from an
        // earlier run or test.
        string userId = "u-" + Guid.NewGuid();
        sdk.Route("POST /wallet/sync", 200, new { fr_user_id = userId });
        string answer = null;
        Cytato.SyncWallet(new Dictionary<string, object> { { "coins", 120 } }, a => answer = a);
        Assert.True(Sdk.RunUntil(() => answer != null));

        Assert.Equal(userId, Cytato.UserManager.UserEntity.UserId);
        Assert.Equal(userId, PlayerData.GetString("DRAVETIA_FR_USER_ID"));
        var body = JsonDocument.Parse(sdk.Received("/wallet/sync").Last().Body).RootElement;
        Assert.Equal(120, body.GetProperty("client_wallet").GetProperty("coins").GetInt32());
        Assert.Equal((Sdk.GameKey, Cytato.SessionManager.SessionID), (body.GetProperty("game_key").GetString(), body.GetProperty("session_id").GetString()));
    }

    /// <summary>
    /// A minimal event subclass used to check that a Version override reaches the sent event and
    /// that this kind of event carries the device and user GUIDs.
    /// </summary>
    private sealed class EventPurchase : EventDUEntity<EventPurchase>
    {
        public EventPurchase() : base("purchase") { }

        protected override int Version => 2;
    }

    [Fact]
    public void EventsAndErrorsArriveWithTheirParams()
    {
        new EventBasic("levelCompleted", new Params { { "level", 3 } }).Send();
        new EventPurchase().Send();
        // An error created through ErrorManager reaches the server as an errorCreated event with
        // severity error.
        ErrorManager.CreateError(42, "boom");
        // The three sends are asynchronous, so the test polls until each event name has arrived.
        Assert.True(Sdk.RunUntil(() => sdk.Events("levelCompleted").Any() && sdk.Events("purchase").Any() && sdk.Events("errorCreated").Any()));

        Assert.Equal(3, sdk.Events("levelCompleted").Last().GetProperty("params").GetProperty("level").GetInt32());
        var purchase = sdk.Events("purchase").Last();
        Assert.Equal(2, purchase.GetProperty("version").GetInt32());
        string guid = Cytato.GetCytaToGlobalGuid();
        Assert.Equal(guid, purchase.GetProperty("params").GetProperty("device_identifiers").GetProperty("FR_GUID").GetString());
        Assert.Equal(guid, purchase.GetProperty("params").GetProperty("user_credentials").GetProperty("FR_GUID").GetString());
        var error = sdk.Events("errorCreated").Last().GetProperty("params");
        Assert.Equal((42, "boom", "error"), (error.GetProperty("code").GetInt32(), error.GetProperty("message").GetString(), error.GetProperty("severity").GetString()));
        Assert.NotEmpty(sdk.Events("beacon"));
    }

    [Fact]
    public void APauseLongerThanTheSessionTimeoutStartsANewSession()
    {
        var settings = Cytato.Settings;
        int sessions = sdk.Sessions.Count;
        settings.SessionTimeoutSeconds = 60;
        // SendMessage calls OnApplicationPause with the bool by reflection; a short pause under a
        // 60-second timeout keeps the session.
        Cytato.gameObject.SendMessage("OnApplicationPause", true);
        Cytato.gameObject.SendMessage("OnApplicationPause", false);
        Assert.Equal(sessions, sdk.Sessions.Count);

        settings.SessionTimeoutSeconds = 0;
        Cytato.gameObject.SendMessage("OnApplicationPause", true);
        // With a 0-second timeout any measurable pause exceeds it, and the 20 ms sleep makes the
        // pause nonzero.
        Thread.Sleep(20);
        Cytato.gameObject.SendMessage("OnApplicationPause", false);
        settings.SessionTimeoutSeconds = 30;
        Assert.Equal(sessions + 1, sdk.Sessions.Count);
        Assert.True(Sdk.RunUntil(() => sdk.Events("sessionStarted").Any(e => e.GetProperty("params").GetProperty("session_id").GetString() == sdk.Sessions.Last())));
        // Each resume sends sdkPaused with paused false, one for each of the two resumes above.
        Assert.True(Sdk.RunUntil(() => sdk.Events("sdkPaused").Count(e => !e.GetProperty("params").GetProperty("paused").GetBoolean()) == 2));
    }

    [Fact]
    public void QuitSendsSdkStoppedAndSavesTheSettingsThenEventsAreDropped()
    {
        Cytato.Settings.SessionTimeoutSeconds = 13;
        // OnApplicationQuit takes no argument, so SendMessage passes none; the stop and the
        // settings save happen before it returns.
        Cytato.gameObject.SendMessage("OnApplicationQuit");
        Assert.False(Cytato.SdkStarted);
        Assert.Contains("\"session_timeout_seconds\":13", PlayerData.GetString("DRAVETIA_SETTINGS"));
        Assert.True(Sdk.RunUntil(() => sdk.Events("sdkStopped").Any()));

        new EventBasic("afterQuit").Send();
        // The condition never holds, so this only waits out the 0.5 limit in which a sent event
        // would have arrived.
        Sdk.RunUntil(() => false, 0.5);
        Assert.Empty(sdk.Events("afterQuit"));
        // Restarts the SDK so the tests that follow find it running.
        sdk.Start();
        Assert.True(Cytato.SdkStarted);
    }

    [Fact]
    public void RequestsCarryTheirOwnOrTheGlobalAuthorizerAndStopReportsCanceled()
    {
        var md5 = new MD5Authorizer();
        // Waits for the task, then reports whether the newest /ping the server received carried an
        // authorizer token.
        bool Authorized(APITask task)
        {
            Assert.True(Sdk.RunUntil(() => task.Finished));
            return sdk.Received("/ping").Last().Authorizer != null;
        }
        // An authorizer passed to one call signs it; one set globally signs later calls until
        // cleared.
        Assert.True(Authorized(APIManager.Get("ping", null, md5)));
        APIManager.SetAuthorizer(md5);
        Assert.True(Authorized(APIManager.Post("ping", "{}", null)));
        APIManager.ClearAuthorizer();
        Assert.False(Authorized(APIManager.Get("ping", null)));

        APIResponse<string, string> state = null;
        var stopped = APIManager.Get("ping", r => state = r);
        // state is read right after Stop without waiting, so Stop must call back with a canceled
        // response and mark the task finished before returning.
        stopped.Stop();
        Assert.True(state.IsCanceled && stopped.Finished);

        // Every recorded token outside /config/ must verify against the full URL, host included,
        // and the body, so signing covers both.
        foreach (var request in sdk.Server.Requests.Where(r => !r.PathAndQuery.StartsWith("/config/") && r.Authorizer != null))
        {
            Assert.True(md5.Verify(sdk.Url + request.PathAndQuery, request.Body, request.Authorizer), request.PathAndQuery);
        }
        // Apart from /config/ and the /ping calls above, every recorded request must have arrived
        // with a token.
        Assert.DoesNotContain(sdk.Server.Requests, r => !r.PathAndQuery.StartsWith("/config/") && !r.PathAndQuery.StartsWith("/ping") && r.Authorizer == null);
    }
}
