/*
 * Ad placement values: TOP is 0 and BOTTOM is 1.
 */
using UnityEngine;


public enum iAdGravity {
	TOP 		= 0,
	BOTTOM 		= 1,
}
