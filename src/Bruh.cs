/*
 * Reacts to damage by shrinking its health-bar transforms and moving rotationPoint's children and
 * one grandchild to layer 0 (Default) for two seconds. During that time Update turns rotationPoint
 * about Y toward the player. Deactivate then returns them to layer 13.
 */
using UnityEngine;
using UnityEngine.UI;

public class Bruh : Entity
{
    public bool takingDamage;
    
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // The lookup by type repeats each frame until a PlayerController exists.
        if(player == null)
        {
            if(FindObjectOfType<PlayerController>() != null)
            {
                player = FindObjectOfType<PlayerController>().transform;
            }
        }

        if(healthBar[1].gameObject.layer == 0)
        {
            Vector3 target = new Vector3(player.position.x, player.position.y, player.position.z);

            Quaternion requiredRot = Quaternion.LookRotation(target - new Vector3(rotationPoint.position.x,
                    rotationPoint.position.y, rotationPoint.position.z));

            // Only yaw changes, at up to 720 degrees per second; the 180 offset points negative Z
            // at the player.
            rotationPoint.eulerAngles = Vector3.up * (Mathf.MoveTowardsAngle(rotationPoint.eulerAngles.y,
            requiredRot.eulerAngles.y - 180f, 720f * Time.deltaTime));
        }
    }

    public override void TakeDamage(float dmg)
    {
        takingDamage = true;
        base.TakeDamage(dmg);
        foreach (Transform g in healthBar)
        {
            // This is health/maxHealth: max 100, health 25 gives 1 - 75/100 = 0.25.
            g.localScale = new Vector3((1 - (maxHealth - health) / maxHealth), 1, 1);
        }
        for (int i = 0; i < rotationPoint.childCount; i++)
        {
            rotationPoint.GetChild(i).gameObject.layer = 0;
        }
        // Cancelling first means layers revert two seconds after the latest hit.
        CancelInvoke();
        Invoke("Deactivate", 2f);
        rotationPoint.GetChild(0).GetChild(0).gameObject.layer = 0;
    }

    public override void Die()
    {
        base.Die();
 
        // Only the object named Shield enables the LandPad collider on death.
        if(gameObject.name == "Shield")
        {
            GameObject.Find("LandPad").GetComponent<BoxCollider>().enabled = true;
        }
    }

    void Deactivate()
    {
        for (int i = 0; i < rotationPoint.childCount; i++)
        {
            rotationPoint.GetChild(i).gameObject.layer = 13;
        }
        rotationPoint.GetChild(0).GetChild(0).gameObject.layer = 13;
        takingDamage = false;
    }
}
