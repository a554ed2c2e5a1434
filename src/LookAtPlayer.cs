using UnityEngine;

/// <summary>
/// While Looking, the object turns to face the player in play.
/// </summary>
public class LookAtPlayer : MonoBehaviour
{
    public bool Looking;

    void Update()
    {
        if (Looking && FindObjectOfType<PlayerController>() != null)
        {
            transform.rotation = Quaternion.LookRotation(FindObjectOfType<PlayerController>().transform.position - transform.position);
        }
    }
}
