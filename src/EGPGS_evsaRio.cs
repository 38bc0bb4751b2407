/*
 * Drives Google Play Games features from a Unity component through a GPGManager found in the
 * scene: sign-in, leaderboard scores, achievements, one cloud save slot and real-time quick-match
 * multiplayer. Awake subscribes handlers to GPGManager's static events and OnDestroy removes the
 * same set. Other scripts or the inspector raise the public request flags and then call
 * EGPGScontrol, which performs each pending request once and clears its flag. Multiplayer runs
 * from QuickGameStart through onPeersConnected to StartRtMpGame. After that, Update broadcasts
 * inputString every frame and onRealTimeMessageReceived sorts incoming messages by sender into
 * per-opponent fields. Peer-loss and room events end the match through StopRtMpGame.
 */
using UnityEngine;
using System.Collections;

public class EGPGS_evsaRio : MonoBehaviour
{
	/// <summary>
	/// Filled by onPlayerInfoReceived and read by onSignInSucceeded for the display name; sign-out
	/// replaces it with a fresh GPGPlayerInfo.
	/// </summary>
	private	GPGPlayerInfo playerInfo;
	/// <summary>
	/// Status text that each callback overwrites, so it holds only the most recent event rather
	/// than a history.
	/// </summary>
	public	string 		eventLog						=		string.Empty;
	/// <summary>
	/// Inspector switch: when true, Start connects once and then clears it.
	/// </summary>
	public	bool 		startConnectGPGS;
	private	GPGManager 	gpgManager;
	public	bool 		signInSuccess;
	public	bool 		signOutSuccess;
	/// <summary>
	/// The request flags from here down to cloudLoad are read and reset only by EGPGScontrol;
	/// raising one does nothing until that method runs.
	/// </summary>
	public	bool 		submitHighScore;
	public	bool 		submitCredits;
	public	bool 		submitSingleAchievement;
	public	bool 		submitIncrementalAchievement;
	public	bool 		cloudSave;
	public	bool 		cloudLoad;
	public	bool 		getIdFinished;
	public	string 		singleAchievement				=		string.Empty;
	/// <summary>
	/// All three ids get one step each time submitIncrementalAchievement is handled, so a single
	/// request advances all three together.
	/// </summary>
	public	string 		incrementalAchievement10		=		string.Empty;
	public	string 		incrementalAchievement100		=		string.Empty;
	public	string 		incrementalAchievement1000		=		string.Empty;
	public	string 		hiddenAchievement				=		string.Empty;
	public	string 		leaderboardIdHighScore			=		string.Empty;
	public	string 		leaderboardIdCredits			=		string.Empty;
	public	int 		highScore;
	public	int 		credits;
	public	string 		playerNameGoogle				=		string.Empty;
	/// <summary>
	/// Receives the string loaded from slot 0 in onStateLoaded.
	/// </summary>
	public	string 		stringCloudDataLoad				=		string.Empty;
	public	string 		stringCloudDataSave				=		string.Empty;
	public	bool 		mpQuickGame;
	/// <summary>
	/// True between StartRtMpGame and StopRtMpGame; while it is true, Update sends inputString
	/// every frame.
	/// </summary>
	public	bool 		mIsPlaying;
	public	bool 		reliableSendMsg;
	/// <summary>
	/// Snapshot taken in StartRtMpGame; GetIDs indexes it by match size, so it must hold at least
	/// mpMinPlayersQuickGame entries when GetIDs runs.
	/// </summary>
	private	string[] 	participantsIDs;
	private	long 		BIT_MASK;
	/// <summary>
	/// Total players in a match, including this one; GetIDs and onRealTimeMessageReceived only have
	/// branches for 2, 3 or 4, and QuickGameStart requests this value minus one opponents.
	/// </summary>
	public	int 		mpMinPlayersQuickGame			=		2;
	public	string 		myID							=		string.Empty;
	public	string 		participantsID0					=		string.Empty;
	public	string 		participantsID1					=		string.Empty;
	public	string 		participantsID2					=		string.Empty;
	public	string 		participantsID3					=		string.Empty;
	/// <summary>
	/// Opponent ids chosen by GetIDs from the participant list, never equal to myID;
	/// onRealTimeMessageReceived matches senders against them.
	/// </summary>
	public	string 		mp1								=		string.Empty;
	public	string 		mp2								=		string.Empty;
	public	string 		mp3								=		string.Empty;
	public	string 		senderID						=		string.Empty;
	/// <summary>
	/// Set when the waiting room closes; nothing in this class clears it.
	/// </summary>
	public	bool 		dismissedRoom; 
	/// <summary>
	/// Set only by onLeftRoom, so StopRtMpGame shows waitStopMP only when the stop came from
	/// leaving the room, and then clears it.
	/// </summary>
	private	bool 		allLeave;
	private	string 		lastMessage						=		string.Empty;
	/// <summary>
	/// Latest message from mp1, mp2 and mp3 respectively; a newer message from the same sender
	/// replaces the older one.
	/// </summary>
	public	string 		recievedMessageMp1				=		string.Empty;
	public	string 		recievedMessageMp2				=		string.Empty;
	public	string 		recievedMessageMp3				=		string.Empty;
	public	string 		inputString						=		string.Empty;
	public	string 		messageSentStatus				=		string.Empty;
	public	GameObject 	labelMyID;
	public	GameObject 	labelMp1ID;
	public	GameObject 	labelMp2ID;
	public	GameObject 	labelMp3ID;
	public	GameObject 	labelMp4ID;
	public	GameObject 	labelSenderID;
	public	GameObject 	labelAll_ID;
	public	GameObject 	labelRsvMsg1;
	public	GameObject 	labelRsvMsg2;
	public	GameObject 	labelRsvMsg3;
	public	GameObject 	waitStopMP;
	
	
	void Awake() 
	{
		// Takes the first GPGManager in the scene; every instance call below goes through it, so
		// the scene needs one before Awake runs.
		gpgManager = FindObjectOfType(typeof(GPGManager)) as GPGManager;
		
		// The events are static on GPGManager, so these subscriptions do not depend on gpgManager
		// having been found; OnDestroy detaches the same handlers.
		GPGManager.SignInFailed			+= onSignInFailed;
		GPGManager.SignInSucceeded		+= onSignInSucceeded;
		GPGManager.PlayerInfoReceived	+= onPlayerInfoReceived;
		GPGManager.SignOutComplete		+= onSignOutComplete;
		GPGManager.UpdateStateConflict	+= onUpdateStateConflict;

		GPGManager.StateLoaded 			+= onStateLoaded;
		GPGManager.StateLoadedFailed	+= onStateLoadedFailed;
		
		GPGManager.PeerDeclined 		+= onPeerDeclined;
		GPGManager.PeerLeft 			+= onPeerLeft;
		GPGManager.PeersDisconnected 	+= onPeersDisconnected;
		GPGManager.PeersConnected 		+= onPeersConnected;
		
		GPGManager.RealTimeMessageReceived 	+= onRealTimeMessageReceived;
		GPGManager.RealTimeMessageSent 		+= onRealTimeMessageSent;
		
		GPGManager.RoomJoinedOrCreated 		+= onRoomJoinedOrCreated;
		GPGManager.DisconnectedFromRoom 	+= onDisconnectedFromRoom;
		GPGManager.LeftRoom 				+= onLeftRoom;
		GPGManager.RoomConnectedFailed		+= onRoomConnectedFailed;
		GPGManager.RoomCreatedFailed 		+= onRoomCreatedFailed;
		GPGManager.JoinedRoomFailed 		+= onJoinedRoomFailed;
		GPGManager.InvitationReceived 		+= onInvitationReceived;
		
		GPGManager.WaitingRoomDismissed 	+= onWaitingRoomDismissed;
	}
	void Start () 
	{	
		if(startConnectGPGS == true)
		{
			gpgManager.ConnectToGooglePlayGames();
			startConnectGPGS = false;
		}
		// Runs whether or not a connection was requested, recording the availability code the
		// manager reports.
		eventLog	= "Google Play Services available code: " + gpgManager.IsGooglePlayServicesAvailable();
	}
	void	Update()
	{
		// The two tests below check opposite conditions, so exactly one send happens per frame
		// while a match is running.
		if(mIsPlaying)
		{
			if (reliableSendMsg)
			{
				gpgManager.SendReliableRealTimeMessageToAll (inputString);
			}
			if (!reliableSendMsg)
			{
				gpgManager.SendUnreliableRealTimeMessageToAll (inputString);
			}
		}
	}
	/// <summary>
	/// Public entry for UI to end the match; it uses the same StopRtMpGame path as the peer-loss
	/// events, leaving the room and stopping Update's sends.
	/// </summary>
	public void LeaveRTGame()
	{
		StopRtMpGame ();
	}
	/// <summary>
	/// Handles each raised request flag in a fixed order and clears the flag after issuing its
	/// call. Repeated calls therefore send nothing twice unless a flag is raised again, and several
	/// flags can be served in one call.
	/// </summary>
	public void EGPGScontrol()
	{
		// ОТПРАВКА В ТОП, Нужно передать ID таблицы и слово, сколько очков ставится
		if (submitHighScore == true)
		{
			gpgManager.SubmitScore(leaderboardIdHighScore, highScore);
			submitHighScore = false;
		}
		// ОТПРАВКА В ТОП, Нужно передать ID таблицы и слово, сколько очков ставится
		if (submitCredits == true)
		{
			gpgManager.SubmitScore(leaderboardIdCredits, credits);
			submitCredits = false;
		}
		// СООБЩЕНИЕ ОБ ДОСТИЖЕНИИ, Нужно передать ID достижения в скобочках
		if (submitSingleAchievement == true)
		{
			gpgManager.UnlockAchievement(singleAchievement);
			submitSingleAchievement = false;
		}
		// СООБЩЕНИЕ ОБ ДОСТИЖЕНИИ, Нужно передать ID достижения в скобочках и кол-во единиц.
		if (submitIncrementalAchievement == true)
		{
			// Each handled request adds 1 to each of the three ids; for example, five requests add
			// 5 to each counter.
			gpgManager.IncrementAchievement(incrementalAchievement10, 1);
			gpgManager.IncrementAchievement(incrementalAchievement100, 1);
			gpgManager.IncrementAchievement(incrementalAchievement1000, 1);
			submitIncrementalAchievement = false;
		}
		// СОХРАНЕНИЕ В ОБЛАКО, Нужно передать ID cloud слота и строку-флоу или строку-юасп в stringCloudDataSave
		if (cloudSave == true)
		{
			// Uses fixed slot 0, the same slot LoadState reads below, so a change to one slot
			// number must be matched in the other.
			gpgManager.UpdateState(0, stringCloudDataSave);
			cloudSave = false;
		}
		// ЗАГРУЗКА ИЗ ОБЛАКА, Нужно передать ID cloud слота
		if (cloudLoad == true)
		{
			gpgManager.LoadState(0);
			cloudLoad = false;
		}
	}
	// GAME RT
	public void QuickGameStart()
	{
		// The minimum and maximum opponent counts are both one less than the match size; for
		// example, a size of 4 requests exactly 3 opponents.
		gpgManager.StartQuickGame (mpMinPlayersQuickGame-1, mpMinPlayersQuickGame-1, BIT_MASK);
	}
	public void onPeersConnected(int playersConnected)
	{
		
		// Starts only on an exact match with the match size: with size 3, a report of 2 only logs,
		// and a later report of 3 starts the match.
		if(playersConnected == mpMinPlayersQuickGame)
		{
			StartRtMpGame();
			
		}
		
		eventLog	= "--------------onPeersConnected: " + playersConnected;
	}
	
