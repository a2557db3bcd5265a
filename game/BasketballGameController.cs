/*
 * Basketball mini-game controller that registers as instance and holds a coin prefab.
 */
using UnityEngine;

public class BasketballGameController : MiniGameController<BasketballGameController>
{
    public GameObject prefabCoin;
}
