/*
 * Data send mode: RELIABLE is 0 and UNRELIABLE is 1.
 */
using UnityEngine;



public enum GameCenterDataSendType {
	RELIABLE = 0,                              
	UNRELIABLE = 1              
}
