/*
 * Drives a button-remapping screen for the Menu, Laser and Jump functions. ButtonToAssign puts one
 * function into listening mode. Update then takes the first of the ten joystick buttons pressed
 * and hands the function's old button to any function that held the new one. It then saves all
 * three bindings to PlayerPrefs and refreshes the labels. Update also lights a pressed indicator
 * for each held binding, and the pending assignment is cleared through ReleaseButton.
 */
using UnityEngine;
using TMPro;

public class JoypadButtonsManager : MonoBehaviour
{
    [SerializeField] private GameObject menuButtonPressed;
    [SerializeField] private GameObject laserButtonPressed;
    [SerializeField] private GameObject jumpButtonPressed;


    [SerializeField] private GameObject menuButtonAssign;
    [SerializeField] private GameObject laserButtonAssign;
    [SerializeField] private GameObject jumpButtonAssign;


    [SerializeField] private TextMeshProUGUI menuButtonName;
    [SerializeField] private TextMeshProUGUI laserButtonName;
    [SerializeField] private TextMeshProUGUI jumpButtonName;


    /// <summary>
    /// None means no assignment is pending; Update scans for presses only when this differs.
    /// </summary>
    private GlobalVariables.JoypadFunctions functionToAssign = GlobalVariables.JoypadFunctions.None;
    /// <summary>
    /// The label text saved before it was replaced by "[ Assign ]", put back by ReleaseButton.
    /// </summary>
    private string labelButton_TMP = string.Empty;



    private void OnEnable()
    {
        AssignLabelButtons();
    }

    private void OnDisable()
    {
        // Cancels any pending assignment so its label and highlight are restored before the screen
        // hides.
        ReleaseButton();

        menuButtonPressed.SetActive(false);
        laserButtonPressed.SetActive(false);
        jumpButtonPressed.SetActive(false);
    }

    private void AssignLabelButtons()
    {
        // Shows the last character of the input name, so "FireJoystick3" reads "Button 3".
        menuButtonName.text = "Button " + GlobalVariables.JoypadMenu.Substring(GlobalVariables.JoypadMenu.Length - 1);
        laserButtonName.text = "Button " + GlobalVariables.JoypadLaser.Substring(GlobalVariables.JoypadLaser.Length - 1);
        jumpButtonName.text = "Button " + GlobalVariables.JoypadJump.Substring(GlobalVariables.JoypadJump.Length - 1);
    }

    /// <summary>
    /// buttonNameIndex 0, 1 and 2 pick Menu, Laser and Jump; any other value leaves nothing pending
    /// after the initial release.
    /// </summary>
    public void ButtonToAssign (int buttonNameIndex)
    {
        // Releasing first restores the label saved in labelButton_TMP before that field is
        // overwritten.
        ReleaseButton();

        switch (buttonNameIndex)
        {
            case 0:
                menuButtonAssign.SetActive(true);
                functionToAssign = GlobalVariables.JoypadFunctions.Menu;
                labelButton_TMP = menuButtonName.text;
                menuButtonName.text = "[ Assign ]";

                break;


            case 1:
                laserButtonAssign.SetActive(true);
                functionToAssign = GlobalVariables.JoypadFunctions.Laser;
                labelButton_TMP = laserButtonName.text;
                laserButtonName.text = "[ Assign ]";

                break;


            case 2:
                jumpButtonAssign.SetActive(true);
                functionToAssign = GlobalVariables.JoypadFunctions.Jump;
                labelButton_TMP = jumpButtonName.text;
                jumpButtonName.text = "[ Assign ]";

                break;
        }
    }

    public void ReleaseButton()
    {
        switch (functionToAssign)
        {
            case GlobalVariables.JoypadFunctions.Menu:
                menuButtonAssign.SetActive(false);
                menuButtonName.text = labelButton_TMP;

                break;

            case GlobalVariables.JoypadFunctions.Laser:
                laserButtonAssign.SetActive(false);
                laserButtonName.text = labelButton_TMP;

                break;

            case GlobalVariables.JoypadFunctions.Jump:
                jumpButtonAssign.SetActive(false);
                jumpButtonName.text = labelButton_TMP;

                break;
        }

        labelButton_TMP = string.Empty;
        functionToAssign = GlobalVariables.JoypadFunctions.None;
    }

    private void Update()
    {
        if (functionToAssign != GlobalVariables.JoypadFunctions.None)
        {
            for (int i = 0; i < GlobalVariables.JoypadButtonKeys.Length; i++)
            {
                // GetButtonDown is true only on the frame of the press, so a held button is not
                // assigned again; the break below stops at the first match.
                if (Input.GetButtonDown(GlobalVariables.JoypadButtonKeys[i]))
                {
                    switch (functionToAssign)
                    {
                        case GlobalVariables.JoypadFunctions.Menu:
                            // Worked example: with Menu on FireJoystick0 and Jump on
                            // FireJoystick2, assigning Menu to FireJoystick2 moves Jump to
                            // FireJoystick0. This call must run before Menu is overwritten,
                            // because it passes Menu's old key.
                            UpdateFunction(ref GlobalVariables.JoypadJump, ref GlobalVariables.JoypadLaser, GlobalVariables.JoypadButtonKeys[i], GlobalVariables.JoypadMenu);
                            GlobalVariables.JoypadMenu = GlobalVariables.JoypadButtonKeys[i];

                            break;

                        case GlobalVariables.JoypadFunctions.Laser:
                            UpdateFunction(ref GlobalVariables.JoypadJump, ref GlobalVariables.JoypadMenu, GlobalVariables.JoypadButtonKeys[i], GlobalVariables.JoypadLaser);
                            GlobalVariables.JoypadLaser = GlobalVariables.JoypadButtonKeys[i];

                            break;

                        case GlobalVariables.JoypadFunctions.Jump:
                            UpdateFunction(ref GlobalVariables.JoypadLaser, ref GlobalVariables.JoypadMenu, GlobalVariables.JoypadButtonKeys[i], GlobalVariables.JoypadJump);
                            GlobalVariables.JoypadJump = GlobalVariables.JoypadButtonKeys[i];

                            break;
                    }

                    PlayerPrefs.SetString("JoypadMenu", GlobalVariables.JoypadMenu);
                    PlayerPrefs.SetString("JoypadLaser", GlobalVariables.JoypadLaser);
                    PlayerPrefs.SetString("JoypadJump", GlobalVariables.JoypadJump);
                    PlayerPrefs.Save();

                    // Release must run before AssignLabelButtons, which then writes the new labels
                    // over the restored old ones.
                    ReleaseButton();
                    AssignLabelButtons();

                    break;
                }
            }
        }

        menuButtonPressed.SetActive(Input.GetButton(GlobalVariables.JoypadMenu));
        laserButtonPressed.SetActive(Input.GetButton(GlobalVariables.JoypadLaser));
        jumpButtonPressed.SetActive(Input.GetButton(GlobalVariables.JoypadJump));
    }

    /// <summary>
    /// Each of the two other bindings that equals the chosen key receives the old key of the
    /// function being reassigned.
    /// </summary>
    private void UpdateFunction(ref string oldKey1, ref string oldKey2, string keyToCompare, string newKey)
    {
        oldKey1 = (oldKey1 == keyToCompare) ? newKey : oldKey1;
        oldKey2 = (oldKey2 == keyToCompare) ? newKey : oldKey2;
    }
}
