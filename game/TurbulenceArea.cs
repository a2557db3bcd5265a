/*
 * While isActive, pushes each non-kinematic BallPitBall in the trigger every physics step with a
 * force driven by Perlin noise, sampled by time plus the ball's index so that the balls move
 * differently.
 */
using UnityEngine;

public class TurbulenceArea : MonoBehaviour
{
    public Vector2 force;
    public float minYForce;
    public bool isActive;

    [SerializeField] private float xForceCof;
    [SerializeField] private float yForceCof;

    private void OnTriggerStay(Collider other)
    {
        if (!isActive)
        {
            return;
        }

        if (other.attachedRigidbody != null
            && !other.attachedRigidbody.isKinematic
            && other.GetComponent<BallPitBall>() != null)
        {
            other.attachedRigidbody.AddForce(CalculateForce(other.GetComponent<BallPitBall>().index), ForceMode.Force);
        }
    }

    private Vector3 CalculateForce(int index)
    {
        // Perlin noise lies roughly in 0 to 1; with xForceCof 0.5, the factor becomes -1 to 1,
        // pushing left or right up to force.x.
        float x = force.x * (Mathf.PerlinNoise(Time.time + index, Time.time + index) - xForceCof) * 2;
        // Reuses the same noise sample as x, divided by yForceCof and never below minYForce, so
        // the upward push has a floor.
        float y = Mathf.Max(minYForce, force.y * (Mathf.PerlinNoise(Time.time + index, Time.time + index) / yForceCof));

        return new Vector3(x, y, 0);
    }
}
