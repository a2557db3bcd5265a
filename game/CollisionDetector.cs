/*
 * Passes trigger contacts from non-trigger colliders on to a basketball cannon, toy or bed. The
 * cannon takes priority and also gets stay events. A toy is served before a bed.
 */
using UnityEngine;

public class CollisionDetector : MonoBehaviour {

    public ToyBase toy;
    public BedBehaviour bed;
    public BasketballCannon basketballCannon;

    void OnTriggerStay(Collider other)
    {
        // Trigger colliders are ignored, which includes animals in bed, whose colliders
        // BedBehaviour turns into triggers.
        if (other.isTrigger)
        {
            return;
        }

        if (basketballCannon != null)
        {
            basketballCannon.OnTriggerEnter(other);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.isTrigger)
        {
            return;
        }

        if (basketballCannon != null)
        {
            basketballCannon.OnTriggerEnter(other);
            return;
        }
        if (toy != null)
        {
            toy.OnTriggerEnter(other);
        }
        else if (bed != null)
        {
            bed.OnTriggerEnter(other);
        }
    }
}
