/*
 * Drives the main menu: it reads purchase state and saved progress on Awake, restores joypad
 * bindings and VR setup on Start, then reacts to UI buttons. Playing any level other than 0, or
 * resuming a checkpoint, requires a purchase; otherwise the buy panel opens, or an ad can be
 * watched. Every exit path blocks canvas raycasts and fades the screen before loading a scene or
 * quitting. VR and mobile view modes are switched through coroutines that swap the XR device over
 * several frames, then reconfigure the canvas and the gaze pointer.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.XR;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine.SceneManagement;

public class MenuControl : MonoBehaviour {

	#region INSPECTOR VARIABLES

	[SerializeField]
	ScreenFade screenFade;

	[Header("View Mode")]
	[SerializeField]
	Canvas mainCanvas;
	Transform canvasStartPosition;
	[SerializeField]
	GvrPointerInputModule gvrInput;
	[SerializeField]
	GvrPointerGraphicRaycaster gvrPointer;
	[SerializeField]
	GvrReticlePointer gvrReticle;
	[SerializeField]
	CanvasGroup canvasUI;

	[Header("Purchasing")]
	[SerializeField]
	GameObject buyGamePanel;
	[SerializeField]
	GameObject gameBoughtPanel;
	[SerializeField]
	TextMeshProUGUI purchaseMessage;
	[SerializeField]
	GameObject homeMessageBuy;
	[SerializeField]
	GameObject homeMessageBought;

	[SerializeField]
	UnityAdsInitializer unityAds;
	[Header("UnityAds")]
	[SerializeField]
	GameObject loadingAds;

	[Header("Levels Selection")]
	[SerializeField]
	Button checkpointButton;
	[SerializeField]
	Button[] levelSelectionButtons;

	#endregion

	private GameBillings gameBillings;

	private bool startedInDaydream;
	AndroidJavaObject daydreamApiObj;

	#region INITIALIZATION
	/// <summary>
	/// When the game is already purchased, the buy UI and the ads object are destroyed and the
	/// billing object is dropped. Otherwise purchasing is initialized and its events are wired to
	/// this menu.
	/// </summary>
	void Awake(){
		gameBillings = new GameBillings ();
		GlobalVariables.gamePurchased = gameBillings.IsGamePurchased ();
		if (GlobalVariables.gamePurchased) {
			Destroy (buyGamePanel);
			Destroy (gameBoughtPanel);
			Destroy (homeMessageBuy);
			Destroy (unityAds.gameObject);
			gameBillings = null;
			homeMessageBought.SetActive (true);
		} else {
			gameBillings.InitializePurchasing ();
			gameBillings.OnGamePurchased += OnGamePurchased;
			gameBillings.OnGamePurchaseError += OnGamePurchaseError;
		}

		//LEVELS
		GlobalVariables.LevelAvailableToPlay = PlayerPrefsWayOut.GetInt ("LevelAvailableToPlay");
		// Unlocks the first N level buttons, where N is the saved count. For example, a saved
		// value of 3 enables buttons 0, 1 and 2. Counts larger than the array are ignored.
		for (int lvl = 0; lvl < GlobalVariables.LevelAvailableToPlay; lvl++) {
			if (lvl < levelSelectionButtons.Length) {
				levelSelectionButtons [lvl].interactable = true;
			}
		}
	}

	void Start(){
		//JOYPAD
		GlobalVariables.JoypadMenu = PlayerPrefs.GetString ("JoypadMenu", GlobalVariables.JoypadMenu);
		GlobalVariables.JoypadJump = PlayerPrefs.GetString ("JoypadJump", GlobalVariables.JoypadJump);
		GlobalVariables.JoypadLaser = PlayerPrefs.GetString ("JoypadLaser", GlobalVariables.JoypadLaser);

		//CANVAS
		GameObject newCanvas = new GameObject ("CanvasPosition");
		newCanvas.transform.position = mainCanvas.transform.position;
		newCanvas.transform.rotation = mainCanvas.transform.rotation;
		newCanvas.transform.localScale = mainCanvas.transform.localScale;
		canvasStartPosition = newCanvas.transform;

		if (GlobalVariables.VR_Enabled) {
			if (XRSettings.loadedDeviceName.ToLower ().Contains ("daydream")) {
				startedInDaydream = true;
				// The DaydreamApi instance is created on the Android UI thread, so daydreamApiObj
				// is filled in asynchronously. QuitApp uses it later.
				AndroidJavaClass player = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
				AndroidJavaObject androidActivity = player.GetStatic<AndroidJavaObject> ("currentActivity");
				AndroidJavaClass daydreamApiClass = new AndroidJavaClass ("com.google.vr.ndk.base.DaydreamApi");
				androidActivity.Call ("runOnUiThread", new AndroidJavaRunnable (() => {
					daydreamApiObj = daydreamApiClass.CallStatic<AndroidJavaObject> ("create", androidActivity);
				}));
			}
		} else {
			VrRenderMode (false);
		}
		checkpointButton.interactable = PlayerPrefsWayOut.CheckPointExists;
	}
		
	#endregion

	#region CHANGE VR - NOVR

	/// <summary>
	/// Toggles the gaze pointer and the reticle together with the canvas mode. World space restores
	/// the saved canvas pose. Camera space resets the camera's local pose.
	/// </summary>
	void VrRenderMode(bool enableIt){
		gvrPointer.enabled = gvrInput.enabled = enableIt;
		gvrReticle.gameObject.SetActive (enableIt);
		if (enableIt) {
			mainCanvas.renderMode = RenderMode.WorldSpace;
			mainCanvas.transform.position = canvasStartPosition.position;
			mainCanvas.transform.rotation = canvasStartPosition.rotation;
			mainCanvas.transform.localScale = canvasStartPosition.localScale;
		} else {
			mainCanvas.renderMode = RenderMode.ScreenSpaceCamera;
			Camera.main.transform.localPosition = Vector3.zero;
			Camera.main.transform.localRotation = Quaternion.identity;
		}
	}

	public void ChangeView_Button(){
		if (GlobalVariables.VR_Enabled)
			StartCoroutine (DisableVR ());
		else
			StartCoroutine (EnableVR ());
	}

	/// <summary>
	/// The frame yields let the XR device change take effect before the flag and the render mode
	/// are updated.
	/// </summary>
	IEnumerator DisableVR(){
		XRSettings.LoadDeviceByName (string.Empty);
		yield return null;
		GlobalVariables.VR_Enabled = false;
		yield return null;
		VrRenderMode (false);
	}

	IEnumerator EnableVR(){
		yield return null;
		// Builds a list of every supported device except "none", matched case-insensitively, so
		// that loading the list picks a real headset.
		List<string> devicesList = new List<string> ();
		foreach (string str in XRSettings.supportedDevices){
			if (str.ToLower () != "none")
				devicesList.Add (str);
		}
		XRSettings.LoadDeviceByName (devicesList.ToArray ());
		yield return null;
		// Recenters tracking once the new device has had a frame to load.
		InputTracking.Recenter ();
		GlobalVariables.VR_Enabled = true;
		VrRenderMode(true);
	}

	#endregion

	#region IAPs
	/// <summary>
	/// Input stays blocked until AdsCompleted reports a failure or a scene loads.
	/// </summary>
	public void OpenAd_Button(){
		canvasUI.blocksRaycasts = false;
		if (GlobalVariables.VR_Enabled) {
			purchaseMessage.text = "Video non available in VR Mode yet... 10";
			StartCoroutine (WaitToPlay ());
		} else if(!unityAds.ShowAd())
			loadingAds.SetActive (true);
	}

	IEnumerator WaitToPlay(){
		// Together with the initial "10" text, this counts down 9 to 1, one per second. After
		// about nine seconds it proceeds as if the ad had been watched.
		for (int i = 9; i > 0; i--) {
			yield return new WaitForSeconds (1f);
			purchaseMessage.text = "Video non available in VR Mode yet... " + i.ToString ();
		}
		AdsCompleted (true);
	}

	/// <summary>
	/// A watched ad fades out and loads CurrentLevel. A failure hides the loading indicator and
	/// re-enables input.
	/// </summary>
	public void AdsCompleted(bool watched){
		if (watched) {
			screenFade.FadeOut (LoadGame);
		} else {
			purchaseMessage.text = "Video Ads Error. Try again.";
			loadingAds.SetActive (false);
			canvasUI.blocksRaycasts = true;
		}
	}

	public void OpenStore_Button(){
		// Cardboard mode only shows a message. Otherwise a failed store open displays the billing
		// object's last error.
		if (XRSettings.loadedDeviceName.ToLower ().Contains ("cardboard"))
			purchaseMessage.text = "Switch to Mobile Mode in order to purchase the game. Thanks!";
		else if (!gameBillings.OpenStore ())
			purchaseMessage.text = gameBillings.LastError;
	}

	/// <summary>
	/// Shows the thank-you panel and swaps the home message to its bought variant.
	/// </summary>
	void OnGamePurchased(){
		gameBoughtPanel.SetActive (true);
		Destroy (buyGamePanel);
		Destroy (homeMessageBuy);
		homeMessageBought.SetActive (true);
	}

	void OnGamePurchaseError(string msg){
		purchaseMessage.text = msg;
	}

	#endregion

	#region JOYPAD SELECTION
	/// <summary>
	/// Remembers the button under the pointer so that Update can submit it on a joypad press.
	/// </summary>
	public void SelectedButton(Button myButton){
		buttonSelected = myButton;
	}

	public void DeselectButton(){
		if(buttonSelected != null)
			buttonSelected = null;
	}
	#endregion

	#region PLAY GAME
	public void PlayGame_Checkpoint(){
		PlayGame (true);
	}

	public void PlayGame_Level(int level){
		PlayGame (false, level);
	}

	/// <summary>
	/// Checkpoint play stores StartAtCheckPoint=1 and takes the saved level. Level play stores 0
	/// and takes the chosen level. Only level 0 is playable without a purchase; other cases open
	/// the buy panel instead.
	/// </summary>
	void PlayGame(bool fromCheckpoint, int levelSelected = 0){
		purchaseMessage.text = string.Empty;
		if (fromCheckpoint) {
			// LOAD CHECKPOINT - LEVEL SELECTED
			PlayerPrefs.SetInt ("StartAtCheckPoint", 1);
			GlobalVariables.CurrentLevel = PlayerPrefsWayOut.GetInt ("CurrentLevelIntSaved", 0);
					
			if (GlobalVariables.gamePurchased) {
				canvasUI.blocksRaycasts = false;
				screenFade.FadeOut (LoadGame);
			} else {
				buyGamePanel.SetActive (true);
				purchaseMessage.text = string.Empty;
			}
		} else {
			// LOAD LEVEL - LEVEL SELECTED
			PlayerPrefs.SetInt ("StartAtCheckPoint", 0);
			GlobalVariables.CurrentLevel = levelSelected;

			if (GlobalVariables.CurrentLevel == 0 || GlobalVariables.gamePurchased) {
				canvasUI.blocksRaycasts = false;
				screenFade.FadeOut (LoadGame);
			} else {
				buyGamePanel.SetActive (true);
				purchaseMessage.text = string.Empty;
			}	
		}			
	}

	void LoadGame(){
		// Converts the level index to its GameLevels enum name and drops the last two characters
		// to get the scene name.
		string levelToOpen = ((GlobalVariables.GameLevels)GlobalVariables.CurrentLevel).ToString ();
		SceneManager.LoadScene(levelToOpen.Substring (0, levelToOpen.Length - 2));
	}
	#endregion

	/// <summary>
	/// The button currently targeted for joypad submission, or null when nothing is targeted.
	/// </summary>
	Button buttonSelected = null;
	PointerEventData pointer;
	void Update(){
		#region JOYPAD
		// On release of the joypad laser button, sends a submit event to the remembered button and
		// then clears it, so one press triggers it once.
		if (Input.GetButtonUp (GlobalVariables.JoypadLaser) && buttonSelected != null) {
			ExecuteEvents.Execute (buttonSelected.gameObject, new BaseEventData (EventSystem.current), ExecuteEvents.submitHandler);
			buttonSelected = null;
		}
		#endregion
	}

	#region EXIT GAME
	/// <summary>
	/// Blocks input and quits after the fade finishes.
	/// </summary>
	public void Exit(){
		canvasUI.blocksRaycasts = false;
		screenFade.FadeOut (QuitApp);
	}

	void QuitApp(){
        // A session started in Daydream first asks DaydreamApi to return to the VR home screen. A
        // failed call is only logged, and the app quits either way.
        if(startedInDaydream)
        {
            try
            {
                daydreamApiObj.Call("launchVrHomescreen");
            }
            catch
            {
                Debug.Log("No Daydream");
            }
        }
        Application.Quit();
    }
	#endregion

}
