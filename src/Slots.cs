using UnityEngine;

/// <summary>
/// On a wall's slot marker: the index of the troop or turret point it marks.
/// </summary>
public class Slots : MonoBehaviour
{
    public int slotPoint;
}
