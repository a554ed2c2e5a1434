using UnityEngine;

public class PlayerController : MonoBehaviour
{
    // The player's yaw in degrees.
    public float xAngle;

    void Update()
    {
        transform.eulerAngles = new Vector3(0, xAngle, 0);
    }
}
