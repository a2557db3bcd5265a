using UnityEngine;

/// <summary>
/// A mini-game's controller; instance is set while one exists, and CoinsBar spawns coins on its
/// canvas.
/// </summary>
public class SequenceController : MonoBehaviour
{
    public static SequenceController instance;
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
