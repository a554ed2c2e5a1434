using UnityEngine;

public class Highscores : MonoBehaviour
{
    /// <summary>
    /// Keeps the best score reached under each name.
    /// </summary>
    public void AddNewHighScore(string username, int score)
    {
        if (score > PlayerPrefs.GetInt("Highscore" + username))
        {
            PlayerPrefs.SetInt("Highscore" + username, score);
        }
    }
}
