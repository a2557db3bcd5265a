/*
 * Scales uniformly around 1 on a sine wave; amplitude 0.1 gives 0.9 to 1.1, and frequency is in
 * radians per second.
 */
using UnityEngine;

public class UIPulsate : MonoBehaviour
{
    public float frequency;
    public float amplitude;

    private void Update()
    {
        transform.localScale = Vector3.one * (1f + Mathf.Sin(frequency * Time.time) * amplitude);
    }

}
