using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AnimalData
{
    public int id;
}

/// <summary>
/// The bed seat an animal is given, and how it came to the bed.
/// </summary>
[Serializable]
public class BedData
{
    public int seat;
    public bool showTimer;
    public bool enterOnCollision;
}

/// <summary>
/// Per-object cooldowns on game time.
/// </summary>
public class CoolDownTimer
{
    private Dictionary<GameObject, float> readyAt = new Dictionary<GameObject, float>();

    public void StartTimer(GameObject obj, float time = 30f)
    {
        readyAt[obj] = Time.time + time;
    }

    public bool IsCoolDownCompleteForObject(GameObject obj)
    {
        float t;
        return !readyAt.TryGetValue(obj, out t) || Time.time >= t;
    }
}
