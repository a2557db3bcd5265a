/*
 * Saved record of one piece of trash, holding its position, type and coin value; go is a scene
 * link that is not serialised.
 */
using System;
using UnityEngine;

[Serializable]
public class TrashData
{
    public float x;
    public float z;
    public float y;
    public byte type;
    public byte coinAmount;
    [NonSerialized] public GameObject go;

    /// <summary>
    /// The arguments are ordered x then z, and y is not set, so it stays 0.
    /// </summary>
    public TrashData(float x, float z, byte type, byte coinAmount)
    {
        this.x = x;
        this.z = z;
        this.type = type;
        this.coinAmount = coinAmount;
    }
}
