/*
 * Destroys its own game object after the given number of seconds.
 */
using UnityEngine;

public class DestroyTimer : MonoBehaviour
{
    public void DestroyIn(float seconds)
    {
        Destroy(gameObject, seconds);
    }
}
