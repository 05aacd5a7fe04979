/// <summary>
/// First three match AdroidActivityResultCodes; game-specific codes start at 10001.
/// </summary>
public enum GP_GamesActivityResultCodes {
	RESULT_OK = -1,                
	RESULT_CANCELED = 0,            
	RESULT_FIRST_USER = 1,         
	 RESULT_RECONNECT_REQUIRED = 10001,              
	 RESULT_SIGN_IN_FAILED = 10002,                 
	 RESULT_LICENSE_FAILED = 10003,                 
	 RESULT_APP_MISCONFIGURED = 10004,             
	 RESULT_LEFT_ROOM = 10005,                      
	 RESULT_NETWORK_FAILURE = 10006,               
	 RESULT_SEND_REQUEST_FAILED = 10007,           
	 RESULT_INVALID_ROOM = 10008,                  
}

public enum GP_InvitationType {
	INVITATION_TYPE_REAL_TIME = 0, // real time match
	INVITATION_TYPE_TURN_BASED = 1, // turn based match
}



public enum GP_QuestSortOrder {
	SORT_ORDER_RECENTLY_UPDATED_FIRST = 0,  //Order results with the most recently updated first.
	SORT_ORDER_ENDING_SOON_FIRST = 1,   //Order results with quests that are ending soon first.

}


/// <summary>
/// Starts at 1; zero, the default, is not a quest state.
/// </summary>
public enum GP_QuestState {
	STATE_UPCOMING = 1,   //This quest will be active in the future; it cannot yet be accepted.
	STATE_OPEN = 2,    //This quest is active and ready to start.
	STATE_ACCEPTED = 3,   //The player has started this quest, but has not completed it yet.
	STATE_COMPLETED = 4, //The player has completed this quest but it hasn't been claimed yet.
	STATE_EXPIRED = 5,    //This quest is now expired and no further progress can be made on it.
	STATE_FAILED = 6     //The player failed this quest (for example they didn't manage to win 4 races on time).

}

/// <summary>
/// Same numbering as GP_RTM_PackageType and GameCenterDataSendType; zero is reliable.
/// </summary>
public enum GP_RTM_MessageType {
	Reliable = 0,
	Unreliable = 1
}
	

public enum GP_RTM_PackageType {
	RELIABLE = 0,
	UNRELIABLE = 1
}

/// <summary>
/// Zero, the default, is STATUS_NOT_INVITED_YET.
/// </summary>
public enum GP_RTM_ParticipantStatus {
	STATUS_NOT_INVITED_YET = 0,
	STATUS_INVITED = 1,
	STATUS_JOINED = 2,
	STATUS_DECLINED = 3,
	STATUS_LEFT = 4,
	STATUS_FINISHED = 5,
	STATUS_UNRESPONSIVE = 6
}

/// <summary>
/// ROOM_VARIANT_DEFAULT is -1, outside the 0 to 3 status range.
/// </summary>
public enum GP_RTM_RoomStatus {
	ROOM_VARIANT_DEFAULT = -1,
	ROOM_STATUS_INVITING = 0,
	ROOM_STATUS_AUTO_MATCHING = 1,
	ROOM_STATUS_CONNECTING = 2,
	ROOM_STATUS_ACTIVE = 3,
}



/// <summary>
/// Zero is auto-matching, so an unset status does not read as complete.
/// </summary>
public enum GP_TBM_MatchStatus {
	MATCH_STATUS_AUTO_MATCHING = 0,
	MATCH_STATUS_ACTIVE = 1,
	MATCH_STATUS_COMPLETE = 2,
	MATCH_STATUS_EXPIRED = 3,
	MATCH_STATUS_CANCELED = 4
}


/// <summary>
/// Zero, the default, is INVITED rather than MY_TURN.
/// </summary>
public enum GP_TBM_MatchTurnStatus {
	MATCH_TURN_STATUS_INVITED = 0,
	MATCH_TURN_STATUS_MY_TURN = 1,
	MATCH_TURN_STATUS_THEIR_TURN = 2,
	MATCH_TURN_STATUS_COMPLETE = 3
}





/// <summary>
/// Zero, the default, sorts most recent first.
/// </summary>
public enum GP_TBM_MatchesSortOrder {
	SORT_ORDER_MOST_RECENT_FIRST = 0,
	SORT_ORDER_SOCIAL_AGGREGATION = 1
}
