/*
 * Keeps one TutoTouch per finger, keyed by fingerId, and refreshes it every frame with the touch,
 * its screen point and its world point on z 0. A touch is dispatched once, on the frame its finger
 * first appears in the Began phase. Its entry is dropped once it ends or is canceled.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands each touch that begins over an enabled 2D collider to that object's touchables, and one
/// that begins over nothing, or over a collider marked with TriggerCameraMovement, to the camera drag.
/// </summary>
public class InputManager : MonoBehaviour
{
    public static InputManager instance;
    public CameraMovement camMov;

    private Dictionary<int, TutoTouch> touches = new Dictionary<int, TutoTouch>();

    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch t = Input.GetTouch(i);
            TutoTouch tuto;
            // A finger missing from the dictionary is new; its TutoTouch is then reused each
            // frame.
            bool began = !touches.TryGetValue(t.fingerId, out tuto);
            if (began)
            {
                tuto = new TutoTouch();
                touches[t.fingerId] = tuto;
            }
            tuto.touch = t;
            tuto.screenPos = t.position;
            tuto.pos = World.instance.gameCamera.ScreenToWorldPoint(new Vector3(t.position.x, t.position.y, 0));
            tuto.pos.z = 0;
            if (began && t.phase == TouchPhase.Began)
            {
                Dispatch(tuto);
            }
            if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
            {
                // This runs after the refresh, so a script holding this TutoTouch still sees the
                // Ended or Canceled phase.
                touches.Remove(t.fingerId);
            }
        }
    }

    private void Dispatch(TutoTouch tuto)
    {
        Collider2D hit = Physics2D.OverlapPoint(new Vector2(tuto.pos.x, tuto.pos.y));
        if (hit == null || hit.GetComponent<TriggerCameraMovement>() != null)
        {
            camMov.BeginDragging(tuto);
            return;
        }
        // Every ITouchable on the hit object receives the same TutoTouch.
        foreach (ITouchable touchable in hit.gameObject.GetComponents<ITouchable>())
        {
            touchable.OnTouch(tuto);
        }
    }
}
