/*
 * Contract for objects that register, check, filter and receive named custom events at a world
 * position.
 */
using UnityEngine;

public interface ICustomEventReceiver
{
	void CheckForIllegalCustomEvents();
	void ReceiveEvent(string customEventName, Vector3 originPoint);
	bool SubscribesToEvent(string customEventName);
	void RegisterReceiver();
	void UnregisterReceiver();
}
