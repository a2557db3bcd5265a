/*
 * Drives an object's localScale in one of several modes selected by lerpState. The modes are a
 * fixed-count pulse (Lerp), a pulse with a randomised peak (RandomScale), a smoothed move to a set
 * scale (CustomScale), and playing or looping an AnimationCurve from AnimationCurvesPrefab
 * (ScaleToCurve, LoopToCurve). Awake and OnEnable prepare whichever mode is already set, so a
 * re-enabled object replays it. The Start… methods switch modes at run time, and Update advances
 * the active one. Delay is a waiting state that leads into RandomScale, and OnDisable puts the
 * scale back to 1.
 */
using CalneNor.Common;
using UnityEngine;
using UnityEngine.Events;

public class LerpScale : MonoBehaviour
{
    /// <summary>
    /// Replaced in Awake by the object's own scale, so pulses are relative to how the object was
    /// placed.
    /// </summary>
    Vector3 startScale = new Vector3(1, 1, 1);
    Vector3 endScale;
    /// <summary>
    /// Keeps onComplete to a single call per run of ScaleToCurve; it is cleared when the object is
    /// enabled again.
    /// </summary>
    private bool isComplete = false;
    public Vector3 customStartScale;
    public Vector3 customEndScale;

    /// <summary>
    /// Added to each axis: a scale of 1 with 0.05 pulses up to 1.05.
    /// </summary>
    public float scaleIncrease = 0.05f;

    public int lerpCount = 1;
    public float pulsateSpeed = 5f;
    float defaultTimer = -0.01f;
    float lerpDuration = 1f;
    float lerpTimer;
    int lerpCounter;
    const int pingPong = 2; // no. of loops * 2 (because of ping-pong)

    public LerpState lerpState;

    /// <summary>
    /// Shared by the Lerp, CustomScale, curve and Delay states; delayTimer keeps counting after the
    /// wait, so once it has passed it stays passed until something resets delayTimer.
    /// </summary>
    public float delayTime;
    /// <summary>
    /// Smooth time in seconds for Vector3.SmoothDamp, not a rate: larger values reach endScale more
    /// slowly.
    /// </summary>
    public float customSpeed;
    float delayTimer;
    Vector3 customVelocity;

    void Awake()
    {
        startScale = transform.localScale;
        // Computed before the mode checks so the Lerp and RandomScale modes have a peak even
        // though they are set up nowhere else.
        endScale = new Vector3(startScale.x + scaleIncrease, startScale.y + scaleIncrease, startScale.z + scaleIncrease);

        if (lerpState == LerpState.CustomScale)
        {
            startScale = customStartScale;
            endScale = customEndScale;
            transform.localScale = startScale;
        }

        else if (lerpState == LerpState.ScaleToCurve)
        {
            // Needs animationCurvePrefab to carry an AnimationCurvesPrefab component; the curve
            // grows the object from zero scale.
            selectedCurve = animationCurvePrefab.GetComponent<AnimationCurvesPrefab>().GetCurveByType(curve);

            startScale = Vector3.zero;
            transform.localScale = startScale;

            animationTime = 0;
            lastScale = 0;
            scaleVelocity = 0;
            scale = 0;

            delayTimer = 0;
            isComplete = false;
        }
        else if (lerpState == LerpState.LoopToCurve)
        {
            selectedCurve = animationCurvePrefab.GetComponent<AnimationCurvesPrefab>().GetCurveByType(curve);
            // LoopToCurve keeps the current scale as the base, and the curve is added on top of
            // it.
            startScale = transform.localScale;

            animationTime = 0;
            lastScale = 0;
            scaleVelocity = 0;
            scale = 0;
            delayTimer = 0;
        }
    }

