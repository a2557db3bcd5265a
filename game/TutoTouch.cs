using UnityEngine;

public interface ITouchable
{
    void OnTouch(TutoTouch _touch);
}

/// <summary>
/// One per finger, made when its touch begins and updated by InputManager every frame until the
/// touch has ended, so a script that keeps it sees it move and end.
/// </summary>
public class TutoTouch
{
    public Touch touch;
    /// <summary>
    /// The touch's world point, through World.gameCamera.
    /// </summary>
    public Vector3 pos;
    public Vector2 screenPos;
}
