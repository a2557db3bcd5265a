using System;
using CalneNor;
using UnityEngine;

[Serializable]
public class ShopItem
{
    public int price;
    public CanvasGroup canvasGroup;
}

/// <summary>
/// An item can be bought, and its CanvasGroup is interactable, only while the saved coins cover
/// its price.
/// </summary>
public class ShopController : MonoBehaviour
{
    public ShopItem[] items;

    public static bool CanAfford(int price)
    {
        return SavedData.GetInt("Coins") >= price;
    }

    public static void Refresh(ShopItem[] list)
    {
        foreach (ShopItem item in list)
        {
            item.canvasGroup.interactable = CanAfford(item.price);
        }
    }

    public void RefreshShop()
    {
        Refresh(items);
    }
}
