using UnityEngine;
using System.Text;

public class MainScene : MonoBehaviour
{
    public string singleAchievement = string.Empty;
    public string incrementalAchievement = string.Empty;
    public string hiddenAchievement = string.Empty;
    public string leaderboardID = string.Empty;

    string loadedString = string.Empty;
    string stringToStore = string.Empty;

    string senderID = string.Empty;
    string lastMessage = string.Empty;
    string inputString = string.Empty;

    private GPGPlayerInfo playerInfo = new GPGPlayerInfo();

    private bool mIsPlaying;
    private GPGManager gpgManager;

    private string[] participantsIDs;
    /// <summary>
    /// Stays 0 in this class and is passed as-is to StartQuickGame.
    /// </summary>
    private long BIT_MASK = 0L;

    void Awake()
    {
        // Search for the game manager
        this.gpgManager = FindObjectOfType(typeof(GPGManager)) as GPGManager;

        // These are static events on GPGManager, so each subscription must have a matching removal
        // in OnDestroy.
        GPGManager.SignInFailed += onSignInFailed;
        GPGManager.SignInSucceeded += onSignInSucceeded;
        GPGManager.PlayerInfoReceived += onPlayerInfoReceived;
        GPGManager.SignOutComplete += onSignOutComplete;

        GPGManager.UpdateStateConflict += onUpdateStateConflict;

        GPGManager.StateLoaded += onStateLoaded;
        GPGManager.StateLoadedFailed += onStateLoadedFailed;

        GPGManager.PeerDeclined += onPeerDeclined;
        GPGManager.PeerLeft += onPeerLeft;
        GPGManager.PeersDisconnected += onPeersDisconnected;
        GPGManager.PeersConnected += onPeersConnected;
        GPGManager.RealTimeMessageReceived += onRealTimeMessageReceived;
        GPGManager.RealTimeMessageSent += onRealTimeMessageSent;
        GPGManager.RoomJoinedOrCreated += onRoomJoinedOrCreated;
        GPGManager.DisconnectedFromRoom += onDisconnectedFromRoom;
        GPGManager.LeftRoom += onLeftRoom;
        GPGManager.RoomConnectedFailed += onRoomConnectedFailed;
        GPGManager.RoomCreatedFailed += onRoomCreatedFailed;
        GPGManager.JoinedRoomFailed += onJoinedRoomFailed;
        GPGManager.InvitationReceived += onInvitationReceived;
        GPGManager.WaitingRoomDismissed += onWaitingRoomDismissed;

        GPGManager.TurnBasedMatchCanceled += onTurnBasedMatchCanceled;
        GPGManager.TurnBasedMatchInitiated += onTurnBasedMatchInitiated;
        GPGManager.TurnBasedMatchLeft += onTurnBasedMatchLeft;
        GPGManager.TurnBasedMatchUpdated += onTurnBasedMatchUpdated;
        GPGManager.TurnBasedMatchReceived += onTurnBasedMatchReceived;
        GPGManager.TurnBasedMatchRemoved += onTurnBasedMatchRemoved;
        GPGManager.LookAtTurnBasedMatchesResponse += onLookAtTurnBasedMatchesResponse;
        GPGManager.TurnBasedMatchFoundOnConnect += onTurnBasedMatchFoundOnConnect;
    }