	/// <summary>
	/// Copies participant ids into the numbered fields and labels, then picks opponents by scanning
	/// for ids that differ from myID and from opponents already chosen. getIdFinished becomes true
	/// once every needed opponent slot is non-null. If myID is null, it is fetched from the manager
	/// and the method starts again.
	/// </summary>
	public void GetIDs()
	{
		if(myID != null)
		{
			// 2 ИГРОКА
			if(mpMinPlayersQuickGame == 2)
			{
				if(labelAll_ID != null){labelAll_ID.GetComponent<UILabel>().text = "получаю участников";}
				
				participantsID0 = participantsIDs[0];
				if(labelMp1ID != null && participantsID0 != null){labelMp1ID.GetComponent<UILabel>().text = "Mp1 ID: " + participantsID0;}
				participantsID1 = participantsIDs[1];
				if(labelMp2ID != null && participantsID1 != null){labelMp2ID.GetComponent<UILabel>().text = "Mp2 ID: " + participantsID1;}
		
				if(labelAll_ID != null){labelAll_ID.GetComponent<UILabel>().text = "получил!!! участников";}
				if(labelAll_ID != null){labelAll_ID.GetComponent<UILabel>().text = "назначаю === mp1 === участников";}
				
				// Both tests run in turn, so when neither id equals myID, the later assignment
				// leaves mp1 as participantsID1.
				if (participantsID0 != myID){
					mp1	=	participantsID0;
				}
				if (participantsID1 != myID){
					mp1	=	participantsID1;
				}
				
				if (mp1 != null)
				{
					getIdFinished = true;
				}
				if (mp1 == null)
				{
					GetIDs();
				}
				if(labelAll_ID != null){labelAll_ID.GetComponent<UILabel>().text = "mp1: " + mp1;}
			}
		
			// 3 ИГРОКА	
			if(mpMinPlayersQuickGame == 3)
			{
				if(labelAll_ID != null){labelAll_ID.GetComponent<UILabel>().text = "получаю участников";}
				
				participantsID0 = participantsIDs[0];
				if(labelMp1ID != null && participantsID0 != null){labelMp1ID.GetComponent<UILabel>().text = "Mp1 ID: " + participantsID0;}
				participantsID1 = participantsIDs[1];
				if(labelMp2ID != null && participantsID1 != null){labelMp2ID.GetComponent<UILabel>().text = "Mp2 ID: " + participantsID1;}
				participantsID2 = participantsIDs[2];
				if(labelMp3ID != null && participantsID2 != null){labelMp3ID.GetComponent<UILabel>().text = "Mp3 ID: " + participantsID2;}
				
				if(labelAll_ID != null){labelAll_ID.GetComponent<UILabel>().text = "получил!!! участников";}
				if(labelAll_ID != null){labelAll_ID.GetComponent<UILabel>().text = "назначаю === mp1 && mp2 === участников";}
				
				// mp1 is the first id that is not myID, and mp2 is the first id that differs from
				// both myID and mp1. Example: ids A, B, C with myID B give mp1 A; then A is
				// skipped as mp1 and B as myID, so mp2 is C.
				if (participantsID0 != myID){
					mp1	=	participantsID0;
				}
				else if (participantsID1 != myID){
					mp1	=	participantsID1;
				}
				
				if (participantsID0 != myID && participantsID0 != mp1){
					mp2	=	participantsID0;
				}
				else if (participantsID1 != myID && participantsID1 != mp1){
					mp2	=	participantsID1;
				}
				else if (participantsID2 != myID && participantsID2 != mp1){
					mp2	=	participantsID2;
				}
			
				if (mp1 != null && mp2 != null)
				{
					getIdFinished = true;
				}
				if (mp1 == null || mp2 == null)
				{
					GetIDs();
				}
				if(labelAll_ID != null){labelAll_ID.GetComponent<UILabel>().text = "mp1 & mp2: " + mp1 + " * " + mp2;}
			}
			
			// 4 ИГРОКА
			if(mpMinPlayersQuickGame == 4)
			{
				if(labelAll_ID != null){labelAll_ID.GetComponent<UILabel>().text = "получаю участников";}
				
				participantsID0 = participantsIDs[0];
				if(labelMp1ID != null && participantsID0 != null){labelMp1ID.GetComponent<UILabel>().text = "Mp1 ID: " + participantsID0;}
				participantsID1 = participantsIDs[1];
				if(labelMp2ID != null && participantsID1 != null){labelMp2ID.GetComponent<UILabel>().text = "Mp2 ID: " + participantsID1;}
				participantsID2 = participantsIDs[2];
				if(labelMp3ID != null && participantsID2 != null){labelMp3ID.GetComponent<UILabel>().text = "Mp3 ID: " + participantsID2;}
				participantsID3 = participantsIDs[3];
				if(labelMp4ID != null && participantsID3 != null){labelMp4ID.GetComponent<UILabel>().text = "Mp4 ID: " + participantsID3;}
				
				if(labelAll_ID != null){labelAll_ID.GetComponent<UILabel>().text = "получил!!! участников";}
				if(labelAll_ID != null){labelAll_ID.GetComponent<UILabel>().text = "назначаю === mp1 && mp2 && mp3 === участников";}
				
				// The same scan extended: mp3 is the first id that is not myID, mp1 or mp2. With
				// ids A, B, C, D and myID A, the result is mp1 B, mp2 C and mp3 D.
				if (participantsID0 != myID){
					mp1	=	participantsID0;
				}
				else if (participantsID1 != myID){
					mp1	=	participantsID1;
				}
				
				if (participantsID0 != myID && participantsID0 != mp1){
					mp2	=	participantsID0;
				}
				else if (participantsID1 != myID && participantsID1 != mp1){
					mp2	=	participantsID1;
				}
				else if (participantsID2 != myID && participantsID2 != mp1){
					mp2	=	participantsID2;
				}
				
				if (participantsID0 != myID && participantsID0 != mp1 && participantsID0 != mp2){
					mp3	=	participantsID0;
				}
				else if (participantsID1 != myID && participantsID1 != mp1 && participantsID1 != mp2){
					mp3	=	participantsID1;
				}
				else if (participantsID2 != myID && participantsID2 != mp1 && participantsID2 != mp2){
					mp3	=	participantsID2;
				}
				else if (participantsID3 != myID && participantsID3 != mp1 && participantsID3 != mp2){
					mp3	=	participantsID3;
				}
			
				if (mp1 != null && mp2 != null && mp3 != null)
				{
					getIdFinished = true;
				}
				if (mp1 == null || mp2 == null || mp3 == null)
				{
					GetIDs();
				}
				if(labelAll_ID != null){labelAll_ID.GetComponent<UILabel>().text = "mp1 & mp2 & mp3: " + mp1 + " * " + mp2 + " * " + mp3;}
			}	
		}
		if(myID == null)
		{
			myID = gpgManager.GetOwnParticipantID();
		
			GetIDs();
		}
	}

