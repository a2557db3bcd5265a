using UnityEngine;

/// <summary>
/// The board that two ToySeesawBase seats share. side is the side that is down, 1 or -1.
/// </summary>
public class ToySeesaw : MonoBehaviour
{
    public int side = 1;
    public Transform board;
    public float tiltAngle = 15f;

    public void OnTouch(TutoTouch _touch)
    {
        side = -side;
        board.rotation = Quaternion.Euler(0f, 0f, -side * tiltAngle);
    }
}
