/*
 * Tests the SDK's file storage. PlayerData is saved to its file, read back by a separate
 * FileLocalPrefs, and takes over keys set in PlayerPrefs. A prefs file in an unknown format loads
 * as empty. A named FileQueue of leaderboard updates survives reopening, stays empty after Clear
 * and keeps every item when saved while another thread enqueues.
 */
using DRAVETIA.Core;
using DRAVETIA.Leaderboard;
using DRAVETIA.LocalPrefs;
using UnityEngine;
using Xunit;

namespace DRAVETIA.Tests;

public class StorageTests
{
    /// <summary>
    /// The same file PlayerData.Save writes, so a new FileLocalPrefs over it sees the saved values.
    /// </summary>
    private static readonly string PlayerDataFile = Application.persistentDataPath + "/dravetia.localprefs";

    [Fact]
    public void PlayerDataIsKeptInItsFileAndTakesOverPlayerPrefs()
    {
        PlayerData.SetString("name", "Ada");
        PlayerData.SetInt("level", 7);
        PlayerData.SetFloat("volume", 0.5f);
        PlayerPrefs.SetInt("legacy", 3);

        // Once PlayerData has read the key, PlayerPrefs no longer holds it, yet PlayerData keeps
        // the value and saves it.
        Assert.True(PlayerData.HasKey("legacy"));
        Assert.Equal(3, PlayerData.GetInt("legacy"));
        Assert.False(PlayerPrefs.HasKey("legacy"));
        PlayerData.Save();

        var reloaded = new FileLocalPrefs(PlayerDataFile);
        Assert.Equal("Ada", reloaded.GetString("name"));
        Assert.Equal(7, reloaded.GetInt("level"));
        Assert.Equal(0.5f, reloaded.GetFloat("volume"));
        Assert.Equal(3, reloaded.GetInt("legacy"));
        // The second argument is what comes back for an absent key.
        Assert.Equal("none", reloaded.GetString("missing", "none"));

        PlayerData.DeleteKey("name");
        Assert.False(PlayerData.HasKey("name"));
    }

    [Fact]
    public void LocalPrefsFileInAnUnknownFormatLoadsEmpty()
    {
        string path = Path.Combine(Application.persistentDataPath, "dravetia.corrupt");
        File.WriteAllBytes(path, new byte[] { 0x31, 0x50, 0x50, 0x4C, 1, 0, 0, 0, 1, (byte)'k', 9 });

        // Both a binary file the reader does not accept and plain text must give an empty store
        // rather than throw.
        Assert.False(new FileLocalPrefs(path).HasKey("k"));
        File.WriteAllText(path, "not a prefs file");
        Assert.False(new FileLocalPrefs(path).HasKey("k"));
    }

    [Fact]
    public void FileQueueIsKeptAcrossStartsAndClearedStaysCleared()
    {
        var queue = new FileQueue<LeaderboardScoreUpdate>("test");
        // Cleared first, so anything left in the file under this name does not add to the counts
        // below.
        queue.Clear();
        var user = new LeaderboardUser { CytaToUserId = "u-1", Nickname = "Ada" };
        queue.Enqueue(new LeaderboardScoreUpdate { LeaderboardId = 1, Score = 10, CurrentUser = user });
        queue.Enqueue(new LeaderboardScoreUpdate { LeaderboardId = 2, Score = 20, CurrentUser = user });
        queue.Save();

        var restarted = new FileQueue<LeaderboardScoreUpdate>("test");
        Assert.Equal(2, restarted.Count);
        var first = restarted.Dequeue();
        Assert.Equal((1L, 10L, "Ada"), (first.LeaderboardId, first.Score, first.CurrentUser.Nickname));
        // Dequeue removed the oldest update, so Peek shows the second, score 20, without removing
        // it.
        Assert.Equal(20, restarted.Peek().Score);

        restarted.Clear();
        // A new queue opened on the same name sees zero, so Clear also empties the saved file.
        Assert.Equal(0, new FileQueue<LeaderboardScoreUpdate>("test").Count);

        // Saved while another thread enqueues.
        for (int i = 0; i < 2000; i++)
        {
            restarted.Enqueue(first);
        }
        var filler = Task.Run(() =>
        {
            for (int i = 0; i < 100; i++)
            {
                restarted.Enqueue(first);
                Thread.Sleep(1);
            }
        });
        // Saves repeat while the filler thread enqueues; 2000 plus 100 gives the 2100 expected
        // after the last save, so no item is lost.
        while (!filler.IsCompleted)
        {
            restarted.Save();
            Thread.Sleep(1);
        }
        restarted.Save();
        Assert.Equal(2100, new FileQueue<LeaderboardScoreUpdate>("test").Count);
        // Leaves the shared "test" file empty for later runs.
        restarted.Clear();
    }
}