	public void onSignInSucceeded()
	{
		eventLog = "Signed to Google +";
		// Relies on onPlayerInfoReceived having stored playerInfo before this callback arrives.
		playerNameGoogle	=	playerInfo.playerName;
		signInSuccess = true;
	}

	public void onPlayerInfoReceived(GPGPlayerInfo player)
	{
		playerInfo = player;
	}

	public void onSignInFailed(string error)
	{
		eventLog = "Error while attempting to sign in";
	}

	public void onSignOutComplete()
	{
		eventLog = "Sign out complete";
		// Replaced with an empty info object rather than null, so later reads of playerInfo still
		// find an object.
		playerInfo = new GPGPlayerInfo();
		signOutSuccess = true;
	}

	public void onUpdateStateConflict(GPGCloudStateObject conflict, GPGCloudStateObject cloud)
	{
		// Builds the resolved state from conflict's key and data but takes cloud's
		// currentStateVersion, then passes it to ResolveConflict.
		GPGCloudStateObject resolved = new GPGCloudStateObject();
		resolved.key = conflict.key;
		
		resolved.data = conflict.data;
		resolved.currentStateVersion = cloud.currentStateVersion;
		
		gpgManager.ResolveConflict(resolved);
	}
	
	public void onStateLoaded(GPGCloudSaveStatus status, int key , string data)
	{
		// Stores the loaded string whatever the status, for other scripts to read.
		stringCloudDataLoad	=	data;
		verifyLoadData();
	}
	
