// Stand-in for the Google Play Games services plugin (GPGManager and its types): no Google service is
// reached. One stand-in player signs in, and the services keep their state in memory for the run:
// achievements, leaderboards and cloud slots; a real-time room of stand-in opponents who send each
// message back; a turn-based match with a stand-in opponent who plays each turn straight back.
// The service's pushes are public static delegate fields, so a test can raise one itself.
using System;
using System.Collections.Generic;
using System.Linq;
using com.unity3d.player;
using UnityEngine;

public enum GPGCloudSaveStatus
{
	STATUS_OK,
	STATUS_NO_DATA
}

public enum GPGRealTimeMessageStatus
{
	STATUS_OK
}

public enum GPGTurnBasedMatchStatus
{
	STATUS_OK
}

public enum GPGTurnBasedMatchGameTurnStatus
{
	MATCH_TURN_STATUS_MY_TURN,
	MATCH_TURN_STATUS_THEIR_TURN
}

public class GPGPlayerInfo
{
	public string playerName;
	public string playerID;
	/// <summary>Milliseconds since 1970 at sign-in.</summary>
	public long retrievedTimestamp;
}

public class GPGCloudStateObject
{
	public int key;
	public string data;
	public int currentStateVersion;
}

public class GPGTurnBasedMatch
{
	internal string[] participantIds, playerIds;
	internal string ownParticipantId, participantInTurn, status = "ACTIVE";
	internal byte[] data;

	public byte[] getData()
	{
		return data;
	}

	public string getStatus()
	{
		return status;
	}

	public string[] getParticipantIds()
	{
		return participantIds;
	}

	public string getParticipantId(string playerId)
	{
		int index = Array.IndexOf(playerIds, playerId);
		return index < 0 ? null : participantIds[index];
	}

	public GPGTurnBasedMatchGameTurnStatus getTurnStatus()
	{
		return participantInTurn == ownParticipantId
			? GPGTurnBasedMatchGameTurnStatus.MATCH_TURN_STATUS_MY_TURN
			: GPGTurnBasedMatchGameTurnStatus.MATCH_TURN_STATUS_THEIR_TURN;
	}
}

public class GPGManager : MonoBehaviour
{
	public static Action<string> SignInFailed;
	public static Action SignInSucceeded;
	public static Action<GPGPlayerInfo> PlayerInfoReceived;
	public static Action SignOutComplete;
	public static Action<GPGCloudStateObject, GPGCloudStateObject> UpdateStateConflict;
	public static Action<GPGCloudSaveStatus, int, string> StateLoaded;
	public static Action<GPGCloudSaveStatus, int, string> StateLoadedFailed;
	public static Action<int> PeerDeclined;
	public static Action<int> PeerLeft;
	public static Action<int> PeersDisconnected;
	public static Action<int> PeersConnected;
	public static Action<string, string> RealTimeMessageReceived;
	public static Action<GPGRealTimeMessageStatus, string, string> RealTimeMessageSent;
	public static Action RoomJoinedOrCreated;
	public static Action DisconnectedFromRoom;
	public static Action LeftRoom;
	public static Action<string> RoomConnectedFailed;
	public static Action<string> RoomCreatedFailed;
	public static Action<string> JoinedRoomFailed;
	public static Action<string, string, string> InvitationReceived;
	public static Action<bool> WaitingRoomDismissed;
	public static Action<GPGTurnBasedMatchStatus, string> TurnBasedMatchCanceled;
	public static Action<GPGTurnBasedMatchStatus, GPGTurnBasedMatch> TurnBasedMatchInitiated;
	public static Action<GPGTurnBasedMatchStatus, GPGTurnBasedMatch> TurnBasedMatchLeft;
	public static Action<GPGTurnBasedMatchStatus, GPGTurnBasedMatch> TurnBasedMatchUpdated;
	public static Action<GPGTurnBasedMatch> TurnBasedMatchReceived;
	public static Action<string> TurnBasedMatchRemoved;
	public static Action<GPGTurnBasedMatch> LookAtTurnBasedMatchesResponse;
	public static Action<GPGTurnBasedMatch> TurnBasedMatchFoundOnConnect;

