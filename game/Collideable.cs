/*
 * Holds a reference to a 2D collider and to an optional toy or bed.
 */
using UnityEngine;

public class Collideable : MonoBehaviour {
	public Collider2D myCollider;
    public ToyBase toy;
    public BedBehaviour bed;
}
