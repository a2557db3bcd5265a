/*
 * Swings obj from startPos out to a random point inside the size of bounds and back, picking a new
 * point after each swing. A delayed start goes through the Delay state, which hands over to
 * StartDelayedLerp once the wait is over. startPos is never assigned here, so it stays
 * Vector3.zero and every swing leaves from the local origin.
 */
using UnityEngine;

public class LerpPosition : MonoBehaviour
{
    Vector3 startPos;
    public Vector3 endPos;

    public RectTransform bounds;

    public int lerpCount = 1;
    public float lerpSpeed = 5f;
    float defaultTimer = -0.01f;
    float lerpDuration = 1f;
    float lerpTimer;
    int lerpCounter;
    const int pingPong = 2; // no. of loops * 2 (because of ping-pong)

    public RectTransform obj;

    void Start()
    {

    }

    public LerpPositionState lerpState;
    LerpPositionState nextLerpState;

    /// <summary>
    /// Only LerpPositionState.Random is acted on in StartDelayedLerp; any other value leaves the
    /// object sitting in Delay.
    /// </summary>
    public void StartWithDelay(float _delay, LerpPositionState _nextLerpState)
    {
        delayTime = _delay;
        delayTimer = 0;
        lerpState = LerpPositionState.Delay;
        nextLerpState = _nextLerpState;
    }

    public void StartRandomLerp()
    {
        // The target is centred on zero within half the size on each axis: a sizeDelta of (400,
        // 200) gives x in [-200, 200] and y in [-100, 100].
        endPos = new Vector3(Random.Range(-bounds.sizeDelta.x / 2, bounds.sizeDelta.x / 2), Random.Range(-bounds.sizeDelta.y / 2, bounds.sizeDelta.y / 2),0);
        // lerpTimer is not reset here, so a restart continues from wherever the last swing
        // stopped.
        lerpCounter = 0;
        lerpState = LerpPositionState.Random;
    }

    void StartDelayedLerp()
    {
        switch (nextLerpState)
        {
            case LerpPositionState.Random:
                StartRandomLerp();
                break;
        }
    }

    float delayTime;
    float delayTimer;

    void Update()
    {
        switch (lerpState)
        {
            case LerpPositionState.Delay:
                delayTimer += Time.deltaTime;
                if (delayTimer >= delayTime)
                {
                    StartDelayedLerp();
                }
                break;

            case LerpPositionState.Random:
                lerpTimer += Time.deltaTime * lerpSpeed;

                // The new target is drawn while PingPong is near 0, so the object is back at
                // startPos and does not jump.
                if (lerpTimer > lerpDuration * pingPong)
                {
                    lerpTimer = defaultTimer;
                    lerpCounter++;
                    endPos = new Vector3(Random.Range(-bounds.sizeDelta.x / 2, bounds.sizeDelta.x / 2), Random.Range(-bounds.sizeDelta.y / 2, bounds.sizeDelta.y / 2),0);
                }

                // When the count is reached, the state is left unchanged. The object stays where
                // it stopped and later frames return here until StartRandomLerp starts it again.
                if (lerpCounter >= lerpCount && lerpCount != 0)
                {
                    return;
                }

                var next = Mathf.PingPong(lerpTimer, 1);

                obj.localPosition = Vector3.Lerp(startPos, endPos, next);
                break;
            default:break;
        }
    }
}