    void OnDestroy()
    {
        // Every handler added in Awake is removed here. The events are static, so a handler left
        // attached would keep this destroyed component reachable and still receiving callbacks.
        GPGManager.SignInFailed -= onSignInFailed;
        GPGManager.SignInSucceeded -= onSignInSucceeded;
        GPGManager.SignOutComplete -= onSignOutComplete;
        GPGManager.PlayerInfoReceived -= onPlayerInfoReceived;

        GPGManager.UpdateStateConflict -= onUpdateStateConflict;

        GPGManager.StateLoadedFailed -= onStateLoadedFailed;
        GPGManager.StateLoaded -= onStateLoaded;

        GPGManager.PeerDeclined -= onPeerDeclined;
        GPGManager.PeerLeft -= onPeerLeft;
        GPGManager.PeersDisconnected -= onPeersDisconnected;
        GPGManager.PeersConnected -= onPeersConnected;
        GPGManager.RealTimeMessageReceived -= onRealTimeMessageReceived;
        GPGManager.RealTimeMessageSent -= onRealTimeMessageSent;
        GPGManager.RoomJoinedOrCreated -= onRoomJoinedOrCreated;
        GPGManager.DisconnectedFromRoom -= onDisconnectedFromRoom;
        GPGManager.LeftRoom -= onLeftRoom;
        GPGManager.RoomConnectedFailed -= onRoomConnectedFailed;
        GPGManager.RoomCreatedFailed -= onRoomCreatedFailed;
        GPGManager.JoinedRoomFailed -= onJoinedRoomFailed;
        GPGManager.InvitationReceived -= onInvitationReceived;
        GPGManager.WaitingRoomDismissed -= onWaitingRoomDismissed;

        GPGManager.TurnBasedMatchCanceled -= onTurnBasedMatchCanceled;
        GPGManager.TurnBasedMatchInitiated -= onTurnBasedMatchInitiated;
        GPGManager.TurnBasedMatchLeft -= onTurnBasedMatchLeft;
        GPGManager.TurnBasedMatchUpdated -= onTurnBasedMatchUpdated;
        GPGManager.TurnBasedMatchReceived -= onTurnBasedMatchReceived;
        GPGManager.TurnBasedMatchRemoved -= onTurnBasedMatchRemoved;
        GPGManager.LookAtTurnBasedMatchesResponse -= onLookAtTurnBasedMatchesResponse;
        GPGManager.TurnBasedMatchFoundOnConnect -= onTurnBasedMatchFoundOnConnect;

    }
        
    // ----- CALLBACK FUNCTIONS -----

    /// <summary>
    /// Called when sign in is complete.
    /// </summary>
    public void onSignInSucceeded()
    {
        Debug.Log("Signed to Google +");
    }

    /// <summary>
    /// Called when the player info has been received.
    /// </summary>
    public void onPlayerInfoReceived(GPGPlayerInfo player)
    {
        playerInfo = player;
    }

    /// <summary>
    /// Called when sign in fails.
    /// </summary>
    public void onSignInFailed(string error)
    {
        Debug.Log("Error while attempting to sign in");
    }

    /// <summary>
    /// Called when sign out has been done.
    /// </summary>
    public void onSignOutComplete()
    {
        Debug.Log("Sign out complete" + gpgManager.IsSignedIn());
        // Replaced with an empty object instead of being cleared, because OnGUI reads its fields
        // every frame.
        playerInfo = new GPGPlayerInfo();
    }

    /// <summary>
    /// Called when there is a conflict when trying to update the cloud state
    /// </summary>
    public void onUpdateStateConflict(GPGCloudStateObject conflict, GPGCloudStateObject cloud)
    {
        // The resolved state keeps this device's key and data but carries the cloud copy's
        // currentStateVersion, so the resolution is made against the version the cloud currently
        // holds rather than the older local one.
        GPGCloudStateObject stateToKeep = new GPGCloudStateObject();
        stateToKeep.key = conflict.key;
        stateToKeep.data = conflict.data;
        stateToKeep.currentStateVersion = cloud.currentStateVersion;
        gpgManager.ResolveConflict(stateToKeep);
    }

    /// <summary>
    /// Called when a cloud state has been loaded.
    /// </summary>
    public void onStateLoaded(GPGCloudSaveStatus status, int key, string data)
    {
        // Shown by the "Loaded from Google Cloud" label on the next OnGUI pass.
        loadedString = data;
    }

    /// <summary>
    /// Called when a cloud state has not been loaded.
    /// </summary>
    public void onStateLoadedFailed(GPGCloudSaveStatus status, int key, string data)
    {
        Debug.Log("Error while attempting to load form cloud key: " + key + " \nStatus: " + status);
    }

    /// <summary>
    /// Called when a multiplayer room has been joined or created
    /// </summary>
    public void onRoomJoinedOrCreated()
    {
        Debug.Log("--------------onRoomCreatedOrJoined");
    }

    /// <summary>
    /// Called when a player declines when being invitated to a multiplayer game 
    /// </summary>
    public void onPeerDeclined(int playersConnected)
    {
        // If nobody joined my game
        if (playersConnected <= 1)
        {
            StopGame();
        }
    }

