/// <summary>
/// Enumerations for a games service: achievement state and type, leaderboard time span and
/// collection, connection state, game request type, log level and app-state status codes. Every
/// member carries an explicit value, so the numbers stay fixed even where the declared order
/// differs from the numeric order.
/// </summary>
public enum GPAchievementState
{
	STATE_UNLOCKED = 0,
	STATE_REVEALED = 1,
	STATE_HIDDEN = 2,
}

public enum GPAchievementType
{
	TYPE_STANDARD = 0,
	TYPE_INCREMENTAL = 1,
}

public enum GPBoardTimeSpan
{
	/// <summary>
	/// Declared from largest to smallest: ALL_TIME is 2, WEEK 1, TODAY 0.
	/// </summary>
	ALL_TIME = 2, 
	WEEK = 1, 
	TODAY = 0
}

public enum GPCollectionType
{
	GLOBAL = 0, 
	FRIENDS = 1, 
}

public enum GPConnectionState
{
	STATE_UNCONFIGURED = 0,
	STATE_DISCONNECTED = 1,
	STATE_CONNECTING = 2,
	STATE_CONNECTED = 3,
}

public enum GPGameRequestType
{  
  	/// <summary>
  	/// No member is 0, so a default-initialized GPGameRequestType matches neither name.
  	/// </summary>
  	TYPE_GIFT		= 1,	
  	TYPE_WISH       = 2, 
}



public enum GPLogLevel
{
	/// <summary>
	/// Values rise with severity, from VERBOSE at 0 to ERROR at 3.
	/// </summary>
	VERBOSE = 0,                              
 	INFO = 1,                                   
 	WARNING = 2,                                 
 	ERROR = 3,
}

public enum GP_AppStateStatusCodes {
  STATUS_OK = 0,                                                           
  STATUS_INTERNAL_ERROR = 1,                                             
   STATUS_CLIENT_RECONNECT_REQUIRED = 2,                                    
   STATUS_NETWORK_ERROR_STALE_DATA = 3,                                    
   STATUS_NETWORK_ERROR_NO_DATA = 4,                                        
   STATUS_NETWORK_ERROR_OPERATION_DEFERRED = 5,                              
   STATUS_NETWORK_ERROR_OPERATION_FAILED = 6,                               
   STATUS_DEVELOPER_ERROR = 7,                                              
   /// <summary>
   /// Numbering jumps from 7 to 14, and write and key errors sit at 2000 to 2003.
   /// </summary>
   STATUS_INTERRUPTED = 14,                                                 
   STATUS_TIMEOUT = 15,                                                     
   STATUS_WRITE_OUT_OF_DATE_VERSION = 2000,                                 
   STATUS_WRITE_SIZE_EXCEEDED = 2001,                                       
   STATUS_STATE_KEY_NOT_FOUND = 2002,                                       
   STATUS_STATE_KEY_LIMIT_EXCEEDED = 2003,                                   
}
