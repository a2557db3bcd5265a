/*
 * Records which 2D collider last touched this object, reacting only to the kind of contact chosen
 * in detectionType. Enter and Exit come from trigger callbacks, while Stay comes from non-trigger
 * collision callbacks. Other code reads the result through activeCollider.
 */
using UnityEngine;

public class CollisionBase : MonoBehaviour
{
    public Collider2D activeCollider { get; protected set; }
    public bool checkOnlySelected;
    public Collider2D[] colliders;
    public DetectionType detectionType;

    /// <summary>
    /// With checkOnlySelected on, a collider that is not in colliders is ignored and activeCollider
    /// keeps its previous value; with it off, any collider is accepted.
    /// </summary>
    void TrySetActiveCollider(Collider2D _collider)
    {
        if (checkOnlySelected)
        {
            foreach (var c in colliders)
            {
                if (c == _collider)
                {
                    SetCollider(_collider);
                    return;
                }
            }
        }
        else
        {
            activeCollider = _collider;
        }

    }

    public void SetCollider(Collider2D _coll)
    {
        activeCollider = _coll;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (detectionType == DetectionType.Enter)
        {
            TrySetActiveCollider(collision);
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (detectionType == DetectionType.Exit)
        {
            TrySetActiveCollider(collision);
        }
    }

    /// <summary>
    /// Collision2D.collider is the other object's collider, so Stay stores the same kind of value
    /// as the trigger paths.
    /// </summary>
    private void OnCollisionStay2D(Collision2D collision)
    {
        if (detectionType == DetectionType.Stay)
        {
            TrySetActiveCollider(collision.collider);
        }
    }


}