    /// <summary>
    /// Called when a player leaves a multiplayer game after having joined the game 
    /// </summary>
    public void onPeerLeft(int playersConnected)
    {
        // If nobody joined my game
        if (playersConnected <= 1)
        {
            StopGame();
        }
        Debug.Log("--------------onPeerLeft: " + playersConnected);
    }

    /// <summary>
    /// Called when a player disconnects in a multiplayer game
    /// </summary>
    public void onPeersDisconnected(int playersConnected)
    {
        // If nobody joined my game
        if (playersConnected <= 1)
        {
            StopGame();
        }
        Debug.Log("--------------onPeersDisconnected: " + playersConnected);
    }

    /// <summary>
    /// Called when players connect in a multiplayer game
    /// </summary>
    public void onPeersConnected(int playersConnected)
    {
        // If there are 2 players or more the game begins
        if (playersConnected >= 2)
        {
            StartGame();
        }
        Debug.Log("--------------onPeersConnected: " + playersConnected);
    }

    /// <summary>
    /// Called when room is disconnected 
    /// </summary>
    public void onDisconnectedFromRoom()
    {
        Debug.Log("--------------onDisconnectedFromRoom");
        // The room is already gone here, so only the flag is cleared and LeaveRoom is not called.
        mIsPlaying = false;
    }

    /// <summary>
    /// Called when room is left
    /// </summary>
    public void onLeftRoom()
    {
        Debug.Log("--------------onLeftRoom");
        mIsPlaying = false;
    }

    /// <summary>
    /// Called when invitation players window has been left or cancelled 
    /// </summary>
    public void onWaitingRoomDismissed(bool hasCancelled)
    {
        Debug.Log("--------------onWaitingRoomDismissed. User cancelled? " + hasCancelled);
    }

    /// <summary>
    /// Called when a message is received in a real time game
    /// </summary>
    public void onRealTimeMessageReceived(string senderParticipantId, string message)
    {
        this.senderID = senderParticipantId;
        this.lastMessage = message;

        Debug.Log("--------------Message received: " + message);
    }

    /// <summary>
    /// Called when a messages is sent 
    /// </summary>
    public void onRealTimeMessageSent(GPGRealTimeMessageStatus status, string tokenId, string recipientParticipantId)
    {
        Debug.Log("--------------Message sent with status: " + status);
    }

    /// <summary>
    /// Called when room creation has raised an error
    /// </summary>
    public void onRoomCreatedFailed(string error)
    {
        Debug.Log("--------------Room created failed, error: " + error);
    }

    /// <summary>
    /// Called when connecting to a room has raised an error
    /// </summary>
    public void onRoomConnectedFailed(string error)
    {
        Debug.Log("--------------Room connected failed, error: " + error);
    }

    /// <summary>
    /// Called when failing to join a room
    /// </summary>
    public void onJoinedRoomFailed(string error)
    {
        Debug.Log("--------------Room joined failed, error: " + error);
    }

    /// <summary>
    /// Called when an invitation to join a room has been received
    /// </summary>
    public void onInvitationReceived(string inviterName, string inviterParticipantId, string invitationId)
    {
        Debug.Log("--------------Invitation received, ID: " + invitationId + ", Name: " + inviterName);
    }

    public void onTurnBasedMatchCanceled(GPGTurnBasedMatchStatus status, string matchId)
    {
        Debug.Log("--------------Turn based match cancelled: " + status);
        mIsPlaying = false;
    }

    public void onTurnBasedMatchInitiated(GPGTurnBasedMatchStatus status, GPGTurnBasedMatch match)
    {
        Debug.Log("--------------Turn based match initiated: " + status);

        // Send an initial move to the participant
        gpgManager.SendDataTurnBasedGame(EncodeTextAsByteArray("first move"), SelectNextParticipant());
        mIsPlaying = true;

        // Update the input string if new data is available
        if (match.getData() != null)
        {
            inputString = DecodeByteArray(match.getData());
        }
       
    }

    public void onTurnBasedMatchLeft(GPGTurnBasedMatchStatus status, GPGTurnBasedMatch match)
    {
        Debug.Log("--------------Turn based match left: " + status);
        mIsPlaying = false;
    }

