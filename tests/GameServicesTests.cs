/*
 * These tests drive EGPGS_evsaRio by setting its request flags and calling its methods, and they
 * push GPGManager's static callbacks to stand in for the service. The Game property looks the
 * script up each time it is used, so after every Start it points at the freshly built scene.
 */
using System;
using System.Linq;
using Xunit;

public class GameServicesTests : SceneTest
{
	static EGPGS_evsaRio Game => Script<EGPGS_evsaRio>("EGPGS");

	[Fact]
	public void ConnectSignsInOnceAndSignOutIsSeen()
	{
		// The handler is added after SceneTest's constructor has reset the static fields, so it
		// counts only this test's sign-ins. Two frames are expected to yield exactly one.
		int signIns = 0;
		GPGManager.SignInSucceeded += () => signIns++;
		Start("game", "set GPGManager GPGManager playerName Ann", "set EGPGS EGPGS_evsaRio startConnectGPGS true", "frame", "frame");
		Assert.Equal(1, signIns);
		Assert.True(Game.signInSuccess);
		Assert.Equal("Ann", Game.playerNameGoogle);
		Assert.Equal("Signed to Google +", Game.eventLog);

		Script<GPGManager>("GPGManager").SignOut();
		Assert.True(Game.signOutSuccess);
	}

	[Fact]
	public void EachRequestReachesTheServiceOnce()
	{
		Start("game", "set EGPGS EGPGS_evsaRio leaderboardIdHighScore board-high", "set EGPGS EGPGS_evsaRio leaderboardIdCredits board-credits",
			"set EGPGS EGPGS_evsaRio highScore 500", "set EGPGS EGPGS_evsaRio credits 70", "set EGPGS EGPGS_evsaRio singleAchievement ach-single",
			"set EGPGS EGPGS_evsaRio incrementalAchievement10 ach-10", "set EGPGS EGPGS_evsaRio incrementalAchievement100 ach-100",
			"set EGPGS EGPGS_evsaRio incrementalAchievement1000 ach-1000", "set EGPGS EGPGS_evsaRio stringCloudDataSave saved text");
		// Every request flag is raised, then EGPGScontrol runs twice. All flags must be false
		// afterwards, and the service must hold one entry for each request: one score per board
		// and one step for each incremental achievement.
		foreach (string request in new[] { "submitHighScore", "submitCredits", "submitSingleAchievement", "submitIncrementalAchievement", "cloudSave", "cloudLoad" })
			Run("set EGPGS EGPGS_evsaRio " + request + " true");
		Run("call EGPGS EGPGScontrol", "call EGPGS EGPGScontrol");
		Assert.False(Game.submitHighScore || Game.submitCredits || Game.submitSingleAchievement || Game.submitIncrementalAchievement || Game.cloudSave || Game.cloudLoad);
		Assert.Equal("saved text", Game.stringCloudDataLoad);

		GPGManager service = Script<GPGManager>("GPGManager");
		service.ShowLeaderboards();
		service.ShowAchievements();
		Assert.Contains("[Leaderboards of Player]\n  board-credits: 70\n  board-high: 500\n", Log);
		Assert.Contains("[Achievements of Player]\n  ach-10: 1 steps\n  ach-100: 1 steps\n  ach-1000: 1 steps\n  ach-single: unlocked\n", Log);
	}

	[Fact]
	public void QuickGameForTwoThreeAndFourPlayersExchangesMessages()
	{
		foreach (int players in new[] { 2, 3, 4 })
		{
			// Only the 4-player run sends reliably. STATUS_OK is expected only then; the other
			// runs expect an empty status.
			Start("game", "set EGPGS EGPGS_evsaRio mpMinPlayersQuickGame " + players, "set EGPGS EGPGS_evsaRio inputString hi",
				"set EGPGS EGPGS_evsaRio reliableSendMsg " + (players == 4), "call EGPGS QuickGameStart", "call EGPGS GetIDs", "frame");
			Assert.True(Game.mIsPlaying);
			Assert.Equal("My ID: p_Player", LabelText("labelMyID"));
			// For 3 players this gives p_Opponent1 and p_Opponent2. These are compared with the
			// first two of mp1, mp2 and mp3, and any slot after them is not checked.
			string[] opponents = Enumerable.Range(1, players - 1).Select(opponent => "p_Opponent" + opponent).ToArray();
			Assert.Equal(opponents, new[] { Game.mp1, Game.mp2, Game.mp3 }.Take(players - 1));
			for (int opponent = 1; opponent < players; opponent++)
				Assert.Equal("Rsv Msg" + opponent + ": hi", LabelText("labelRsvMsg" + opponent));
			// The last opponent is expected as the sender, e.g. p_Opponent3 with 4 players.
			Assert.Equal("Sender ID: " + opponents.Last(), LabelText("labelSenderID"));
			Assert.Equal(players == 4 ? "STATUS_OK" : "", Game.messageSentStatus);
		}
	}

	[Fact]
	public void GameStopsAndLeavesTheRoom()
	{
		Start("game", "call EGPGS QuickGameStart", "call EGPGS LeaveRTGame");
		Assert.False(Game.mIsPlaying);
		Assert.Equal("--------------onLeftRoom", Game.eventLog);
		// Leaving the room turns the waitStopMP object on.
		Assert.True(Game.waitStopMP.activeSelf);

		foreach (Action<int> push in new[] { GPGManager.PeerDeclined, GPGManager.PeerLeft, GPGManager.PeersDisconnected })
		{
			Run("call EGPGS QuickGameStart");
			push(2);
			Assert.True(Game.mIsPlaying);
			push(1);
			Assert.False(Game.mIsPlaying);
		}
		// waitStopMP is switched off by hand first. A disconnect while not playing must leave it
		// off; a disconnect during a game must end the game and log the room being left.
		Game.waitStopMP.SetActive(false);
		GPGManager.DisconnectedFromRoom();
		Assert.False(Game.waitStopMP.activeSelf);
		Run("call EGPGS QuickGameStart");
		GPGManager.DisconnectedFromRoom();
		Assert.False(Game.mIsPlaying);
		Assert.Equal("--------------onLeftRoom", Game.eventLog);

		GPGManager.WaitingRoomDismissed(false);
		Assert.True(Game.dismissedRoom);
		// Each room failure must write an event log that ends with the error text it was given.
		foreach (Action<string> failure in new[] { GPGManager.RoomCreatedFailed, GPGManager.RoomConnectedFailed, GPGManager.JoinedRoomFailed })
		{
			failure("no network");
			Assert.EndsWith("failed, error: no network", Game.eventLog);
		}
	}

	[Fact]
	public void GetIDsFillsTheOpponentSlotsWhereverThisPlayerStands()
	{
		foreach (int players in new[] { 2, 3, 4 })
		{
			Start("game", "set EGPGS EGPGS_evsaRio mpMinPlayersQuickGame " + players, "call EGPGS QuickGameStart");
			string[] participants = Script<GPGManager>("GPGManager").GetParticipantIDs();
			// Places this player first, second and last. With 4 players and me at index 1, mp1 to
			// mp3 must hold participants 0, 2 and 3 in that order.
			foreach (int me in new[] { 0, 1, players - 1 })
			{
				Game.myID = participants[me];
				Game.GetIDs();
				Assert.Equal(participants.Where((participant, index) => index != me), new[] { Game.mp1, Game.mp2, Game.mp3 }.Take(players - 1));
			}
		}
	}
}
