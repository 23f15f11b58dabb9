using UnityEngine;
using UnityEngine.UI;
using UnityEngine.XR;
using GoogleVR.HelloVR;
using System.Collections;
using System.Collections.Generic;

public class HelloVR_Lanvodex_Controller : MonoBehaviour
{
    [SerializeField] private GyroHead gyroHead;
    [SerializeField] private Text label;

    // For Daydream.
    bool startedInDaydream = false;
    AndroidJavaObject daydreamApiObj;

    // Called when the game boots up.
    void Awake()
    {
        if (XRSettings.enabled)
        {
            if (XRSettings.loadedDeviceName.ToLower().Contains("daydream"))
            {
                startedInDaydream = true; // If we are loading the daydream device that means we are running inside the Daydream app (since the SDK includes Daydream support when exporting to Cardboard mode too).

                AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject androidActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                AndroidJavaClass daydreamApiClass = new AndroidJavaClass("com.google.vr.ndk.base.DaydreamApi");

                // DaydreamApi.create runs on the Android UI thread, so daydreamApiObj stays null
                // until that runnable executes.
                androidActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
                {
                    daydreamApiObj = daydreamApiClass.CallStatic<AndroidJavaObject>("create", androidActivity);
                }));
            }
        }
        else gyroHead.IsEnabled = true;
    }

    public void ChangeView_Button()
    {
        if (XRSettings.enabled)
            StartCoroutine(DisableVR());
        else
           StartCoroutine(EnableVR());
    }
        
    IEnumerator DisableVR() // https://developers.google.com/vr/unity/reference/class/UnityEngine/XR/XRSettings#LoadDeviceByName
    {
        // The device unload takes effect on the next frame, so XR is disabled only after a yield.
        XRSettings.LoadDeviceByName(string.Empty);
        yield return null;
        XRSettings.enabled = false;
        yield return null;
        gyroHead.IsEnabled = true;
    }

    IEnumerator EnableVR()
    {
        gyroHead.IsEnabled = false;
        yield return null;
        List<string> devicesList = new List<string>();
        // "none" is skipped so the list holds only real devices; LoadDeviceByName tries them in
        // order.
        foreach (string s in XRSettings.supportedDevices) if (s.ToLower() != "none") devicesList.Add(s);
        XRSettings.LoadDeviceByName(devicesList.ToArray());
        yield return null;
        // Resets the tracking origin before stereo rendering begins, so the view starts facing
        // forward.
        InputTracking.Recenter();
        XRSettings.enabled = true;
    }

    public void QuitApp()
    {
        if (startedInDaydream)
        {
            try
            {
                // A null daydreamApiObj or a failing Java call throws here; the catch keeps
                // Application.Quit reachable either way.
                daydreamApiObj.Call("launchVrHomescreen");
            }
            catch
            {
                Debug.Log("No Daydream");
            }
        }

        Application.Quit(); // If the game has trouble loading (e.g. When reopening the app outside of VR) then change Project Settings->Player->VR is not Supported.
                            // More info about loading errors: https://developers.google.com/vr/unity/build/android#troubleshooting
    }
}
