/*
 * Shows GameControl's elapsed level time as minutes and seconds. On the in-game display it
 * refreshes every frame and saves the time to preferences on each save-position event. On the
 * game-ended panel it writes the final time once and then removes itself.
 */
using UnityEngine;
using TMPro;

[RequireComponent(typeof(TextMeshProUGUI))]
public class ShowTimer : MonoBehaviour
{
    [SerializeField]
    private bool gameEndedPanel;
    
    private TextMeshProUGUI _text;
    [SerializeField]
    private GameControl gameControl;

    void Start () {
        _text = GetComponent<TextMeshProUGUI> ();

        if (!gameEndedPanel)
        {
            EventManager.SavePositionEvents += SavePosition;
        }
        else
        {
            float value = gameControl.GetTimeSeconds;
            // Example: 125.7 seconds gives 2 and 5, shown as "02:05".
            _text.text = Mathf.FloorToInt (value / 60).ToString ("00") + ":" + Mathf.FloorToInt (value % 60).ToString ("00");
            // Removing the component stops Update, so the shown time stays fixed.
            Destroy (this);
        }
    }

    void SavePosition()
    {
        PlayerPrefsWayOut.SetFloat("ParCPoitimer", gameControl.GetTimeSeconds);
    }

    void Update ()
    {
        //sets timer of the current levels , get data from gamecontrol
        float value = gameControl.GetTimeSeconds;
        _text.text = Mathf.FloorToInt (value / 60).ToString ("00") + ":" + Mathf.FloorToInt (value % 60).ToString ("00");
    }
}
