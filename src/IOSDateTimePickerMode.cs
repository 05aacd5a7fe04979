/*
 * Picker modes numbered 1 to 4; no member has the value 0.
 */
using UnityEngine;



public enum IOSDateTimePickerMode {
	Time 				= 1,
	Date 				= 2,
	DateAndTime 		= 3,
	CountdownTimer 		= 4
}
