/*
 * Purchase outcomes with implicit values; Purchased is 0 and so the default.
 */
using UnityEngine;

public enum InAppPurchaseState
{
	Purchased,
	Failed,
	Deferred,
	Restored
}
