using UnityEngine;

/// <summary>
/// Pinch zoom for the build camera: zooming is true while two fingers touch the screen.
/// </summary>
public class Zoomer : MonoBehaviour
{
    public bool zooming;
    public float zoomSpeed = 0.1f;

    void Update()
    {
        zooming = Input.touchCount == 2;
        if (zooming)
        {
            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);
            float previousDistance = ((touchZero.position - touchZero.deltaPosition) - (touchOne.position - touchOne.deltaPosition)).magnitude;
            float distance = (touchZero.position - touchOne.position).magnitude;
            // Fingers moving apart make the view smaller, so it zooms in.
            GetComponent<Camera>().orthographicSize -= (distance - previousDistance) * zoomSpeed;
        }
    }
}
