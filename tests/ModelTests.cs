/*
 * Parses the response bodies kept in routes.json with the leaderboard model classes and checks the
 * fields, enums and dates they yield, including how a missing close date, an unknown status and an
 * absent user list are read.
 */
using System.Text.Json.Nodes;
using DRAVETIA.Leaderboard;
using Xunit;

namespace DRAVETIA.Tests;

public class ModelTests
{
    private static string Body(string route)
    {
        // Reads routes.json from the working directory and reserializes one route's body, so the
        // models see the exact JSON text stored for that route.
        return JsonNode.Parse(File.ReadAllText("routes.json"))[route]["body"].ToJsonString();
    }

    [Fact]
    public void LeaderboardModelsReadTheServersJson()
    {
        var list = LeaderboardConfigList.FromJson(Body("GET /leaderboard/"));
        Assert.Equal(2, list.Count);
        var weekly = list[0];
        Assert.Equal((1L, 10L, "Weekly high score", LeaderboardStatus.OPENED), (weekly.Id, weekly.ConfigId, weekly.Name, weekly.Status));
        Assert.Equal(new DateTime(2026, 12, 14), weekly.ClosingDate);
        Assert.Equal("gold", weekly.Data["prize"]);
        Assert.Equal(LeaderboardCalculationType.HIGH_SCORE, weekly.Properties.CalculationType);
        Assert.Equal(LeaderboardSortType.LOWEST_IS_BETTER, list[1].Properties.SortType);
        Assert.Equal(LeaderboardTimePartition.DAILY, list[1].Properties.TimerPartition);
        var openEnded = JsonNode.Parse(Body("GET /leaderboard/"));
        // Removing close_date leaves ClosingDate at default(DateTime) while the opening date is
        // still read.
        openEnded[0].AsObject().Remove("close_date");
        var configs = LeaderboardConfigList.FromJson(openEnded.ToJsonString());
        Assert.Equal((default(DateTime), new DateTime(2026, 12, 7)), (configs[0].ClosingDate, configs[0].OpeningDate));
        // A status string outside the known values maps to UNKNOWN rather than failing the parse.
        var unknown = LeaderboardConfigList.FromJson(Body("GET /leaderboard/").Replace("\"opened\"", "\"paused\""));
        Assert.Equal(LeaderboardStatus.UNKNOWN, unknown[0].Status);

        var result = new LeaderboardScoreResult().FromJson(Body("GET /leaderboard/score/1"));
        Assert.Equal(259200, result.CurrentLeaderboard.TimeLeftClose);
        Assert.Equal((1500L, 3L, "Ada"), (result.CurrentUser.TotalScore, result.CurrentUser.Position, result.CurrentUser.CurrentUser.Nickname));
        Assert.Equal(new[] { "Grace", "Ada" }, result.UserList.Select(s => s.CurrentUser.Nickname));
        Assert.Equal(2100, result.UserTop.Single().TotalScore);
        // An answer without user_list still serializes it as an empty array, not null.
        Assert.Contains("\"user_list\":[]", new LeaderboardScoreResult().FromJson("{\"top\":[]}").ToJson());

        var update = new LeaderboardScoreUpdateResponse().FromJson(Body("PUT /leaderboard/score/1"));
        Assert.Equal((3L, 2L, 1800L), (update.PositionPrev, update.PositionNew, update.ScoreNew));
    }
}
