using UnityEngine;

/// <summary>
/// Base of everything that has health: walls, the shield, troops and bugs.
/// </summary>
public class Entity : MonoBehaviour
{
    public Transform player;
    public Transform[] healthBar;
    public Transform rotationPoint;
    public float maxHealth;
    public float health;

    public virtual void TakeDamage(float dmg)
    {
        health -= dmg;
        if (health <= 0)
        {
            Die();
        }
    }

    public virtual void Die()
    {
        Destroy(gameObject);
    }

    // Points player at the player now in play.
    public void SetShit()
    {
        if (FindObjectOfType<PlayerController>() != null)
        {
            player = FindObjectOfType<PlayerController>().transform;
        }
    }
}
