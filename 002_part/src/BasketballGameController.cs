using UnityEngine;

/// <summary>
/// A mini-game's controller; instance is set while one exists, and CoinsBar spawns coins on its
/// canvas.
/// </summary>
public class BasketballGameController : MonoBehaviour
{
    public static BasketballGameController instance;
    public GameObject canvas;
    public GameObject prefabCoin;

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