    public void onTurnBasedMatchUpdated(GPGTurnBasedMatchStatus status, GPGTurnBasedMatch match)
    {
        Debug.Log("--------------Turn based match updated: " + status);
        // If everything is OK, update the match
        if (match != null)
        {
            inputString = DecodeByteArray(match.getData());
        }
        else
        {
            // A null match ends play, which hides the in-game controls.
            mIsPlaying = false;
        }
    }

    public void onTurnBasedMatchReceived(GPGTurnBasedMatch match)
    {
        Debug.Log("--------------Turn based match received: " + (match != null ? match.getStatus().ToString() : "null"));
        // If everything is OK, update the match
        if (match != null)
        {
            inputString = DecodeByteArray(match.getData());
        }
        else
        {
            mIsPlaying = false;
        }
    }

    public void onTurnBasedMatchRemoved(string matchId)
    {
        Debug.Log("--------------Turn based match removed: " + matchId);
    }

    public void onLookAtTurnBasedMatchesResponse(GPGTurnBasedMatch match)
    {
        if (match!=null)
        {
            // Opening a match from the list counts as playing, so the turn-based input field
            // appears with its decoded data.
            mIsPlaying = true;
            this.inputString = DecodeByteArray(match.getData());
        }
        
        Debug.Log("--------------Response fom look at turn based matches");
    }

    public void onTurnBasedMatchFoundOnConnect(GPGTurnBasedMatch match)
    {
        Debug.Log("--------------TurnBased match found onConnect");
    }

    // ----- USER INTERFACE ----- 


    void Start()
    {
        Debug.Log("Google Play Services available code: " + gpgManager.IsGooglePlayServicesAvailable());
        
        // Start runs after Awake, so gpgManager has already been looked up and all handlers are
        // attached before connecting.
        gpgManager.ConnectToGooglePlayGames();
    }

    private void StartGame()
    {
        mIsPlaying = true;

        // Caches the IDs once at start; later joins or departures do not refresh this list.
        participantsIDs = gpgManager.GetParticipantIDs();
    }

    private void StopGame()
    {
        // Leaves the room first, then hides the real-time controls.
        gpgManager.LeaveRoom();
        mIsPlaying = false;
    }

    private string SelectNextParticipant()
    {
        string[] participants = gpgManager.GetTurnBasedMatch().getParticipantIds();

        // let's assume there are only 2 participants at a time
        if (participants.Length <= 1)
        {
            return participants[0];
        }
        string myPlayerID = gpgManager.GetTurnBasedMatch().getParticipantId(playerInfo.playerID);

        // Random.Range with int arguments excludes the upper bound, so the index is always within
        // the array. With two participants each draw hits this player half the time, so about two
        // draws are expected.
        int random = Random.Range(0, participants.Length);
        // Redraws until the pick is not this player. If this player's ID is not in the list, the
        // first draw is kept.
        while (myPlayerID == participants[random])
        {
            random = Random.Range(0, participants.Length);
        }
        return participants[random];
    }

    private void LeaveTurnBasedGame()
    {
        // Check if it is the turn of this player
        if (gpgManager.GetTurnBasedMatch().getTurnStatus() == GPGTurnBasedMatchGameTurnStatus.MATCH_TURN_STATUS_MY_TURN)
        {
            // If it is the turn of this player, only by leaving in turn the next player will be able to play
            gpgManager.LeaveTurnBasedGameInTurn(SelectNextParticipant());
        }
        else
        {
            gpgManager.LeaveTurnBasedGame();
        }
    }

    byte[] EncodeTextAsByteArray(string text)
    {
        // ASCII keeps only 7-bit characters. Any other character is sent as '?', and received
        // bytes above 127 also decode as '?'.
        return Encoding.ASCII.GetBytes(text);
    }

    string DecodeByteArray(byte[] array)
    {
        return Encoding.ASCII.GetString(array);
    }

