using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Fades the screen out over one second, then calls back.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class ScreenFade : MonoBehaviour
{
    public void FadeOut(Action callback = null)
    {
        StartCoroutine(Fade(callback));
    }

    IEnumerator Fade(Action callback)
    {
        CanvasGroup canvasGroup = GetComponent<CanvasGroup>();

        // GameControl waits one second before loading, so the fade lasts that long.
        for (float time = 0f; time < 1f; time += Time.deltaTime)
        {
            canvasGroup.alpha = time;
            yield return null;
        }

        canvasGroup.alpha = 1f;

        if (callback != null)
        {
            callback();
        }
    }
}
