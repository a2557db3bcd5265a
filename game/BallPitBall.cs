/*
 * Carries an index number for one ball of a ball pit.
 */
using UnityEngine;

public class BallPitBall : MonoBehaviour
{
    public int index;
}
