using UnityEngine;

/// <summary>
/// A mini-game's controller; instance is set while one exists, and CoinsBar spawns coins on its
/// canvas.
/// </summary>
public class JumperControllerV2 : MonoBehaviour
{
    public static JumperControllerV2 instance;
    public GameObject canvas;
    public GameObject prefabFXCoin;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }
}
