/*
 * Holds only data: a turret point and a wall slot number.
 */
using UnityEngine;

public class Turrets : MonoBehaviour
{
    public Transform turretPoint;
    public int wallSlot;
}
