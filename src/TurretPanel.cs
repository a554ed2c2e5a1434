using UnityEngine;

public class TurretPanel : MonoBehaviour
{
    // The player using the turret, if any.
    public PlayerController pC;

    /// <summary>
    /// Hands control back to the player who was using the turret.
    /// </summary>
    public void ChangeBack()
    {
        pC.gameObject.SetActive(true);
        pC = null;
    }
}