    void OnGUI()
    {
        //sign in
        if (GUI.Button(new Rect(10, 70, 120, 40), "Sign in"))
        {
            gpgManager.SignIn();
        }

        //sign out
        if (GUI.Button(new Rect(10, 390, 120, 40), "Sign out"))
        {
            gpgManager.SignOut();
        }
          
        //show achievements UI
        if (GUI.Button(new Rect(10, 140, 140, 40), "Show achievements"))
        {
            gpgManager.ShowAchievements();
        }
            
        if (GUI.Button(new Rect(180, 140, 140, 40), "Unlock single"))
        {
            gpgManager.UnlockAchievement(singleAchievement);
        }
           
        if (GUI.Button(new Rect(340, 140, 140, 40), "+1 Incremental"))
        {
            gpgManager.IncrementAchievement(incrementalAchievement,1);
        }
           
        if (GUI.Button(new Rect(180, 190, 140, 40), "Reveal hidden"))
        {
            gpgManager.RevealAchievement(hiddenAchievement);
        }
            
        //show leaderboard UI
        if (GUI.Button(new Rect(10, 240, 140, 40), "Show leaderboard"))
        {
            gpgManager.ShowLeaderboards();
        }
            
        if (GUI.Button(new Rect(180, 240, 140, 40), "Submit random score"))
        {
            gpgManager.SubmitScore(leaderboardID,1000);
        }
            
        //store state in cloud (automatically managed)
        stringToStore = GUI.TextField(new Rect(10, 290, 120, 40), stringToStore, 12);
        if (GUI.Button(new Rect(180, 290, 120, 40), "Cloud-save"))
        {
            // Slot 0 is both written here and read by "Cloud-load", so the two keys must stay
            // equal.
            gpgManager.UpdateState(0 , stringToStore);
        }
            
        GUI.Label(new Rect(10, 340, 120, 40), "Loaded from Google Cloud: " + loadedString);

        if (GUI.Button(new Rect(180, 340, 120, 40), "Cloud-load"))
        {
            gpgManager.LoadState(0);
        }

        GUI.Label(new Rect(10, 490, 450, 40), "Signed as: " + this.playerInfo.playerName);
        GUI.Label(new Rect(10, 540, 450, 40), "PlayerID: " + this.playerInfo.playerID);
        GUI.Label(new Rect(10, 590, 450, 40), "Retrieved Timestamp: " + this.playerInfo.retrievedTimestamp.ToString());

        // All of the following is realtime

        GUI.Label(new Rect(520, 10, 160, 40), "Real-time multiplayer");        

        if (GUI.Button(new Rect(520, 50, 160, 40), "Invite game"))
        {
            gpgManager.InvitePlayersGame(1, 2, true);
        }

        if (GUI.Button(new Rect(520, 90, 160, 40), "Show invitations"))
        {
            gpgManager.ShowInvitationsInbox();
        }

        if (GUI.Button(new Rect(520, 130, 160, 40), "Start quick game"))
        {
            gpgManager.StartQuickGame(1, 2, BIT_MASK);
        }

        // The message field, Send, Leave and player list are drawn only while mIsPlaying is set;
        // the room and match callbacks above switch it.
        if (mIsPlaying)
        {
            //Real time
            inputString = GUI.TextField(new Rect(720, 50, 120, 40), inputString, 12);

            GUI.Label(new Rect(720, 90, 160, 40), "Sender: " + senderID);
            GUI.Label(new Rect(720, 130, 120, 40), "Last message " + lastMessage);

            if (GUI.Button(new Rect(720, 170, 140, 40), "Send"))
            {
                gpgManager.SendUnreliableRealTimeMessageToAll(inputString);
            }

            //leave game
            if (GUI.Button(new Rect(520, 170, 160, 40), "Leave game"))
            {
                StopGame();
            }

            //Current ID
            GUI.Label(new Rect(720, 250, 220, 40), "My ID: " + gpgManager.GetOwnParticipantID());

            //Multiplayer who's online
            GUI.Label(new Rect(720, 290, 160, 40), "PLAYERS ONLINE");
            // participantsIDs is only filled by StartGame. Turn-based callbacks can set mIsPlaying
            // without it, so null must be tolerated here.
            for (int i = 0; participantsIDs != null && i < participantsIDs.Length; i++)
            {
                // Each ID gets its own row, 30 px apart from y = 330, so the third ID (i = 2) is
                // drawn at y = 390.
                GUI.Label(new Rect(720, 330 + 30 * i, 160, 40), participantsIDs[i]);
            }

        }

        //exit
        if (GUI.Button(new Rect(10, 440, 120, 40), "Exit"))
        {
            // The room is left only while a game is running, just before quitting.
            if( mIsPlaying ){
                gpgManager.LeaveRoom();
            }
            Application.Quit();
        }
    }

    void Update()
    {
        // On Android the back button is reported as KeyCode.Escape.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }
}
