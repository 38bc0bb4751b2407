/*
 * These tests play the "demo" scene's GUI with click, type and frame commands. They read back the
 * text drawn at fixed coordinates, and they read the log. Service events that a real backend would
 * raise are pushed straight into GPGManager's static handlers, followed by a frame so the GUI
 * redraws.
 */
using System;
using System.Text;
using UnityEngine;
using Xunit;

public class DemoSceneTests : SceneTest
{
	/// <summary>
	/// The game screen counts as showing while the control at 720,170 reads "Send".
	/// </summary>
	static bool Playing => Drawn(720, 170) == "Send";

	[Fact]
	public void SignInFillsThePlayerLabelsAndSignOutEmptiesThem()
	{
		// After the first frame the labels are still empty. The player name only appears after a
		// second frame.
		Start("demo", "set GPGManager GPGManager playerName Ann", "frame");
		Assert.Equal("Signed as: ", Drawn(10, 490));
		Assert.Equal("Real-time multiplayer", Drawn(520, 10));

		Run("frame");
		Assert.Equal("Signed as: Ann", Drawn(10, 490));
		Assert.Equal("PlayerID: g_Ann", Drawn(10, 540));
		// The timestamp label only has to differ from 0; its exact value is not checked.
		Assert.NotEqual("Retrieved Timestamp: 0", Drawn(10, 590));

		Run("click Sign out");
		Assert.Equal("Signed as: ", Drawn(10, 490));
		Assert.Equal("PlayerID: ", Drawn(10, 540));

		Run("click Sign in");
		Assert.Equal("Signed as: Ann", Drawn(10, 490));
	}

	[Fact]
	public void AchievementsAndLeaderboardsHoldWhatWasSent()
	{
		// "+1 Incremental" is clicked twice, so the log expects "2 steps". The random-score button
		// is still expected to record 1000.
		Start("demo", "set MainScene MainScene singleAchievement ach-single", "set MainScene MainScene incrementalAchievement ach-steps",
			"set MainScene MainScene hiddenAchievement ach-hidden", "set MainScene MainScene leaderboardID board",
			"click Unlock single", "click +1 Incremental", "click +1 Incremental", "click Reveal hidden", "click Submit random score",
			"click Show achievements", "click Show leaderboard");
		Assert.Contains("[Achievements of Player]\n  ach-hidden: revealed\n  ach-single: unlocked\n  ach-steps: 2 steps\n", Log);
		Assert.Contains("[Leaderboards of Player]\n  board: 1000\n", Log);
	}

	[Fact]
	public void CloudSaveKeepsTheTypedTextInSlotZero()
	{
		Start("demo", "click Cloud-load");
		// A load before any save reports STATUS_NO_DATA for slot 0.
		Assert.Contains("Error while attempting to load form cloud key: 0 \nStatus: STATUS_NO_DATA", Log);

		// The typed text is cut to 12 characters: "more than twelve letters" becomes "more than
		// tw" in both the field and the loaded label.
		Run("type 20 300 more than twelve letters", "click Cloud-save", "click Cloud-load", "frame");
		Assert.Equal("more than tw", Drawn(10, 290));
		Assert.Equal("Loaded from Google Cloud: more than tw", Drawn(10, 340));

		// Sets up a conflict between device data at version 1 and cloud data at version 7. The
		// next load logs the resolution against version 7 and keeps the device text.
		GPGManager.UpdateStateConflict(new GPGCloudStateObject { key = 0, data = "device", currentStateVersion = 1 },
			new GPGCloudStateObject { key = 0, data = "cloud", currentStateVersion = 7 });
		Run("click Cloud-load", "frame");
		Assert.Contains("Cloud slot 0 conflict resolved against version 7", Log);
		Assert.Equal("Loaded from Google Cloud: device", Drawn(10, 340));
	}

	[Fact]
	public void RealTimeGameSendsAndEndsWhenPlayersGo()
	{
		Start("demo", "click Start quick game", "type 730 60 hello", "click Send", "frame");
		Assert.Equal("Sender: p_Opponent1", Drawn(720, 90));
		Assert.Equal("Last message hello", Drawn(720, 130));
		Assert.Equal("My ID: p_Player", Drawn(720, 250));
		Assert.Equal("p_Player", Drawn(720, 330));
		Assert.Equal("p_Opponent1", Drawn(720, 360));

		Run("click Leave game", "frame");
		Assert.False(Playing);
		// Each peer event is tried once with 2 and once with 1. With 2 the game must still be
		// showing; with 1 it must have ended.
		foreach (Action<int> push in new[] { GPGManager.PeerDeclined, GPGManager.PeerLeft, GPGManager.PeersDisconnected })
		{
			Run("click Invite game");
			push(2);
			Run("frame");
			Assert.True(Playing);
			push(1);
			Run("frame");
			Assert.False(Playing);
		}
	}

	[Fact]
	public void TurnBasedMatchFromTheInboxPlaysItsFirstMove()
	{
		Start("demo", "click Show invitations");
		Assert.Contains("Turn passed to p_Opponent1 with 10 bytes", Log);
		Assert.Equal("first move", Drawn(720, 50));

		// Keeps the current match so that the same match can be received again below.
		GPGTurnBasedMatch match = Script<GPGManager>("GPGManager").GetTurnBasedMatch();
		Run("type 730 60 mine");
		// Receiving the match again after typing "mine" still leaves "first move" drawn.
		GPGManager.TurnBasedMatchReceived(match);
		Run("frame");
		Assert.Equal("first move", Drawn(720, 50));
		GPGManager.TurnBasedMatchRemoved("match-1");
		Assert.Contains("Turn based match removed: match-1", Log);

		// Three ways a turn-based match can end: leaving it, cancelling it, or receiving a null
		// match. Each one must close the game screen after a frame.
		foreach (Action push in new Action[] { () => GPGManager.TurnBasedMatchLeft(GPGTurnBasedMatchStatus.STATUS_OK, match),
			() => GPGManager.TurnBasedMatchCanceled(GPGTurnBasedMatchStatus.STATUS_OK, "match-1"), () => GPGManager.TurnBasedMatchReceived(null) })
		{
			Run("click Show invitations");
			Assert.True(Playing);
			push();
			Run("frame");
			Assert.False(Playing);
		}
	}

	[Fact]
	public void ExitLeavesTheRoomAndQuits()
	{
		// Exit during a quick game is expected to leave the room before it requests the
		// application to quit.
		Start("demo", "click Start quick game", "click Exit");
		Assert.Contains("--------------onLeftRoom", Log);
		Assert.True(Application.quitRequested);
	}
}
