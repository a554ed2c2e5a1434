using UnityEngine;

/// <summary>
/// An enemy the Spawner sends; each death counts as a kill for the wave.
/// </summary>
public class Bug : Entity
{
    public bool flying;

    public override void Die()
    {
        if (flying)
        {
            Stats.flyingKills += 1;
        }
        else
        {
            Stats.meleeKills += 1;
        }
        base.Die();
    }
}
