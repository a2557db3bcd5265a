using UnityEngine;

/// <summary>
/// A mini-game's controller; instance is set while one exists, and CoinsBar spawns coins on its
/// canvas.
/// </summary>
public class MiniGameController<T> : MonoBehaviour where T : MiniGameController<T>
{
    public static T instance;
    public GameObject canvas;

    void Awake()
    {
        instance = (T)this;
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }
}
