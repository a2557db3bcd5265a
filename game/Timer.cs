using System;
using CalneNor;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A bed seat's timer. It counts down in game time to targetTime and shows the seconds left.
/// </summary>
public class Timer : MonoBehaviour
{
    public Text text;
    public DateTime targetTime;
    private float endTime;

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// load is true when a saved seat is restored; a fresh start also saves its start time under key.
    /// </summary>
    public void SetTime(DateTime target, bool load, string key)
    {
        targetTime = target;
        endTime = Time.time + (float)(target - DateTime.Now).TotalSeconds;
        if (!load)
        {
            SavedData.SetString(key, DateTime.Now.ToString());
        }
        Update();
    }

    public void SetTime(TimeSpan duration, bool load, string key)
    {
        SetTime(DateTime.Now + duration, load, key);
    }

    public bool IsDone()
    {
        return Time.time >= endTime;
    }

    void Update()
    {
        if (text != null)
        {
            text.text = Mathf.RoundToInt(Mathf.Max(0f, endTime - Time.time)).ToString();
        }
    }
}