    /// <summary>
    /// Mirrors Awake so that re-enabling replays the mode, except that LoopToCurve does not re-read
    /// startScale here.
    /// </summary>
    void OnEnable()
    {
        if (lerpState == LerpState.CustomScale)
        {
            startScale = customStartScale;
            endScale = customEndScale;
            transform.localScale = startScale;
        }

        else if (lerpState == LerpState.ScaleToCurve)
        {
            selectedCurve = animationCurvePrefab.GetComponent<AnimationCurvesPrefab>().GetCurveByType(curve);

            startScale = Vector3.zero;
            transform.localScale = startScale;

            animationTime = 0;
            lastScale = 0;
            scaleVelocity = 0;
            scale = 0;

            delayTimer = 0;
            isComplete = false;
        }
        else if (lerpState == LerpState.LoopToCurve)
        {
            selectedCurve = animationCurvePrefab.GetComponent<AnimationCurvesPrefab>().GetCurveByType(curve);
            animationTime = 0;
            lastScale = 0;
            scaleVelocity = 0;
            scale = 0;

            delayTimer = 0;
        }


    }

    void OnDisable()
    {
        // Forces a scale of 1 whatever the mode; ScaleToCurve's OnEnable sets zero again before
        // the next run.
        transform.localScale = new Vector3(1, 1, 1);
    }

    void Start()
    {
    }

    /// <summary>
    /// Neither delayTimer nor customVelocity is reset, so time already counted toward an earlier
    /// delay still counts, and leftover velocity carries into the new move.
    /// </summary>
    public void StartCustomLerp(Vector3 _start, Vector3 _end, float _delay)
    {
        delayTime = _delay;
        startScale = _start;
        endScale = _end;
        lerpState = LerpState.CustomScale;
    }

    /// <summary>
    /// endScale is rebuilt from the current startScale with the new increase; delayTimer is reset,
    /// but lerpTimer and lerpCounter are not.
    /// </summary>
    public void StartCustomLerp(LerpState _lerpState = LerpState.Lerp, float _pulsateSpeed = 5, int _pulsateCount = 2, float _scaleIncrease = 0.05f, float _delay = 0)
    {
        lerpState = _lerpState;

        pulsateSpeed = _pulsateSpeed;
        lerpCount = _pulsateCount;
        scaleIncrease = _scaleIncrease;
        endScale = new Vector3(startScale.x + scaleIncrease, startScale.y + scaleIncrease, startScale.z + scaleIncrease);
        delayTime = _delay;
        delayTimer = 0;
    }

    public void StartLerp()
    {
        lerpTimer = defaultTimer;
        lerpState = LerpState.Lerp;
    }

    public void StartRandomScaleLerp()
    {
        lerpTimer = defaultTimer;
        lerpState = LerpState.RandomScale;
    }


    /// <summary>
    /// Hides the object at zero scale; after the delay, Update switches to RandomScale rather than
    /// Lerp.
    /// </summary>
    public void StartLerp(float _delay)
    {
        transform.localScale = Vector3.zero;
        delayTime = _delay;
        delayTimer = 0;
        lerpTimer = defaultTimer;
        lerpState = LerpState.Delay;
    }

    /// <summary>
    /// The scale is left wherever the last frame put it.
    /// </summary>
    public void EndLerp()
    {
        lerpState = LerpState.Neutral;
        lerpCounter = 0;
        lerpTimer = defaultTimer;
    }

    [Header("AnimationCurve variables for LerpState Scale To Curve")]
    public UnityEvent onComplete;
    public GameObject animationCurvePrefab;
    public AnimationCurves curve;
    public AnimationCurve selectedCurve;

    public float animationSpeed = 2f;
    public float amplitude = 1f;

    float animationTime = 0;
    float lastScale;
    float scaleVelocity = 0;
    float scale;

