using UnityEngine;

public class Machine : MonoBehaviour
{
    public Animator animator;
    public Sprite scheme;

    /// <summary>
    /// Starts the matching run: the animator plays its Matching state.
    /// </summary>
    public void BeginMatching()
    {
        animator.Play("Matching");
    }
}
