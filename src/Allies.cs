using System.Collections;
using UnityEngine;

/// <summary>
/// A troop placed on a wall slot, or a vanguard on a grid piece.
/// </summary>
public class Allies : Entity
{
    // In the builder's troop order.
    public enum TroopType { Rifleman, Vanguard, Sniper }
    public TroopType troopType;
    public Transform troopPoint;
    public int wallSlot;
    public bool cornerTroop;

    /// <summary>
    /// Moves from where the troop stands to troopPoint over time seconds, ending exactly there.
    /// </summary>
    public IEnumerator FlyToPoint(float time)
    {
        Vector3 start = transform.position;
        float elapsedTime = 0;
        while (elapsedTime < time)
        {
            transform.position = Vector3.Lerp(start, troopPoint.position, elapsedTime / time);
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        transform.position = troopPoint.position;
    }

    public override void Die()
    {
        if (troopType == TroopType.Vanguard)
        {
            Stats.vanguardLosses += 1;
        }
        else
        {
            Stats.riflemanLosses += 1;
        }
        base.Die();
    }
}