	/// <summary>The stand-in player's name; the player and participant IDs are made from it.</summary>
	public string playerName = "Player";

	bool signedIn;
	readonly SortedDictionary<string, string> achievements = new SortedDictionary<string, string>();
	readonly SortedDictionary<string, int> achievementSteps = new SortedDictionary<string, int>();
	readonly SortedDictionary<string, long> bestScores = new SortedDictionary<string, long>();
	readonly Dictionary<int, GPGCloudStateObject> cloudSlots = new Dictionary<int, GPGCloudStateObject>();
	List<string> room;
	int sentMessages;
	GPGTurnBasedMatch match;

	public int IsGooglePlayServicesAvailable()
	{
		// Always 0, whatever the device, where the real check reports the state of Google Play
		// services on the device.
		return 0;
	}

	/// <summary>Connecting takes a while: the service's answer, the sign-in, arrives in the next frame.</summary>
	public void ConnectToGooglePlayGames()
	{
		UnityPlayer.UnitySendMessage(name, "SignIn", null);
	}

	public void SignIn()
	{
		signedIn = true;
		GPGPlayerInfo player = new GPGPlayerInfo();
		player.playerName = playerName;
		player.playerID = "g_" + playerName;
		player.retrievedTimestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
		PlayerInfoReceived?.Invoke(player);
		SignInSucceeded?.Invoke();
	}

	public bool IsSignedIn()
	{
		return signedIn;
	}

	public void SignOut()
	{
		signedIn = false;
		SignOutComplete?.Invoke();
	}

	public void UnlockAchievement(string achievementId)
	{
		achievements[achievementId] = "unlocked";
	}

	public void IncrementAchievement(string achievementId, int steps)
	{
		achievementSteps.TryGetValue(achievementId, out int done);
		achievementSteps[achievementId] = done + steps;
		achievements[achievementId] = achievementSteps[achievementId] + " steps";
	}

	public void RevealAchievement(string achievementId)
	{
		if (!achievements.ContainsKey(achievementId))
			achievements[achievementId] = "revealed";
	}

	public void ShowAchievements()
	{
		ShowScreen("Achievements", achievements);
	}

	public void SubmitScore(string leaderboardId, long score)
	{
		bestScores.TryGetValue(leaderboardId, out long best);
		// Always keeps the highest score, while a Play Games leaderboard can also be set to rank
		// lower scores first.
		bestScores[leaderboardId] = Math.Max(best, score);
	}

	public void ShowLeaderboards()
	{
		ShowScreen("Leaderboards", bestScores);
	}

	/// <summary>The service's own screen: a line for each entry.</summary>
	void ShowScreen<T>(string screen, SortedDictionary<string, T> entries)
	{
		Debug.Log("[" + screen + " of " + playerName + "]");
		foreach (KeyValuePair<string, T> entry in entries)
			Debug.Log("  " + entry.Key + ": " + entry.Value);
	}

	public void UpdateState(int key, string data)
	{
		cloudSlots.TryGetValue(key, out GPGCloudStateObject stored);
		GPGCloudStateObject state = new GPGCloudStateObject();
		state.key = key;
		state.data = data;
		// Saving never reports a conflict: each save replaces the slot and adds one to its
		// version, so a third save of a slot gives version 3, and UpdateStateConflict fires only
		// if a test raises it itself.
		state.currentStateVersion = stored == null ? 1 : stored.currentStateVersion + 1;
		cloudSlots[key] = state;
		Debug.Log("Cloud slot " + key + " saved, version " + state.currentStateVersion + ": " + data);
	}

	public void LoadState(int key)
	{
		if (cloudSlots.TryGetValue(key, out GPGCloudStateObject state) && !string.IsNullOrEmpty(state.data))
			StateLoaded?.Invoke(GPGCloudSaveStatus.STATUS_OK, key, state.data);
		else
			StateLoadedFailed?.Invoke(GPGCloudSaveStatus.STATUS_NO_DATA, key, null);
	}

