/*
 * Holds this object a fixed height above its parent, ignoring parent tilt.
 */
using UnityEngine;

public class BoxShadowProjector : MonoBehaviour
{
	private float distance;
	
	void Awake ()
	{
		distance = transform.localPosition.y;
	}

	// Update is called once per frame
	void Update ()
	{
		transform.position = transform.parent.position +Vector3.up*distance;
		// Pitch stays 90 degrees; only yaw follows the parent.
		transform.rotation = Quaternion.Euler(90,transform.parent.rotation.eulerAngles.y,0);
	}
}
