using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using TMPro;

/// <summary>
/// Control the whole game, with sounds and return the desired state
/// </summary>
public class GameControl : MonoBehaviour {

	#region gamestates
	public enum GameStates
	{
		Menu,
		Playing,
		Ended
	}
	#endregion

	#region inspector

	[SerializeField]
	private ScreenFade screenFade;

	[SerializeField]
	private GameObject homePanel;

	[SerializeField]
	private GameObject buyGamePanel;

	[SerializeField]
	private GameObject endGamePanel;

	[SerializeField]
	private GameObject goNextLevelPanel;

	[SerializeField]
	private LaserControl laserControl;

	[SerializeField]
	private PlayerControl playerControl;

	[SerializeField]
	private AudioSource buttonSound;

	[Header("Google")]
	[SerializeField]
	private GameCentre_InGame gameCentre;

	#endregion

	//control button action
	Button buttonSelected;

	/// <summary>
	/// The actual state of the game.
	/// </summary>
	GameStates gameState = GameStates.Playing;

	/// <summary>
	/// The time when the user entered this game level, for google achievement purposes it saves 
	/// the time the user spent
	/// </summary>
	float timeStarted;

	public GameStates GameState
	{
		get{ return gameState; }
	}

	/// <summary>
	/// Gets the time the user spent in this level.
	/// </summary>
	/// <value>The get time seconds.</value>
	public float GetTimeSeconds
	{
		// Time spent in the menu counts too, because the menu never changes the time scale.
		get{ return Time.time - timeStarted; }
	}

	#region view mode
	[Header("View Mode")]
	[SerializeField]
	private TextMeshProUGUI startControlLabel;

	[SerializeField]
	private GyroHead gyroHead;

	[SerializeField]
	private GvrPointerInputModule gvrInput;

	[SerializeField]
	private GvrPointerGraphicRaycaster gvrPointer;

	[SerializeField]
	private GameObject gvrReticle;
	#endregion

	private void Start()
	{
		string levelToOpen = ((GlobalVariables.GameLevels)GlobalVariables.CurrentLevel).ToString();
		// The level scene is added on top of this one. The enum member's name must match a scene
		// name in the build.
		SceneManager.LoadScene(levelToOpen, LoadSceneMode.Additive);

		PlayGame();

		gyroHead.IsEnabled = !GlobalVariables.VR_Enabled;
		startControlLabel.text = GlobalVariables.VR_Enabled ? "Use the controller to start moving."
			: "Use the controller or touch the screen to start moving.";

		if (PlayerPrefs.GetInt("StartAtCheckPoint", 0) == 1 && PlayerPrefsWayOut.CheckPointExists)
		{
			// Moves the start time back by the stored elapsed time, so the level timer carries on
			// from the checkpoint.
			timeStarted = Time.time - PlayerPrefsWayOut.GetFloat("ParCPoitimer");
		}
		else
		{
			timeStarted = Time.time;
		}
	}

	public void PlayGame()
	{
		ShowMenu(false);
		gameState = GameStates.Playing;
		// The method is looked up by its string name, so renaming EnableLaserDelay silently stops
		// the laser from coming back.
		Invoke("EnableLaserDelay", .5f);
	}

	private void EnableLaserDelay()
	{
		laserControl.EnableLaser = true;
	}

	public void ShowMenu(bool visible)
	{
		homePanel.SetActive(visible);
		// Any change to the home menu also closes the purchase prompt.
		buyGamePanel.SetActive(false);

		if (visible)
		{
			gameState = GameStates.Menu;
			laserControl.EnableLaser = false;

			if(playerControl.vrModeMessagePanel != null)
				playerControl.vrModeMessagePanel.SetActive(false);
		}
		else if (playerControl.vrModeMessagePanel != null)
			playerControl.vrModeMessagePanel.SetActive(true);

		playerControl.ShowMenu(visible);
		// Pointer input and the reticle are active only while a menu is shown.
		gvrPointer.enabled = gvrInput.enabled = visible;
		gvrReticle.gameObject.SetActive(visible);
	}

	/// <summary>
	/// Saves a checkpoint
	/// </summary>
	public void SaveCheckPoint()
	{
		//save player info for next attempt one wants to restart
		EventManager.SavePosition();
		// The level index is stored with the positions so RestartCheckpoint reloads the level they
		// belong to. Subscribers write first, then everything is saved in one file write.
		PlayerPrefsWayOut.SetInt("CurrentLevelIntSaved", GlobalVariables.CurrentLevel);
		PlayerPrefsWayOut.SaveFile();

		ShowMenu(false);

		gameState = GameStates.Playing;
		Invoke("EnableLaserDelay", .5f);
	}

	public void SelectedButton(Button myButton)
	{
		buttonSelected = myButton;
	}

	public void DeselectButton()
	{
		if (buttonSelected != null)
		{
			buttonSelected = null;
		}
	}

