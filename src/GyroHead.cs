/*
 * Rotates the object from the device gyroscope while enabled, keeping the heading it had when
 * enabled. Enabling records the current yaw, applies the gyro attitude once, and stores the yaw
 * difference as an offset that Update subtracts every frame. ForceToRotateY shifts that offset to
 * turn the view.
 */
using UnityEngine;

public class GyroHead : MonoBehaviour {
    bool _isEnabled;
	
    private float initialYAngle;
    private float calibrationYAngle;

	void Awake () 
    {
		if (SystemInfo.supportsGyroscope)
        {
            Input.gyro.enabled = true;
		}
        else
        {
			Debug.LogWarning ("Gyro Not available! DO something?");
		}
	}

	public bool IsEnabled
    {
		set
        {
			// Without a gyroscope the component stays disabled whatever value is set.
			_isEnabled = SystemInfo.supportsGyroscope ? value : false;

            if (_isEnabled)
            {
                initialYAngle = transform.eulerAngles.y;

			    transform.rotation = Input.gyro.attitude;
			    transform.Rotate (0f, 0f, 180f, Space.Self);
			    transform.Rotate (90f, 180f, 0f, Space.World);

			    // Example: if the object faced yaw 30 and the converted attitude gives 100, the
			    // offset is 70 and the view is turned back to 30.
			    calibrationYAngle = transform.eulerAngles.y - initialYAngle;
			    transform.Rotate (0f, -calibrationYAngle, 0f, Space.World);
            }
            else
            {
                // Disabling clears only the roll and keeps the current pitch and yaw.
                transform.localEulerAngles = new Vector3 (transform.localEulerAngles.x, transform.localEulerAngles.y, 0f);
            }
		}
	}

	void Update () {
		if (_isEnabled)
        {
			transform.rotation = Input.gyro.attitude;
			transform.Rotate (0f, 0f, 180f, Space.Self);
			transform.Rotate (90f, 180f, 0f, Space.World);
			transform.Rotate (0f, -calibrationYAngle, 0f, Space.World);
		}
	}

    public void ForceToRotateY(float value)
    {
        // Lowering the offset turns the view by plus value degrees around world Y from the next
        // Update on.
        calibrationYAngle -= value;
    }
}
