/*
 * Fades a full-screen black cover and the global audio volume. Awake starts the scene black and
 * silent, and Start lerps both back over half a second. Other scripts start the static coroutines
 * to fade out before a scene or phase change.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Shared fade state: alphaVal is the screen cover, 1 opaque and 0 clear, drawn over everything in
/// OnGUI.
/// </summary>
public class Fade : MonoBehaviour {
    public static float alphaVal;
    void Awake()
    {
        alphaVal = 1;
        AudioListener.volume = 0;
    }

    void Start()
    {
        StartCoroutine(FadeScreen(0, 0.5f));
        StartCoroutine(FadeAudio(1, 0.5f));
    }

    void OnGUI()
    {
        // Lower depth draws on top, so this cover sits in front of the Spawner HUD, which uses
        // -100000.
        GUI.depth = -1000000;
        GUI.color = new Color(0, 0, 0, alphaVal);
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), Texture2D.whiteTexture);
    }

    /// <summary>
    /// speed is the duration in seconds. Each call lerps from the current alpha, not from 0 or 1;
    /// at 0.25 s of 0.5 s it is halfway. A speed of 0 skips the loop and sets goal at once.
    /// </summary>
    public static IEnumerator FadeScreen(float goal, float speed)
    {
        float elapsedTime = 0;
        float startVal = alphaVal;
        while (elapsedTime < speed)
        {
            alphaVal = Mathf.Lerp(startVal, goal, elapsedTime / speed);
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        alphaVal = goal;
    }

    public static IEnumerator FadeAudio (float goal, float speed)
    {
        float elapsedTime = 0;
        float startVal = AudioListener.volume;
        while (elapsedTime < speed)
        {
            AudioListener.volume = Mathf.Lerp(startVal, goal, elapsedTime / speed);
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        AudioListener.volume = goal;
    }
}
