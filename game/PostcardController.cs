using UnityEngine;

public class PostcardController : MiniGameController<PostcardController>
{
    public GameObject prefabCoin;
    public ShopItem[] hats;

    /// <summary>
    /// A hat can be picked only while the saved coins cover its price, as in the shop.
    /// </summary>
    public void InitHats()
    {
        ShopController.Refresh(hats);
    }
}