	IEnumerator	verifyLoadData()
	{
		yield return stringCloudDataLoad	=	null;
		eventLog	=	"Reload data from cloud";
	}
	
	IEnumerator Pause() {
		yield return new WaitForSeconds(1);
	}
	
	public void onStateLoadedFailed(GPGCloudSaveStatus status, int key, string data)
	{
		eventLog = "Error while attempting to load form cloud key: " + key + " \nStatus: " + status;
	}
	
	public void onRoomJoinedOrCreated()
	{
		eventLog	= "--------------onRoomCreatedOrJoined";
	}
	
	public void onPeerDeclined(int playersConnected)
	{
		// Ends the match at one or fewer connected players; in a 3-player room, a report of 1
		// stops it while a report of 2 only logs.
		if (playersConnected <= 1)
		{
			StopRtMpGame();
		}
		eventLog	= "--------------onPeerDeclined: " + playersConnected;
	}
	
	public void onPeerLeft(int playersConnected)
	{
		// Same threshold as onPeerDeclined.
		if (playersConnected <= 1)
		{
			StopRtMpGame();
		}
		eventLog	= "--------------onPeerLeft: " + playersConnected;
	}

	public void onPeersDisconnected(int playersConnected)
	{
		// Same threshold as onPeerDeclined.
		if (playersConnected <= 1)
		{
			StopRtMpGame();
		}
		eventLog	= "--------------onPeersDisconnected: " + playersConnected;
	}

