using System;
using Spine;
using UnityEngine;

/// <summary>
/// An animal: its state, its jumps, its animations and its cooldowns per bed or toy.
/// </summary>
public class BaseAnimalBehaviour : MonoBehaviour
{
    public AnimalData animalData = new AnimalData();
    public AnimalState State { get; private set; }
    public AnimalBedState animalBedState;
    public InteractionTypes interact_type;
    public JumpState jumpState;
    public CoolDownTimer coolDownTimer = new CoolDownTimer();
    public BedData bedData = new BedData();
    public int bedSeat;
    public bool selfSleep;
    public bool isSleeping;
    /// <summary>
    /// Progress of the jump, 0 to 1.
    /// </summary>
    public float jumpTime;
    public float jumpSpeed = 1.5f;
    public float jumpHeight = 1.5f;
    public Vector3 beginPos;
    public TrackEntry trackEntry;
    public Rigidbody rb;
    public SphereCollider sphereCollider;
    public BaseAnimationList baseAnimList;
    public AnimationController animController;

    private bool jumping;
    private bool groundedOnFalling;

    void Awake()
    {
        rb = GetComponent<Rigidbody>();
        sphereCollider = GetComponent<SphereCollider>();
        baseAnimList = GetComponent<BaseAnimationList>();
        baseAnimList.skeleton.Initialize(false);
        animController = baseAnimList.Init();
    }

    void Update()
    {
        // A seat restored from save is posed with its jump done; it counts as seated from here.
        if (animalBedState == AnimalBedState.Equipping_Load && jumpTime >= 1f)
        {
            animalBedState = AnimalBedState.Equipped;
            Sleep();
        }
        if (groundedOnFalling && State == AnimalState.MidAir && transform.position.y <= World.GetYFromZ(transform.position.z))
        {
            SetState(AnimalState.Walking);
        }
    }

    public void SetState(AnimalState state)
    {
        State = state;
        if (state != AnimalState.InBed)
        {
            isSleeping = false;
        }
    }

    /// <summary>
    /// False while the animal is dizzy, in the air or being dragged.
    /// </summary>
    public bool CanInteract()
    {
        return State != AnimalState.Dizzy && State != AnimalState.MidAir && State != AnimalState.Dragging;
    }

    public bool CanUseObject(GameObject obj)
    {
        return coolDownTimer.IsCoolDownCompleteForObject(obj);
    }

    public void InitBedSeatData(int seat, bool showTimer, bool enterOnCollision)
    {
        bedData.seat = seat;
        bedData.showTimer = showTimer;
        bedData.enterOnCollision = enterOnCollision;
    }

    public void Sleep()
    {
        isSleeping = true;
        jumpState = JumpState.Grounded;
    }

    /// <summary>
    /// Called every frame of a jump. Each jump starts at its beginning, moves along World.Parabola
    /// as jumpTime runs to 1, then stands exactly on to and calls onLanded once.
    /// </summary>
    public void PerformJump(Vector3 from, Vector3 to, Action onLanded)
    {
        if (!jumping)
        {
            jumping = true;
            jumpTime = 0f;
            jumpState = JumpState.InAir;
        }
        jumpTime += Time.deltaTime * jumpSpeed;
        if (jumpTime < 1f)
        {
            transform.position = World.Parabola(from, to, jumpHeight, jumpTime);
            return;
        }
        transform.position = to;
        jumping = false;
        jumpState = JumpState.Grounded;
        onLanded();
    }

    /// <summary>
    /// Eye and tongue animations go on the emotion track, the rest on the movement track;
    /// useAlternate picks the other one. queue plays it after the track's current entry.
    /// </summary>
    public TrackEntry PlayAnimation(Animations anim, bool loop, Direction direction = Direction.Neutral, bool queue = false, bool useAlternate = false)
    {
        bool emotion = anim == Animations.EyesClose || anim == Animations.TongueOut || anim == Animations.TongueEyes || anim == Animations.ClickEmotions;
        AnimTrack track = emotion != useAlternate ? baseAnimList.TrackEmotion : baseAnimList.TrackMovement;
        animController.Face(direction);
        string name = anim.ToString().FirstLetterLowercase();
        return queue ? track.Add(name, loop, 0f) : track.Set(name, loop);
    }

    public void EnableRotation()
    {
        rb.freezeRotation = false;
    }

    public void DisableRotation()
    {
        rb.freezeRotation = true;
    }

    /// <summary>
    /// While on, an animal in the air that comes down to the floor walks again.
    /// </summary>
    public void ToggleGroundedOnFalling(bool _toggle)
    {
        groundedOnFalling = _toggle;
    }
}
