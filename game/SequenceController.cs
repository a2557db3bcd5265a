/*
 * A mini-game controller whose only field of its own is a coin prefab.
 */
using UnityEngine;

public class SequenceController : MiniGameController<SequenceController>
{
    public GameObject prefabCoin;
}