	public void onDisconnectedFromRoom()
	{
		eventLog	= "--------------onDisconnectedFromRoom";
		// Ends the match without setting allLeave, so waitStopMP stays as it is on this path.
		StopRtMpGame();
	}

	public void onLeftRoom()
	{
		eventLog	= "--------------onLeftRoom";
		// Set before StopRtMpGame so that this path, unlike the others, activates waitStopMP.
		allLeave	= true;
		StopRtMpGame();
	}
	
	public void onWaitingRoomDismissed(bool hasCancelled)
	{	
		eventLog	= "--------------onWaitingRoomDismissed. User cancelled? " + hasCancelled;
		// Set whether or not the user cancelled.
		dismissedRoom = true;
	}

	/// <summary>
	/// Stores the message under the opponent slot whose id matches the sender. A message from an id
	/// that is not mp1, mp2 or mp3 updates only senderID, lastMessage and the log.
	/// </summary>
	public void onRealTimeMessageReceived(string senderParticipantId, string message)
	{
		senderID		=	senderParticipantId;
		lastMessage		=	message;
		eventLog		= 	"--------------Message received: " + lastMessage;
		
		// CHECK ID and GET MESSAGE
		if (mpMinPlayersQuickGame == 2)
		{
			// Branches exist only for match sizes 2, 3 and 4; any other size leaves every
			// per-opponent field unchanged.
			if (senderID == mp1){
				recievedMessageMp1 = lastMessage;
			}
			if(labelRsvMsg1 != null && recievedMessageMp1 != null){labelRsvMsg1.GetComponent<UILabel>().text = "Rsv Msg1: " + recievedMessageMp1;}
		}
		if (mpMinPlayersQuickGame == 3)
		{
			if (senderID == mp1){
				recievedMessageMp1 = lastMessage;
			}
			if (senderID == mp2){
				recievedMessageMp2 = lastMessage;
			}
			if(labelRsvMsg1 != null && recievedMessageMp1 != null){labelRsvMsg1.GetComponent<UILabel>().text = "Rsv Msg1: " + recievedMessageMp1;}
			if(labelRsvMsg2 != null && recievedMessageMp2 != null){labelRsvMsg2.GetComponent<UILabel>().text = "Rsv Msg2: " + recievedMessageMp2;}
		}
		if (mpMinPlayersQuickGame == 4)
		{
			if (senderID == mp1){
				recievedMessageMp1 = lastMessage;
			}
			if (senderID == mp2){
				recievedMessageMp2 = lastMessage;
			}	
			if (senderID == mp3){
				recievedMessageMp3 = lastMessage;
			}
			if(labelRsvMsg1 != null && recievedMessageMp1 != null){labelRsvMsg1.GetComponent<UILabel>().text = "Rsv Msg1: " + recievedMessageMp1;}
			if(labelRsvMsg2 != null && recievedMessageMp2 != null){labelRsvMsg2.GetComponent<UILabel>().text = "Rsv Msg2: " + recievedMessageMp2;}
			if(labelRsvMsg3 != null && recievedMessageMp3 != null){labelRsvMsg3.GetComponent<UILabel>().text = "Rsv Msg3: " + recievedMessageMp3;}
		}
		if(labelSenderID != null && senderID != null){labelSenderID.GetComponent<UILabel>().text = "Sender ID: " + senderID;}
	}

