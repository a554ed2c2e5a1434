/*
 * A damageable wall with troop and turret slots that records its losses in Stats when it dies and
 * shows its rotating display only while hit. Awake sizes the slot flags to the slot transforms and
 * calls TakeDamage(0), which puts rotationPoint's children on layer 0 and schedules Deactivate to
 * return them to layer 13 two seconds later. Update aims rotationPoint at the player while
 * healthBar[1] is on layer 0, and Die sends child allies to free slots on the nearest other wall.
 */
using System.Collections.Generic;
using UnityEngine;

public class Walls : Entity
{
    public enum WallType { Corner, Straight}
    public Transform[] troopPoints;
    /// <summary>
    /// One flag per troopPoints entry, where true marks the slot as occupied; Check and MoveTroops
    /// read and set these flags across walls.
    /// </summary>
    public bool[] pointsTaken;
    public Transform[] turretPoints;
    public bool[] tPTaken;
    public Transform specialTurret;
    public int troopsOnWall;
    public int turretsOnWall;
    public bool canGive = true;
    public bool takingDamage;
    public WallType wallType;
    public AudioClip boi;

    private void Awake()
    {
        health = maxHealth;
        pointsTaken = new bool[troopPoints.Length];
        tPTaken = new bool[turretPoints.Length];
        // Resolves the player from the Builder's players array at its playerSelection index;
        // Update aims at this transform.
        player = FindObjectOfType<Builder>().players[FindObjectOfType<Builder>().playerSelection].transform;
        // Zero damage plays no sound but still starts the two-second display and sets takingDamage
        // until Deactivate runs.
        TakeDamage(0);
    }
    public override void Die()
    {
        if(GetComponentsInChildren<Allies>().Length > 0)
        {
            // Each pass moves the first ally still parented here, then deals 5 damage to the
            // enumerated ally wherever it now sits.
            foreach(Allies a in GetComponentsInChildren<Allies>())
            {
                MoveTroops();
                a.TakeDamage(5);
            }
        }
        if(GetComponentsInChildren<Turrets>().Length > 0)
        {
            // Every turret still parented under this wall counts as lost.
            Stats.turretLosses += GetComponentsInChildren<Turrets>().Length;
        }
        if(wallType == WallType.Corner)
        {
            Stats.cornerWallLosses += 1;
        }
        else if(wallType == WallType.Straight)
        {
            Stats.straightWallLosses += 1;
        }
        if(gameObject.name == "Shield"){
            GameObject.Find("LandPad").GetComponent<BoxCollider>().enabled = true;
        }

        base.Die();
    }
    private void Update()
    {
        //Aim towards player
        if(healthBar[1].gameObject.layer == 0){
            Vector3 playerDir = new Vector3(player.position.x, player.position.y, player.position.z);
            Quaternion rotation = Quaternion.LookRotation(playerDir - new Vector3(rotationPoint.position.x, rotationPoint.position.y, rotationPoint.position.z));

            // Only yaw is kept, turned at most 720 degrees per second toward the player direction
            // offset by 180 degrees.
            rotationPoint.eulerAngles = Vector3.up * Mathf.MoveTowardsAngle(rotationPoint.eulerAngles.y, rotation.eulerAngles.y - 180, 720 * Time.deltaTime);
        }
    }
    public override void TakeDamage(float dmg)
    {
        takingDamage = true;

        if(GetComponent<AudioSource>() && dmg > 0)
        {
            GetComponent<AudioSource>().PlayOneShot(boi);
        }
        //Check for death, so that the bar shows the health after this hit
        base.TakeDamage(dmg);

        //Damage Animation
        foreach(Transform t in healthBar)
        {
            // The scale equals health / maxHealth: with maxHealth 100 and health 25, 1 - 75/100 =
            // 0.25.
            t.localScale = new Vector3(1 - ((maxHealth - health) / maxHealth), 1, 1);
        }

        for(int i = 0; i < rotationPoint.childCount; i++)
        {
            rotationPoint.GetChild(i).gameObject.layer = 0;
        }
        // The loop reaches only direct children, so this first grandchild is set separately.
        rotationPoint.GetChild(0).GetChild(0).gameObject.layer = 0;

        //Reset turret layer in 2 seconds
        CancelInvoke();
        Invoke("Deactivate", 2.0f);
    }

    private void MoveTroops()
    {
        Allies[] a = GetComponentsInChildren<Allies>();
        Walls w = null;
        if(FindClosestWall() != null)
        {
            w = FindClosestWall().GetComponent<Walls>();
        }
        if(a.Length > 0 && w != null)
        {
            for(int i = 0; i < w.pointsTaken.Length; i++)
            {
                if(!w.pointsTaken[i])
                {
                    a[0].troopPoint = w.troopPoints[i];
                    // The troop now holds this slot, which a sale frees.
                    a[0].wallSlot = i;
                    w.pointsTaken[i] = true;
                    // The argument is the distance divided by 8: a slot 16 units away gives 2.
                    a[0].StartCoroutine(a[0].FlyToPoint((Vector3.Distance(w.troopPoints[i].position, a[0].transform.position)) / 8f));
                    a[0].transform.parent = w.troopPoints[i].GetChild(0).transform;
                    break;
                }
            }
        }
    }

    private bool Check(Walls wall)
    {
        // True when at least one slot is free; an empty pointsTaken array gives false.
        bool b = false;
        for(int i = 0; i < wall.pointsTaken.Length; i++)
        {
            if(!wall.pointsTaken[i])
            {
                b = true;
            }
        }
        return b;
    }
    private GameObject FindClosestWall()
    {
        List<Walls> list = new List<Walls>();
        Walls[] walls = FindObjectsOfType<Walls>();
        foreach(Walls w in walls)
        {
            // The falling wall itself is left out.
            if(w != this && !list.Contains(w) && Check(w))
            {
                list.Add(w);
            }
        }
        GameObject closest = null;
        float distance = Mathf.Infinity;
        Vector3 position = transform.position;
        foreach(Walls w in list)
        {
            Vector3 diff = w.transform.position - position;
            // Squared distances keep the same ordering without a square root; null is returned
            // when no other wall has a free slot.
            float curDistance = diff.sqrMagnitude;
            if(curDistance < distance)
            {
                closest = w.gameObject;
                distance = curDistance;
            }
        }
        return closest;
    }

    private GameObject FindClosestAlly()
    {
        List<Allies> list = new List<Allies>();
        if(FindObjectsOfType<Allies>().Length == 0){return null;}
        foreach(Allies a in FindObjectsOfType<Allies>())
        {
            // Keeps allies parented under a wall other than this one whose wall is not currently
            // taking damage, excluding Vanguard troops.
            if(a.GetComponentInParent<Walls>() && !list.Contains(a) && !a.transform.IsChildOf(transform) && !a.GetComponentInParent<Walls>().takingDamage && a.troopType != Allies.TroopType.Vanguard)
            {
                list.Add(a);
            }
        }
        if(list.Count == 0){return null;}
        GameObject closest = null;
        float distance = Mathf.Infinity;
        Vector3 position = transform.position;
        foreach(Allies a in list)
        {
            Vector3 diff = a.transform.position - position;
            float curDistance = diff.sqrMagnitude;
            if(curDistance < distance)
            {
                closest = a.gameObject;
                distance = curDistance;
            }
        }
        return closest;
    }
    private void Deactivate()
    {
        for(int i = 0; i < rotationPoint.childCount; i++)
        {
            rotationPoint.GetChild(i).gameObject.layer = 13;
        }
        rotationPoint.GetChild(0).GetChild(0).gameObject.layer = 13;
        takingDamage = false;
    }
}
