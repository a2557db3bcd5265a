using UnityEngine;

/// <summary>
/// A mini-game's controller; instance is set while one exists, and CoinsBar spawns coins on its
/// canvas.
/// </summary>
public class PostcardController : MonoBehaviour
{
    public static PostcardController instance;
    public GameObject canvas;
    public GameObject prefabCoin;

    public ShopItem[] hats;

    /// <summary>
    /// A hat can be picked only while the saved coins cover its price, as in the shop.
    /// </summary>
    public void InitHats()
    {
        ShopController.Refresh(hats);
    }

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
