using UnityEngine;

/// <summary>
/// A square of the build grid. Child 0 is the slot marker; anything else parented to it stands on
/// it.
/// </summary>
public class GridPiece : MonoBehaviour
{
    public Transform childSlot;
    public bool taken;

    void Awake()
    {
        childSlot = transform.GetChild(0);
    }

    void Update()
    {
        taken = transform.childCount > 1;
    }
}
