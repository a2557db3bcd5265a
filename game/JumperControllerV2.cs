/*
 * Jumper mini-game controller that registers as instance and holds a coin effect prefab.
 */
using UnityEngine;

public class JumperControllerV2 : MiniGameController<JumperControllerV2>
{
    public GameObject prefabFXCoin;
}
