/*
 * Saves this object's position and rotation under keys suffixed with its name whenever
 * EventManager raises its save event. On Start it restores them if a checkpoint restart was
 * requested and a checkpoint exists. It subscribes in Start, so an object whose Start has not run
 * yet is not saved.
 */
using UnityEngine;

/// <summary>
/// Scrip that control the point where the player will be placed when restarting
/// </summary>
public class CheckPointControl : MonoBehaviour{

	#region inspector
	/// <summary>
	/// When set, its yaw replaces the saved rotation, with pitch and roll stored as zero.
	/// </summary>
	public Transform head;
	#endregion

	private void Start()
	{
		EventManager.SavePositionEvents += SavePosition;

        // Needs both the restart flag in PlayerPrefs and an existing checkpoint in
        // PlayerPrefsWayOut.
        if ( PlayerPrefs.GetInt("StartAtCheckPoint", 0) == 1 && PlayerPrefsWayOut.CheckPointExists)
		{
		    transform.position = new Vector3(PlayerPrefsWayOut.GetFloat("PosCheckPointx" + this.gameObject.name),
                PlayerPrefsWayOut.GetFloat("PosCheckPointy" + this.gameObject.name),
                PlayerPrefsWayOut.GetFloat("PosCheckPointz" + this.gameObject.name));

            transform.eulerAngles = new Vector3(PlayerPrefsWayOut.GetFloat("RotCheckPointx" + this.gameObject.name),
                PlayerPrefsWayOut.GetFloat("RotCheckPointy" + this.gameObject.name),
                PlayerPrefsWayOut.GetFloat("RotCheckPointz" + this.gameObject.name));
		}
	}

	/// <summary>
	/// Event to save the current position of this gameobject
	/// </summary>
	void SavePosition()
	{
		// Keys include the object name, so objects sharing a name overwrite each other's values.
		PlayerPrefsWayOut.SetFloat("PosCheckPointx" + this.gameObject.name, transform.position.x);
        PlayerPrefsWayOut.SetFloat("PosCheckPointy" + this.gameObject.name, transform.position.y);
        PlayerPrefsWayOut.SetFloat("PosCheckPointz" + this.gameObject.name, transform.position.z);

		if(head != null)
		{
            PlayerPrefsWayOut.SetFloat("RotCheckPointx" + this.gameObject.name, 0);
            PlayerPrefsWayOut.SetFloat("RotCheckPointy" + this.gameObject.name, head.eulerAngles.y);
            PlayerPrefsWayOut.SetFloat("RotCheckPointz" + this.gameObject.name, 0);
		}
		else
		{
            PlayerPrefsWayOut.SetFloat("RotCheckPointx" + this.gameObject.name, transform.eulerAngles.x);
            PlayerPrefsWayOut.SetFloat("RotCheckPointy" + this.gameObject.name, transform.eulerAngles.y);
            PlayerPrefsWayOut.SetFloat("RotCheckPointz" + this.gameObject.name, transform.eulerAngles.z);
		}
	}
}
