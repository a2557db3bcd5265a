/*
 * Drives a ride as a state machine from Update. OnTriggerEnter or a direct BeginEquip moves it to
 * Equipping, and the jump's callback EndEquip moves it to Equipped. EquipedUpdate's timer moves it
 * to Removing through BeginRemove, and the return jump's callback EndRemove brings it back to
 * Removed. The animal, its GameObject and standPos are shared by these steps and are cleared only
 * in EndRemove. The animal's physics and behaviour, and the toy's hover collider, stay off for the
 * whole ride.
 */
using UnityEngine;

/// <summary>
/// A ride: an animal that touches the free toy jumps onto toySnapPosition, rides until
/// EquipedUpdate ends it, jumps back to where it stood and walks again. The toys override the steps.
/// </summary>
public class ToyBase : MonoBehaviour, ITouchable
{
    public ToyState state;
    public EquipType equipType;
    public float equipedTimer;
    public float timeInToy = 5f;
    public int clickCounter;
    public HoverFeedback hoverFeedback;
    public Transform toySnapPosition;
    public BaseAnimalBehaviour animal;
    public GameObject animalGameObject;
    public Animator animator;
    public Collider toyCollider;
    public AnimationController animController;

    /// <summary>
    /// Where the animal stood when the ride began: the first jump's start and the last jump's end.
    /// </summary>
    private Vector3 standPos;
    /// <summary>
    /// Taken at BeginRemove, since the animal rides parented to the toy and may have moved.
    /// </summary>
    private Vector3 removeFrom;

    public virtual void Awake()
    {
    }

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
        if (animal == null)
        {
            return;
        }
        switch (state)
        {
            case ToyState.Equipping:
                // Called every frame while Equipping; EndEquip is the jump's completion callback.
                animal.PerformJump(standPos, toySnapPosition.position, EndEquip);
                break;
            case ToyState.Equipped:
                EquipedUpdate();
                break;
            case ToyState.Removing:
                animal.PerformJump(removeFrom, standPos, EndRemove);
                break;
        }
    }

    /// <summary>
    /// Refuses, as the bed does, busy, swiped, dragged or cooling-down animals.
    /// </summary>
    public void OnTriggerEnter(Collider other)
    {
        BaseAnimalBehaviour a = other.GetComponent<BaseAnimalBehaviour>();
        // Only a free toy, one in Removed, takes an animal.
        if (a == null || state != ToyState.Removed)
        {
            return;
        }
        if (a.State == AnimalState.WaitingForFood || a.State == AnimalState.InToy)
        {
            return;
        }
        if (a.interact_type == InteractionTypes.StrongSwipe || a.State == AnimalState.Dragging)
        {
            return;
        }
        if (!a.coolDownTimer.IsCoolDownCompleteForObject(gameObject))
        {
            return;
        }
        equipType = EquipType.Normal;
        BeginEquip(other.gameObject);
    }

    public virtual void BeginEquip(GameObject obj)
    {
        animalGameObject = obj;
        animal = obj.GetComponent<BaseAnimalBehaviour>();
        state = ToyState.Equipping;
        standPos = obj.transform.position;
        animal.SetState(AnimalState.InToy);
        // Kinematic with no gravity, so physics leaves the jump path alone.
        animal.rb.isKinematic = true;
        animal.rb.useGravity = false;
        animal.enabled = false;
        hoverFeedback.canHover = false;
        hoverFeedback.GetComponent<Collider2D>().enabled = false;
    }

    public virtual void EndEquip()
    {
        state = ToyState.Equipped;
        equipedTimer = 0f;
        // Because world position is kept, the animal stays where it landed and then moves with the
        // toy.
        animalGameObject.transform.SetParent(transform, true);
    }

    public virtual void EquipedUpdate()
    {
        equipedTimer += Time.deltaTime;
        // With timeInToy 5, the return starts on the first frame that brings the summed deltaTime
        // to 5 seconds.
        if (equipedTimer >= timeInToy)
        {
            BeginRemove();
        }
    }

    public virtual void BeginRemove()
    {
        state = ToyState.Removing;
        removeFrom = animalGameObject.transform.position;
    }

    public virtual void EndRemove()
    {
        hoverFeedback.canHover = true;
        hoverFeedback.GetComponent<Collider2D>().enabled = true;
        state = ToyState.Removed;
        animalGameObject.transform.SetParent(World.instance.gameParent, true);
        animal.enabled = true;
        animal.SetState(AnimalState.Walking);
        // This cooldown makes OnTriggerEnter refuse the same animal for this toy until the
        // cooldown is complete.
        animal.coolDownTimer.StartTimer(gameObject);
        animal.sphereCollider.enabled = true;
        animal.rb.useGravity = true;
        animal.rb.isKinematic = false;
        // With animal null, Update returns at once until the next BeginEquip.
        animalGameObject = null;
        animal = null;
    }

    public virtual void OnTouch(TutoTouch _touch)
    {
    }

    public virtual void BeginToyAnimation()
    {
    }

    public virtual void StopToyAnimation()
    {
    }
}
