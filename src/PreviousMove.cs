using UnityEngine;

/// <summary>
/// One entry of the builder's undo list.
/// </summary>
[System.Serializable]
public class PreviousMove
{
    public enum MoveType { Removed, Placed, TroopPlaced, TurretPlaced, VanguardPlaced }
    public GameObject previousObject;
    public Transform previousPoint;
    public MoveType moveType;
    public int obType;
    public int value;
}