	public void ResolveConflict(GPGCloudStateObject state)
	{
		Debug.Log("Cloud slot " + state.key + " conflict resolved against version " + state.currentStateVersion);
		UpdateState(state.key, state.data);
	}

	public void StartQuickGame(int minOpponents, int maxOpponents, long exclusiveBitMask)
	{
		FillRoom(minOpponents);
	}

	public void InvitePlayersGame(int minOpponents, int maxOpponents, bool showWaitingRoom)
	{
		// showWaitingRoom and maxOpponents are ignored: no invitation screen or waiting room
		// appears, and WaitingRoomDismissed is never raised here.
		FillRoom(minOpponents);
	}

	void FillRoom(int opponents)
	{
		room = new List<string> { GetOwnParticipantID() };
		for (int opponent = 1; opponent <= opponents; opponent++)
			room.Add("p_Opponent" + opponent);
		RoomJoinedOrCreated?.Invoke();
		PeersConnected?.Invoke(room.Count);
	}

	public string[] GetParticipantIDs()
	{
		return room == null ? new string[0] : room.ToArray();
	}

	public string GetOwnParticipantID()
	{
		return "p_" + playerName;
	}

	public void SendReliableRealTimeMessageToAll(string message)
	{
		SendToAll(message, true);
	}

	public void SendUnreliableRealTimeMessageToAll(string message)
	{
		SendToAll(message, false);
	}

	/// <summary>Each opponent gets the message and sends it straight back.</summary>
	void SendToAll(string message, bool reliable)
	{
		foreach (string opponent in GetParticipantIDs().Skip(1))
		{
			if (reliable)
				RealTimeMessageSent?.Invoke(GPGRealTimeMessageStatus.STATUS_OK, (++sentMessages).ToString(), opponent);
			RealTimeMessageReceived?.Invoke(opponent, message);
		}
	}

	public void LeaveRoom()
	{
		if (room == null)
			return;
		room = null;
		LeftRoom?.Invoke();
	}

	/// <summary>The inbox holds one invitation to a turn-based match; showing it accepts it.</summary>
	public void ShowInvitationsInbox()
	{
		Debug.Log("[Invitations] Opponent1 invites " + playerName + " to a turn-based match: accepted");
		match = new GPGTurnBasedMatch();
		match.ownParticipantId = match.participantInTurn = GetOwnParticipantID();
		match.participantIds = new[] { match.ownParticipantId, "p_Opponent1" };
		match.playerIds = new[] { "g_" + playerName, "g_Opponent1" };
		TurnBasedMatchInitiated?.Invoke(GPGTurnBasedMatchStatus.STATUS_OK, match);
	}

	public GPGTurnBasedMatch GetTurnBasedMatch()
	{
		return match;
	}

	/// <summary>The turn passes to nextParticipant, who plays the same data straight back.</summary>
	public void SendDataTurnBasedGame(byte[] data, string nextParticipant)
	{
		match.data = data;
		Debug.Log("Turn passed to " + nextParticipant + " with " + data.Length + " bytes");
		// nextParticipant is only logged: the turn comes straight back to the own participant, so
		// getTurnStatus reads MY_TURN when TurnBasedMatchUpdated fires.
		match.participantInTurn = match.ownParticipantId;
		TurnBasedMatchUpdated?.Invoke(GPGTurnBasedMatchStatus.STATUS_OK, match);
	}

	public void LeaveTurnBasedGame()
	{
		match.status = "LEFT";
		TurnBasedMatchLeft?.Invoke(GPGTurnBasedMatchStatus.STATUS_OK, match);
	}

	public void LeaveTurnBasedGameInTurn(string nextParticipant)
	{
		match.participantInTurn = nextParticipant;
		LeaveTurnBasedGame();
	}
}
