/*
 * Runs a bed with several seats, each with its own timer, target position and animal slot, and
 * saves each seat's state. Start restores saved seats: expired ones release their animal with a
 * cooldown, and running ones put the animal back asleep in its seat. OnTriggerEnter gives an
 * eligible animal the first free seat, and BeginEquip parents it to the bed. Update then moves
 * each seated animal through its bed state: jump in, then FinalizeEquip saves it and starts the
 * timer; wait for the timer; jump back out, then FinalizeRemove frees the seat. Hover feedback is
 * on only while every seat is empty.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using CalneNor;

public class BedBehaviour : MonoBehaviour, ITouchable
{
    public HoverFeedback hoverFeedback;
    /// <summary>
    /// timers, animalPositions and animals are all indexed by seat, and the loops run to
    /// timers.Length, so the other two arrays need at least that many entries.
    /// </summary>
    public Timer[] timers;
    public Transform[] animalPositions;
    public float smoothTime = 0.1f;
    public BaseAnimalBehaviour[] animals;
    public int bedType;
    public float jumpHeight;
    /// <summary>
    /// Start point of each seat's jump, recorded per seat in BeginEquip and BeginRemove.
    /// </summary>
    private Dictionary<int, Vector3> startPos = new Dictionary<int, Vector3>();
    /// <summary>
    /// Sounds are not tied to seats: each removal stops the oldest one still in this list.
    /// </summary>
    private List<AudioSource> sleepingSources = new List<AudioSource>();


    // Use this for initialization
    void Start()
    {
        for (int i = 0; i < timers.Length; i++)
        {
            // Saved keys join "BedSeat", the seat index, a tag and bedType, so different bed types
            // keep separate records.
            if (SavedData.GetInt("BedSeat" + i + "Active" + bedType) == 1)
            {
                // The stored string is the timer's targetTime written by FinalizeEquip, parsed
                // back into a DateTime.
                DateTime time = DateTime.Parse(SavedData.GetString("BedSeat" + i + bedType));
                if (DateTime.Now > time)
                {
                    timers[i].Hide();
                    SavedData.SetInt("BedSeat" + i + "Active" + bedType, 0);
                    // A missing key yields -1, and the lookup may find no animal, which the null
                    // check then skips.
                    BaseAnimalBehaviour animal = World.instance.FindAnimalByID(SavedData.GetInt("BedSeat" + i + "Animal" + bedType, -1));
                    if (animal != null)
                    {
                        animal.selfSleep = SavedData.GetInt("BedSeat" + i + "Self" + bedType) == 1;
                        // The animal cannot re-enter this bed until the 60-unit cooldown for this
                        // object has run, as checked in OnTriggerEnter.
                        animal.coolDownTimer.StartTimer(this.gameObject, 60);
                        SavedData.SetInt("BedSeat" + i + "Animal" + bedType, -1);
                    }
                }
                else
                {
                    timers[i].Show();
                    timers[i].SetTime(time, true, "BedSeatStart" + i + bedType);
                    BaseAnimalBehaviour animal = World.instance.FindAnimalByID(SavedData.GetInt("BedSeat" + i + "Animal" + bedType, -1));
                    if (animal != null)
                    {
                        // The restored animal goes back to its own seat i, whose timer and keys
                        // were restored above.
                        animal.InitBedSeatData(i, true, false);
                        // BeginEquip reads bedData.seat, so InitBedSeatData must come first; all
                        // its guards still apply, and equipLoad marks the load path instead of
                        // Equipping.
                        BeginEquip(animal, true);
                        animal.PlayAnimation(Animations.Lay, true, Direction.Neutral, false, false);
                        animal.PlayAnimation(Animations.EyesClose, false, Direction.Neutral, false, false);
                        sleepingSources.Add(SoundController.instance.PlayLoopSound(Sounds.AnimalSleeping, true, animal.transform.position.x));
                        // The animal is then put straight on its seat with no jump; jumpTime is
                        // reset to 0 in FinalizeRemove.
                        animal.jumpTime = 1;
                        animal.transform.position = animalPositions[animal.bedSeat].position;
                    }
                }
            }
            else
            {
                timers[i].Hide();
            }
        }
        TryEnableHoverFeedback();
    }

    //on trigger enter a new animal can enter the bed
    public void OnTriggerEnter(Collider other)
    {
        BaseAnimalBehaviour animal = other.gameObject.GetComponent<BaseAnimalBehaviour>();
        if (animal == null)
        {
            return;
        }
        // Guards run cheapest-first; any failure leaves the animal untouched.
        if (animal.State == AnimalState.WaitingForFood || animal.State == AnimalState.InToy)
        {
            return;
        }
        if (animal.interact_type == InteractionTypes.StrongSwipe || animal.State == AnimalState.Dragging)
        {
            return;
        }
        if (!animal.coolDownTimer.IsCoolDownCompleteForObject(this.gameObject))
        {
            return;
        }
        // Takes the lowest free seat; if all are taken nothing happens, and if BeginEquip refuses,
        // the seat data set on the animal stays while the seat stays empty.
        for (int i = 0; i < timers.Length; i++)
        {
            if (IsSeatEmpty(i))
            {
                animal.InitBedSeatData(i, true, true);
                BeginEquip(animal);
                break;
            }
        }
    }

    public void BeginEquip(BaseAnimalBehaviour _animal, bool equipLoad = false)
    {
        if (_animal == null)
        {
            return;
        }
        if (!_animal.CanInteract())
        {
            return;
        }
        if (!_animal.CanUseObject(gameObject))
        {
            return;
        }
        // Refuses an animal already in a toy or bed, or still in another bed state, so one animal
        // never holds two seats.
        if (_animal.State == AnimalState.InToy || _animal.State == AnimalState.InBed || _animal.animalBedState != AnimalBedState.Empty)
        {
            return;
        }
        // Movement runs at double speed while in bed; FinalizeRemove puts it back to 1.
        _animal.baseAnimList.TrackMovement.setTimeScale(2);
        _animal.SetState(AnimalState.InBed);
        // The seat is claimed here, so IsSeatEmpty is false from now on, even during the jump.
        animals[_animal.bedData.seat] = _animal;
        _animal.bedSeat = _animal.bedData.seat;
        // As a trigger, the animal's collider is ignored by CollisionDetector, so it cannot set
        // off a bed entry again while seated.
        _animal.sphereCollider.isTrigger = true;
        _animal.beginPos = _animal.transform.position;
        // beginPos is where the animal lands on leaving: z is clamped to [-3, 2] and y follows
        // from z, so a z of 5 lands at z 2.
        _animal.beginPos = new Vector3(_animal.beginPos.x, _animal.beginPos.y, Mathf.Clamp(_animal.beginPos.z, -3.0f, 2.0f));
        _animal.beginPos.y = World.GetYFromZ(_animal.beginPos.z);
        // The jump in starts from the unclamped current position.
        startPos[_animal.bedSeat] = _animal.transform.position;
        // Passing true keeps the world position when reparenting.
        _animal.transform.SetParent(this.transform, true);
        if (!_animal.bedData.enterOnCollision)
        {
            _animal.jumpState = JumpState.InAir;
            _animal.trackEntry = _animal.PlayAnimation(Animations.InTheAir, true, Direction.Neutral, false, false);
        }
        _animal.animalBedState = equipLoad ? AnimalBedState.Equipping_Load : AnimalBedState.Equipping;
    }

    private void UpdateEquiped(BaseAnimalBehaviour _animal)
    {
        // Polled every frame from Update while Equipped.
        if (timers[_animal.bedSeat].IsDone())
        {
            timers[_animal.bedSeat].Hide();
            BeginRemove(_animal);
        }
    }

    private void BeginRemove(BaseAnimalBehaviour _animal)
    {
        startPos[_animal.bedSeat] = _animal.transform.position;
        // The cooldown starts here and again in FinalizeRemove.
        _animal.coolDownTimer.StartTimer(this.gameObject, 60);
        _animal.PlayAnimation(Animations.Neutral, false, Direction.Neutral, false, false);
        _animal.animalBedState = AnimalBedState.Removing;
        if (sleepingSources.Count > 0)
        {
            SoundController.instance.StopLoopSound(sleepingSources[0]);
            sleepingSources.RemoveAt(0);
        }
    }

    private void FinalizeEquip(BaseAnimalBehaviour _animal)
    {
        // Runs from the jump-in completion callback; the saved keys let Start restore this seat
        // later.
        _animal.Sleep();
        SavedData.SetInt("BedSeat" + _animal.bedSeat + "Self" + bedType, _animal.bedData.enterOnCollision ? 1 : 0);
        SavedData.SetInt("BedSeat" + _animal.bedSeat + "Active" + bedType, 1);
        SavedData.SetInt("BedSeat" + _animal.bedSeat + "Animal" + bedType, _animal.animalData.id);
        if (_animal.bedData.showTimer)
        {
            // The duration grows with the square of the animal count and is then raised to the
            // next ten: 3 animals give 9 and then 10, and 4 give 16 and then 20. An exact multiple
            // still goes up, so 10 animals give 100 and then 110.
            int time = World.instance.animals.Count * World.instance.animals.Count;
            time = (time - (time % 10)) + 10; //round up to the next ten
            if (time < 10)
            {
                time = 10;
            }
            timers[_animal.bedSeat].Show();
            timers[_animal.bedSeat].SetTime(TimeSpan.FromSeconds(time), false, "BedSeatStart" + _animal.bedSeat + bedType);
            // Saved as a string for DateTime.Parse in Start.
            SavedData.SetString("BedSeat" + _animal.bedSeat + bedType, timers[_animal.bedSeat].targetTime.ToString());
        }
        TryEnableHoverFeedback();
        sleepingSources.Add(SoundController.instance.PlayLoopSound(Sounds.AnimalSleeping, true, _animal.transform.position.x));
    }

    private void FinalizeRemove(BaseAnimalBehaviour _animal)
    {
        _animal.jumpTime = 0.0f;
        _animal.baseAnimList.TrackMovement.setTimeScale(1);
        _animal.coolDownTimer.StartTimer(this.gameObject, 60);
        _animal.SetState(AnimalState.Walking);
        // Ends bed mode: collider and physics come back, and the animal is reparented to the game
        // parent.
        _animal.sphereCollider.isTrigger = false;
        _animal.rb.isKinematic = false;
        _animal.transform.SetParent(World.instance.gameParent, true);
        _animal.animalBedState = AnimalBedState.Empty;
        timers[_animal.bedSeat].Hide();
        SavedData.SetInt("BedSeat" + _animal.bedSeat + "Active" + bedType, 0);
        // Frees the seat last, so TryEnableHoverFeedback sees it empty.
        animals[_animal.bedSeat] = null;
        TryEnableHoverFeedback();
    }

    public bool IsSeatEmpty(int seat)
    {
        return animals[seat] == null;
    }

    private void TryEnableHoverFeedback()
    {
        // Hover is allowed only while all seats are free.
        bool empty = true;
        for (int i = 0; i < timers.Length; i++)
        {
            if (!IsSeatEmpty(i))
            {
                empty = false;
                break;
            }
        }
        hoverFeedback.canHover = empty;
    }

    // Update is called once per frame
    void Update()
    {
        // FinalizeRemove sets an element of animals to null inside this loop; that is allowed
        // because foreach over an array does not detect element writes.
        foreach(BaseAnimalBehaviour _animal in animals)
        {
            if (_animal != null)
            {
                switch (_animal.animalBedState)
                {
                    case AnimalBedState.Equipping:
                        // PerformJump is called every frame with a completion callback; the
                        // callback sets the next state before finalizing, so the finalize step
                        // runs once.
                        _animal.PerformJump(startPos[_animal.bedSeat], animalPositions[_animal.bedSeat].position, () => { _animal.PlayAnimation(Animations.Lay, true, Direction.Neutral, false, false); _animal.PlayAnimation(Animations.EyesClose, false, Direction.Neutral, false, false); _animal.animalBedState = AnimalBedState.Equipped; FinalizeEquip(_animal); });
                        break;
                    case AnimalBedState.Equipped:
                        UpdateEquiped(_animal);
                        break;
                    case AnimalBedState.Removing:
                        // The jump out goes from the seat to the clamped beginPos saved in
                        // BeginEquip.
                        _animal.PerformJump(animalPositions[_animal.bedSeat].position, _animal.beginPos, () => { _animal.PlayAnimation(Animations.Lay, true, Direction.Neutral, false, false); _animal.PlayAnimation(Animations.EyesClose, false, Direction.Neutral, false, false); _animal.animalBedState = AnimalBedState.Removed; FinalizeRemove(_animal); });
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Touches on the bed need no action; the method exists for ITouchable.
    /// </summary>
    public void OnTouch(TutoTouch _touch)
    {

    }
}
