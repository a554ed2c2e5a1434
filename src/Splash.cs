/*
 * Waits five seconds, fades screen and audio out over half a second, then loads the Main Menu
 * scene.
 */
using UnityEngine;
using System.Collections;

public class Splash : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        StartCoroutine(Load());
    }

    IEnumerator Load()
    {
        yield return new WaitForSeconds(5f);
        StartCoroutine(Fade.FadeAudio(0, 0.5f));
        StartCoroutine(Fade.FadeScreen(1, 0.5f));
        yield return new WaitForSeconds(0.5f);
        Application.LoadLevel("Main Menu");
    }
}
