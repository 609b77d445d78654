/*
 * Tests the level, sum and progress leaderboards against canned server replies set by request name
 * in Replies. It also checks the requests the game sent, using Requests and Str. Ask turns each
 * callback API into a return value after a short wait. Names flattens a board into one string for
 * comparison.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Level, sum and progress boards: friends on the map and the billboard, and the offline fallbacks.</summary>
public class LeaderboardTests : ServerTest
{
	/// <summary>
	/// Each entry becomes name, rank, a colon and the value, for example "Ann1:900".
	/// </summary>
	static string Names(Leaderboard b) { return string.Join(",", b.entries.Select(e => e.playerName + e.rank + ":" + e.value)); }

	/// <summary>
	/// The result is captured by the callback and read after 0.1 s, so it stays null if the
	/// callback has not run by then.
	/// </summary>
	Leaderboard Ask(System.Action<System.Action<Leaderboard>> ask)
	{
		Leaderboard r = null;
		ask(b => r = b);
		Wait(0.1f);
		return r;
	}

	Leaderboard LevelBoard(int level, string data)
	{
		Replies["LeaderboardDataRequest"] = data;
		return Ask(c => PlayerData.GetLevelLeaderboard(level, c));
	}

	Leaderboard SumBoard() { return Ask(PlayerData.GetSumLeaderboard); }
	Leaderboard Progress() { return Ask(PlayerData.GetProgressLeaderboard); }

	[Fact]
	public void FriendsOnMapAndBillboard()
	{
		ToMap();
		LevelLeaderboard billboard = Get<LevelLeaderboard>("BillboardBoard1");
		Assert.True(billboard.connectObject.activeSelf);
		// Friend avatars land on level button value + 1: Ann (4) on button 5, Jane (2) on button
		// 3, Bob (0) on button 1. Names are cut to their first word.
		Replies["AroundMeLeaderboardRequest"] = Board("level", ("Ann Lee", "a", 1, 4), ("Jane Doe", "me", 2, 2), ("Bob", "b", 3, 0));
		Replies["LeaderboardDataRequest"] = Board("score", ("Ann Lee", "a", 1, 9000), ("Bob", "b", 2, 100));
		PlayerData.SetInt("totalScore", 700);
		SignInFacebook();
		Wait(0.5f);

		LevelButton[] buttons = MainMenuManager.instance.levelButtonSpawner.levelButtons;
		Assert.Equal("Ann", buttons[5].avatarContainer.GetComponentInChildren<FriendAvatar>().nameText.text);
		Assert.Equal("Jane", buttons[3].avatarContainer.GetComponentInChildren<FriendAvatar>().nameText.text);
		Assert.Equal("Bob", buttons[1].avatarContainer.GetComponentInChildren<FriendAvatar>().nameText.text);
		Assert.True(buttons[1].GetComponent<TapCollider>().tapCollider.enabled);

		Assert.True(billboard.board.activeSelf);
		// The player's row, Jane, is third and shows the device total 700. The fourth row is
		// hidden.
		Assert.Equal(new[] { "Ann", "Bob", "Jane" }, billboard.rows.Take(3).Select(r => r.nameText.text));
		Assert.Equal("700", billboard.rows[2].scoreText.text);
		Assert.False(billboard.rows[3].root.activeSelf);
		Assert.Equal("worldScore", Str(Requests("LeaderboardDataRequest")[0], "leaderboardShortCode"));

		// Logging out brings back the connect prompt and removes the friend avatars from the map.
		PlayerData.LogoutFromFacebook();
		Assert.True(billboard.connectObject.activeSelf);
		Assert.DoesNotContain(Object.FindObjectsOfType<FriendAvatar>(), a => a.transform.parent == buttons[5].avatarContainer);
		NoErrors();
	}

	[Fact]
	public void LevelBoardInsertsPlayer()
	{
		Wait(3);
		// Before sign-in the level board comes back null.
		Assert.Null(LevelBoard(3, Board("score", ("Ann", "a", 1, 900))));
		SignInFacebook();
		PlayerData.SetInt("level3Score", 600);

		Leaderboard b = LevelBoard(3, Board("score", ("Ann Lee", "a", 1, 900), ("Bob", "b", 2, 500), ("Cy", "c", 3, 100)));
		// The player is not in the reply, so the device score 600 is placed between 900 and 500
		// and the ranks after it are renumbered.
		Assert.Equal("Ann1:900,Jane2:600,Bob3:500,Cy4:100", Names(b));
		Assert.Equal("me", b.entries[1].facebookId);
		Assert.Equal("levelScore.level.3", Str(Requests("LeaderboardDataRequest")[^1], "leaderboardShortCode"));

		// When the reply holds the player, its 550 is shown instead of the device's 600.
		b = LevelBoard(3, Board("score", ("Ann", "a", 1, 900), ("Jane Doe", "me", 2, 550)));
		Assert.Equal("Ann1:900,Jane2:550", Names(b));
		b = LevelBoard(3, Board("score", ("Ann", "a", 1, 900), ("Bob", "b", 2, 800)));
		Assert.Equal("Ann1:900,Bob2:800,Jane3:600", Names(b));

		// Twelve entries scored 1999 down to 1988 are cut to ten, and the player takes tenth place
		// with 600.
		var many = Enumerable.Range(1, 12).Select(i => ("P" + i, "p" + i, i, 2000 - i)).ToArray();
		b = LevelBoard(3, Board("score", many));
		Assert.Equal(10, b.entries.Count);
		Assert.Equal("Jane10:600", Names(new Leaderboard { entries = b.entries.Skip(9).ToList() }));
		NoErrors();
	}

	[Fact]
	public void SumBoardFallsBack()
	{
		Wait(3);
		PlayerData.SetInt("totalScore", 1500);
		// Offline, the board is a single "You" row with the device total.
		Assert.Equal("You1:1500", Names(SumBoard()));

		SignInFacebook();
		Assert.Equal("Jane1:1500", Names(SumBoard()));
		// The worldScore entry, 4200, replaces the device total when no board reply exists.
		Replies["GetLeaderboardEntriesRequest"] = "\"worldScore\":{\"score\":4200}";
		Assert.Equal("Jane1:4200", Names(SumBoard()));
		Replies["LeaderboardDataRequest"] = Board("score", ("Ann", "a", 1, 9000), ("Jane", "me", 2, 1400));
		Assert.Equal("Ann1:9000,Jane2:1400", Names(SumBoard()));
		// The player missing from the answer is added from the device.
		Replies["LeaderboardDataRequest"] = Board("score", ("Ann", "a", 1, 9000));
		// The added row carries the device's 1500, not the 4200 entry.
		Assert.Equal("Ann1:9000,Jane2:1500", Names(SumBoard()));
		NoErrors();
	}

	[Fact]
	public void EndMenuRowRollsUpAfterLogout()
	{
		Wait(3);
		SignInFacebook();
		PlayerData.LogoutFromFacebook();
		ToMap();
		PlayLevel(0);
		Drag(0, -300);
		Wait(1);
		Send("FinishArea", "OnTriggerEnter", "Player");
		Wait(8);
		LevelLeaderboard.Row row = MenuManager.instance.levelEndMenu.levelLeaderboard.rows[0];
		Assert.Equal("You", row.nameText.text);
		Assert.Equal("4000", row.scoreText.text);
	}

	[Fact]
	public void ProgressBoardRepostsMissingCompletion()
	{
		Wait(3);
		SignInFacebook();
		Replies["completeLevel"] = "";
		// The reply ranks the player at 5 while 8 is unlocked locally. One completeLevel request
		// goes out, for level 7, and the local unlock stays 8. The row without an id is left out.
		Replies["AroundMeLeaderboardRequest"] = Board("level", ("Jane Doe", "me", 1, 5), ("Nobody", null, 2, 3));
		PlayerData.SetLastLevelUnlocked(8);
		Assert.Equal("Jane1:5", Names(Progress()));
		Assert.Equal("7", Str(Requests("completeLevel").Single(), "level"));
		Assert.Equal(8, PlayerData.GetLastLevelUnlocked());

		// At 6 unlocked no further completeLevel request is sent.
		PlayerData.SetLastLevelUnlocked(6);
		Progress();
		Assert.Single(Requests("completeLevel"));

		Replies.Remove("AroundMeLeaderboardRequest");
		// With no around-me reply the progress board is null.
		Assert.Null(Progress());
		NoErrors();
	}

	[Fact]
	public void LevelScoreKeepsBestAndTotal()
	{
		Wait(3);
		// Only the best score per level counts: level 2 keeps 450, and the total is 450 + 100 =
		// 550. No postScore request is sent while signed out.
		PlayerData.PostLevelScore(2, 300);
		PlayerData.PostLevelScore(5, 100);
		PlayerData.PostLevelScore(2, 450);
		PlayerData.PostLevelScore(2, 200);
		Assert.Equal(450, PlayerData.GetLevelScoreFromDevice(2));
		Assert.Equal(550, PlayerData.GetInt("totalScore"));
		Assert.Empty(Requests("postScore"));

		SignInFacebook();
		bool ok = false, failed = false;
		// With no postScore reply this post reports failure. After the reply is set, the next post
		// succeeds and sends the stored best 450 rather than 400.
		PlayerData.PostLevelScore(2, 100, null, () => failed = true);
		Replies["postScore"] = "";
		PlayerData.PostLevelScore(2, 400, () => ok = true);
		Wait(0.1f);
		Assert.True(failed && ok);
		Assert.Equal("450", Str(Requests("postScore")[^1], "score"));
		Assert.Equal(550, PlayerData.GetInt("totalScore"));
		NoErrors();
	}
}