	public void onRealTimeMessageSent(GPGRealTimeMessageStatus status, string tokenId, string recipientParticipantId)
	{
		eventLog = "--------------Message sent with status: " + status.ToString();
		// Keeps the status text of the most recent send, overwritten on every send report.
		messageSentStatus = status.ToString();
	}
	
	public void onRoomCreatedFailed(string error)
	{
		eventLog = "--------------Room created failed, error: " + error;
	}
	
	public void onRoomConnectedFailed(string error)
	{
		eventLog = "--------------Room connected failed, error: " + error;
	}
	
	public void onJoinedRoomFailed(string error)
	{
		eventLog = "--------------Room joined failed, error: " + error;
	}
	
	public void onInvitationReceived(string inviterName, string inviterParticipantId, string invitationId)
	{
		eventLog = "--------------Invitation received, ID: " + invitationId + ", Name: " + inviterName;
	}
		
	/// <summary>
	/// Sets mIsPlaying, which starts Update's broadcasts, then takes the participant and own-id
	/// snapshot that GetIDs reads.
	/// </summary>
	void StartRtMpGame()
	{
		mIsPlaying		= true;
        participantsIDs = gpgManager.GetParticipantIDs();
        myID			= gpgManager.GetOwnParticipantID();
		
		if(labelMyID != null){labelMyID.GetComponent<UILabel>().text = "My ID: " + myID;}
	}
	
