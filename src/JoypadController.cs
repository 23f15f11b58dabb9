/*
 * Waits until a stick first moves, then tells the player controller that a joypad is in use. Each
 * frame it maps axes and buttons to moving, turning, laser, jump and the back menu.
 * PlayerStartedUsingTouches stops the wait and disables the component so touch input takes over.
 */
using System.Collections;
using UnityEngine;

public class JoypadController : MonoBehaviour
{
    public PlayerControl playerController;

    private bool joypadPresent;
    private GameControl gameControl;
    private float turnValue;

    private void Awake()
    {
        gameControl = GameObject.FindWithTag("GameController").GetComponent<GameControl>();
        // Turn rate per second at full stick: 25 in VR mode, 70 otherwise.
        turnValue = GlobalVariables.VR_Enabled ? 25f : 70f;
    }

    /// <summary>
    /// Polls once per frame until either axis is nonzero. Update already runs during this wait;
    /// joypadPresent only reports that a stick was detected.
    /// </summary>
    private IEnumerator Start()
    {
        while (Input.GetAxis("Horizontal") == 0f && Input.GetAxis("Vertical") == 0f)
        {
            yield return null;
        }

        playerController.UsingJoypad();
        joypadPresent = true;
    }

    public void PlayerStartedUsingTouches()
    {
        StopAllCoroutines();
        enabled = joypadPresent = false;
    }

    public bool JoypadPresent
    {
        get { return joypadPresent; }
    }

	private void Update()
    {
        if (Input.GetAxis("Horizontal") != 0f || Input.GetAxis("Vertical") != 0f)
        {
            playerController.Move(Input.GetAxis ("Horizontal"), Input.GetAxis ("Vertical"));
        }

        if (Input.GetAxis("Head Horizontal") != 0)
        {
            // Scaled by frame time; for example, full deflection at 60 fps outside VR gives 70 /
            // 60, about 1.17 per frame.
            playerController.TurnBody(Input.GetAxis("Head Horizontal") * Time.deltaTime * turnValue);
        }

        if (Input.GetButtonUp(GlobalVariables.JoypadMenu))
        {
            gameControl.OnButtonBack();
            // Returning here skips the laser and jump handling in the frame the menu button is
            // released.
            return;
        }

        if (Input.GetButtonDown(GlobalVariables.JoypadLaser))
        {
            playerController.OnButtonLaser_On();
        }
        else if (Input.GetButtonUp(GlobalVariables.JoypadLaser))
        {
            playerController.OnButtonLaser_Off();
        }

        if (Input.GetButtonDown(GlobalVariables.JoypadJump))
        {
            playerController.OnButtonJump();
        }
	}
}
