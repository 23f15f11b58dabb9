using UnityEngine;

/// <summary>
/// Walks, turns and jumps the player and drives the laser, from the joypad or from touches.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class PlayerControl : MonoBehaviour
{
    // Panel with the start message; destroyed the first time the player moves.
    public GameObject vrModeMessagePanel;

    [SerializeField] private GyroHead gyroHead;
    [SerializeField] private LaserControl laserControl;
    [SerializeField] private float speed = 3f;
    [SerializeField] private float jumpSpeed = 5f;

    private GameControl gameControl;
    private bool menuShown;
    private bool usingTouches;

    private void Awake()
    {
        gameControl = GameObject.FindWithTag("GameController").GetComponent<GameControl>();
    }

    public void UsingJoypad()
    {
        Destroy(vrModeMessagePanel);
    }

    /// <summary>
    /// Walks on the ground plane, relative to where the head faces.
    /// </summary>
    public void Move(float horizontal, float vertical)
    {
        if (menuShown)
        {
            return;
        }

        Quaternion headYaw = Quaternion.Euler(0f, gyroHead.transform.eulerAngles.y, 0f);
        transform.position += headYaw * new Vector3(horizontal, 0f, vertical) * (speed * Time.deltaTime);
    }

    /// <summary>
    /// The gyro head sets its own world rotation, so it is told of the turn.
    /// </summary>
    public void TurnBody(float degrees)
    {
        transform.Rotate(0f, degrees, 0f);
        gyroHead.ForceToRotateY(degrees);
    }

    public void OnButtonJump()
    {
        if (!menuShown)
        {
            GetComponent<Rigidbody>().velocity = Vector3.up * jumpSpeed;
        }
    }

    public void OnButtonLaser_On()
    {
        laserControl.ShowBeam(true);
    }

    public void OnButtonLaser_Off()
    {
        laserControl.ShowBeam(false);
        gameControl.OnButtonLaser_Off();
    }

    public void ShowMenu(bool visible)
    {
        menuShown = visible;

        if (visible)
        {
            laserControl.ShowBeam(false);
        }
    }

    private void Update()
    {
        // While the screen is touched the player walks where the head faces.
        if (Input.touchCount > 0)
        {
            if (!usingTouches)
            {
                usingTouches = true;
                GetComponent<JoypadController>().PlayerStartedUsingTouches();
                Destroy(vrModeMessagePanel);
            }

            Move(0f, 1f);
        }
    }
}
