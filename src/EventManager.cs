//Declare the event manager to send events between the scene's gameobjects
using UnityEngine;

public class EventManager : MonoBehaviour {

	public delegate void DelegateEvent();
	public static event DelegateEvent SavePositionEvents;

	public static void SavePosition()
	{
		if (SavePositionEvents != null) {
			SavePositionEvents();
		}
	}


	public static void CleanEvents()
	{
		// Called before every scene load so handlers from the old scene are dropped.
		SavePositionEvents = null;
	}
}