	public void OnButtonLaser_Off()
	{
		if (buttonSelected)
		{
			// Submits the button the laser was over. Clearing the selection makes one release
			// click at most once.
			ExecuteEvents.Execute(buttonSelected.gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
			buttonSelected = null;
		}
	}

	public void OnButtonBack()
	{
		// Ignored once the level has ended, though the click sound still plays.
		switch(gameState)
		{
		case GameStates.Menu:
			PlayGame();
			break;
		case GameStates.Playing:
			ShowMenu(true);
			break;
		default:
			break;
		}

		buttonSound.Play();
	}

	public void Update()
	{
		if (Input.GetKeyUp(KeyCode.Escape) || GvrControllerInput.AppButtonUp)
		{
			OnButtonBack();
		}
	}

	#region end_goingtonextlevel

	/// <summary>
	/// Indicates the end of the game level
	/// </summary>
	public void EndOfTheGame()
	{
		gameState = GameStates.Ended;
		laserControl.EnableLaser = false;
		gvrPointer.enabled = gvrInput.enabled = true;
		gvrReticle.gameObject.SetActive(true);

		// The last enum value is the final level. With 3 levels, indices 0–1 show the next-level
		// panel and index 2 shows the end panel.
		if (GlobalVariables.CurrentLevel < System.Enum.GetValues(typeof(GlobalVariables.GameLevels)).Length - 1)
		{
			goNextLevelPanel.SetActive(true);
		}
		else
		{
			endGamePanel.SetActive(true);
		}

		playerControl.ShowMenu(true);

		//save level completed; replaying an earlier level keeps the later ones unlocked
		PlayerPrefsWayOut.SetInt("LevelAvailableToPlay", System.Math.Max(PlayerPrefsWayOut.GetInt("LevelAvailableToPlay"), GlobalVariables.CurrentLevel + 1));
		PlayerPrefsWayOut.SaveFile();

		// Sent in milliseconds, rounded up. For example, 12.3401 s becomes 12341.
		gameCentre.LevelCompleted(GlobalVariables.CurrentLevel, Mathf.CeilToInt(GetTimeSeconds * 1000));
	}

	/// <summary>
	/// Closes the game
	/// </summary>
	public void QuitGame()
	{
		StartCoroutine (LoadLevel (false));
	}

	public void ExitLevel()
	{
		StartCoroutine (LoadMenu ());
	}

	/// <summary>
	/// Restart the game at the last checkpoint
	/// </summary>
	public void RestartCheckpoint()
	{
		// Without a purchase, the buy prompt replaces the home menu. With a purchase but no saved
		// checkpoint, nothing happens.
		if(GlobalVariables.gamePurchased)
		{
		if (PlayerPrefsWayOut.CheckPointExists)
		{
			PlayerPrefs.SetInt("StartAtCheckPoint", 1);
			GlobalVariables.CurrentLevel = PlayerPrefsWayOut.GetInt("CurrentLevelIntSaved", 0);
			StartCoroutine (LoadLevel (true));
		}
		}
		else{
			buyGamePanel.SetActive(true);
			homePanel.SetActive(false);
		}
	}

	public void Restart()
	{
		PlayerPrefs.SetInt("StartAtCheckPoint", 0);
		StartCoroutine (LoadLevel (true));
	}

	public void GoToNextLevel()
	{
		GlobalVariables.CurrentLevel ++;
		PlayerPrefs.SetInt("StartAtCheckPoint", 0);
		StartCoroutine (LoadLevel (true));
	}

	IEnumerator LoadLevel(bool continueToPlay)
	{
		yield return null;
		screenFade.FadeOut();
		gvrPointer.enabled = gvrInput.enabled = false;
		gvrReticle.gameObject.SetActive(false);
		// UI input stays off during the one-second fade so no second press starts another load.
		EventSystem.current.enabled = false;
		yield return new WaitForSeconds(1);
		if (continueToPlay)
		{
			EventManager.CleanEvents();
			string levelToOpen = ((GlobalVariables.GameLevels)GlobalVariables.CurrentLevel).ToString();
			// A non-additive load replaces every open scene, including the added level. The name
			// loses its last two characters, so an 8-character name keeps its first 6.
			SceneManager.LoadScene(levelToOpen.Substring(0, levelToOpen.Length - 2));
		}
		else
		{
			Application.Quit();
		}
	}

	IEnumerator LoadMenu()
	{
		yield return null;
		screenFade.FadeOut();
		gvrPointer.enabled = gvrInput.enabled = false;
		gvrReticle.gameObject.SetActive(false);
		EventSystem.current.enabled = false;
		yield return new WaitForSeconds(1);
		EventManager.CleanEvents();
		SceneManager.LoadScene(GlobalVariables.Scene_Home);
	}
	#endregion
}
