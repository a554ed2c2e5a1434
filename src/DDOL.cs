using UnityEngine;

/// <summary>
/// Keeps its object, the music, across scene loads; time is where the track was left.
/// </summary>
public class DDOL : MonoBehaviour
{
    public static float time;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
}