	void StopRtMpGame()
	{
		// Clearing the flag first stops Update's sends before the manager is asked to leave the
		// room.
		mIsPlaying = false;
		gpgManager.LeaveRoom();
		
		// waitStopMP is activated only on the onLeftRoom path and only when it is assigned;
		// allLeave is then reset for the next match.
		if(allLeave == true && waitStopMP != null)
		{
            waitStopMP.SetActive(true);
			allLeave = false;
		}
	}
	
	/// <summary>
	/// Detaches the same handlers attached in Awake; a handler added there without a matching
	/// removal here would leave the static events holding this object.
	/// </summary>
	void	OnDestroy()
	{
		GPGManager.SignInFailed					-=	onSignInFailed;
		GPGManager.SignInSucceeded				-=	onSignInSucceeded;
		GPGManager.SignOutComplete				-=	onSignOutComplete;
		GPGManager.PlayerInfoReceived			-=	onPlayerInfoReceived;
		
		GPGManager.UpdateStateConflict			-=	onUpdateStateConflict;
		GPGManager.StateLoadedFailed			-=	onStateLoadedFailed;
		GPGManager.StateLoaded					-=	onStateLoaded;
		
		GPGManager.PeerDeclined 				-=	onPeerDeclined;
		GPGManager.PeerLeft 					-=	onPeerLeft;
		GPGManager.PeersDisconnected 			-=	onPeersDisconnected;
		GPGManager.PeersConnected 				-=	onPeersConnected;
		
		GPGManager.RealTimeMessageReceived 		-=	onRealTimeMessageReceived;
		GPGManager.RealTimeMessageSent 			-=	onRealTimeMessageSent;
		
		GPGManager.RoomJoinedOrCreated 			-=	onRoomJoinedOrCreated;
		GPGManager.DisconnectedFromRoom 		-=	onDisconnectedFromRoom;
		GPGManager.LeftRoom 					-=	onLeftRoom;
		GPGManager.RoomConnectedFailed 			-=	onRoomConnectedFailed;
		GPGManager.RoomCreatedFailed 			-=	onRoomCreatedFailed;
		GPGManager.JoinedRoomFailed 			-=	onJoinedRoomFailed;
		GPGManager.InvitationReceived 			-=	onInvitationReceived;
		
		GPGManager.WaitingRoomDismissed 		-=	onWaitingRoomDismissed;
	}
}
