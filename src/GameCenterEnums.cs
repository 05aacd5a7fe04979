/*
 * Here FRIENDS is 0 and GLOBAL is 1, the reverse of GPCollectionType.
 */
using UnityEngine;


public enum GCCollectionType
{
	GLOBAL = 1,
	FRIENDS = 0,
}

public enum GCBoardTimeSpan
{
	ALL_TIME = 2, 
	WEEK = 1, 
	TODAY = 0
}