    void Update()
    {
        switch (lerpState)
        {
            case LerpState.LoopToCurve:
                delayTimer += Time.deltaTime;
                if (delayTimer >= delayTime)
                {
                    animationTime += Time.deltaTime * animationSpeed;
                    animationTime = Mathf.Clamp01(animationTime);

                    float next = selectedCurve.Evaluate(animationTime);
                    // Removing last frame's offset before adding the new one makes the curve an
                    // offset on the base scale: base 1 with lastScale 0.3 and new scale 0.5 goes
                    // 1.3 → 1.0 → 1.5.
                    transform.localScale -= Vector3.one * lastScale;

                    float nextScale = next * amplitude;
                    // A 0.02 s smooth time makes the offset trail the curve slightly, which
                    // softens the jump when the loop wraps.
                    scale = Mathf.SmoothDamp(scale, nextScale, ref scaleVelocity, 0.02f);
                    transform.localScale += Vector3.one * scale;

                    lastScale = scale;

                    // Wrapping to 0 restarts the curve from its first key every 1 / animationSpeed
                    // seconds, 0.5 s at the default speed.
                    if (animationTime >= 1)
                    {
                        animationTime = 0;
                    }
                }
                break;
            case LerpState.ScaleToCurve:
                 delayTimer += Time.deltaTime;
                    if (delayTimer >= delayTime)
                    {

                    animationTime += Time.deltaTime * animationSpeed;
                    animationTime = Mathf.Clamp01(animationTime);

                    float next = selectedCurve.Evaluate(animationTime);
                    transform.localScale -= Vector3.one * lastScale;

                    float nextScale = next * amplitude;
                    scale = Mathf.SmoothDamp(scale, nextScale, ref scaleVelocity, 0.02f);
                    transform.localScale += Vector3.one * scale;

                    lastScale = scale;

                    // Clamp01 holds animationTime at 1, so the object rests at the curve's last
                    // value and only the first frame there fires onComplete.
                    if (animationTime >= 1 && onComplete != null && isComplete == false)
                    {
                        isComplete = true;
                        onComplete.Invoke();
                    }
                }
                break;
            case LerpState.CustomScale:
                delayTimer += Time.deltaTime;
                if (delayTimer >= delayTime)
                {
                    // The velocity carries over between frames, so the easing keeps its state.
                    transform.localScale = Vector3.SmoothDamp(transform.localScale, endScale, ref customVelocity, customSpeed);
                    // Vector3 == compares approximately, so this ends the move once SmoothDamp
                    // gets close enough to endScale.
                    if (transform.localScale == endScale)
                    {
                        EndLerp();
                        return;
                    }
                }
                break;

            case LerpState.Delay:
                delayTimer += Time.deltaTime;

                if (delayTimer >= delayTime)
                {
                    StartRandomScaleLerp();
                }
                break;
            case LerpState.Lerp:
                delayTimer += Time.deltaTime;

                if (delayTimer >= delayTime)
                {
                    lerpTimer += Time.deltaTime * pulsateSpeed;

                    // With pulsateSpeed 5, the timer passes 2 after about 0.4 s, which counts one
                    // pulse; lerpCount 1 ends on that frame.
                    if (lerpTimer > lerpDuration * pingPong)
                    {
                        lerpTimer = defaultTimer;
                        lerpCounter++;
                    }

                    // A lerpCount of 0 pulses until EndLerp is called from outside.
                    if (lerpCounter >= lerpCount && lerpCount != 0)
                    {
                        EndLerp();
                        return;
                    }

                    var next = Mathf.PingPong(lerpTimer, 1);

                    transform.localScale = Vector3.Lerp(startScale, endScale, next);
                }
                break;
            // No delay check here; the wait is handled by the Delay state before this one.
            case LerpState.RandomScale:
                lerpTimer += Time.deltaTime * pulsateSpeed;

                // With scale 1 and scaleIncrease 0.05, the base peak is 1.05, so each new endScale
                // falls between 0.84 and 1.26; a value below 1 makes the pulse shrink instead of
                // grow.
                if (lerpTimer > lerpDuration * pingPong)
                {
                    lerpTimer = defaultTimer;

                    // A new target is drawn after every completed cycle, up to a fifth off the
                    // pulse's own.
                    endScale = new Vector3(startScale.x + scaleIncrease, startScale.y + scaleIncrease, startScale.z + scaleIncrease) * (1f + Random.Range(-0.2f, 0.2f));
                    lerpCounter++;
                }

                if (lerpCounter >= lerpCount && lerpCount != 0)
                {
                    EndLerp();
                    return;
                }

                var next2 = Mathf.PingPong(lerpTimer, 1);

                transform.localScale = Vector3.Lerp(startScale, endScale, next2);
                break;
            default:break;
        }
    }
}
