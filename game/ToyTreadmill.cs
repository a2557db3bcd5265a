/*
 * Runs an animal on a treadmill whose speed rises with touches until the animal is flung off. A
 * touch while equipped switches a Normal ride to Force and then calls IncreaseSpeed, which steps
 * the belt and animal animations through six stages. A touch after the top stage throws the animal
 * through RemoveWithForce. A Normal ride leaves once equipedTimer passes timeInToy. A Force ride
 * leaves only after a run loop ends with the timer expired, because BeginRemove refuses while
 * canRemove is false. Each speed step zeroes equipedTimer, so every touch extends the ride.
 */
using System;
using Spine.Unity;
using UnityEngine;

public class ToyTreadmill : ToyBase
{
	[Header("Treadmill")]
	private AnimationListTreadmill animList;

	public int clickLimit = 4;

	private bool isMaxSpeed;

	private bool canRemove;

	public ParticleSystem smoke;

	private ParticleSystem smokeObj;

	private AudioSource treadmillIdle;

	private AudioSource preLoop;

	public override void Awake()
	{
		base.Awake();
		clickCounter = 0;
		isMaxSpeed = false;
	}

	public override void Start()
	{
		base.Start();
		animList = GetComponent<AnimationListTreadmill>();
		animList.skeleton.Initialize(false);
		animController = animList.Init();
		StopToyAnimation();
	}

	public override void BeginEquip(GameObject obj)
	{
		base.BeginEquip(obj);
		animal.sphereCollider.enabled = false;
		if (equipType == EquipType.Force)
		{
			// A Force entry starts a looping pre-loop sound, which BeginToyAnimation stops when
			// the run begins.
			preLoop = SoundController.instance.PlaySound(Sounds.TreadmillPreLoop, 1f, loop: true, transform.position.x);
		}
	}

	public override void EndEquip()
	{
		base.EndEquip();
		if (equipType == EquipType.Force)
		{
			clickCounter = 0;
			isMaxSpeed = false;
			BeginToyAnimation();
			BeginAnimalAnimation();
			IncreaseSpeed();
		}
		// Every ride starts unable to leave until EquipedUpdate or the end of a run loop allows
		// it.
		canRemove = false;
	}

	public override void EndRemove()
	{
		animal.sphereCollider.enabled = true;
		base.EndRemove();
		StopToyAnimation();
	}

	public override void BeginToyAnimation()
	{
		animController.PlayAnimation(animList.runs.SpecificAnim(0), loop: true, Direction.Neutral);
		animList.TrackMovement.setTimeScale(1f);
		// At the end of each loop, removal is allowed once the stay timer has expired, so a forced
		// ride leaves only at a loop boundary. The handler is added once, however often this runs.
		animController.skeletonAnimation.AnimationState.Complete -= OnRunLoopComplete;
		animController.skeletonAnimation.AnimationState.Complete += OnRunLoopComplete;
		animList.TrackMovement.setTimeScale(1f);
		if (preLoop != null)
		{
			preLoop.Stop();
		}
		treadmillIdle = SoundController.instance.PlayLoopSound(Sounds.TreadmillRun, loop: true, transform.position.x);
	}

	private void OnRunLoopComplete(Spine.TrackEntry trackEntry)
	{
		if (equipedTimer >= timeInToy)
		{
			canRemove = true;
		}
	}

	private void BeginAnimalAnimation()
	{
		Spine.TrackEntry trackEntry = animal.PlayAnimation(Animations.TreadmillRun, loop: true, Direction.Right);
		trackEntry.TimeScale = 0.75f;
	}

	public override void StopToyAnimation()
	{
		animController.PlayAnimation(animList.idles.RandomAnim(), loop: true, Direction.Neutral);
	}

	public override void BeginRemove()
	{
		if (!canRemove)
		{
			// Returning early keeps the animal aboard. EquipedUpdate calls this every frame once
			// the timer has expired, so a Force ride leaves on the first frame after a loop end
			// sets canRemove.
			return;
		}
		SoundController.instance.StopLoopSound(Sounds.TreadmillRun);
		base.BeginRemove();
		if (smokeObj != null)
		{
			smokeObj.Stop();
			smokeObj.GetComponent<DestroyTimer>().DestroyIn(1f);
		}
		animal.baseAnimList.TrackMovement.setTimeScale(1f);
		StopToyAnimation();
		clickCounter = 0;
		equipedTimer = 0f;
	}

	public override void EquipedUpdate()
	{
		equipedTimer += Time.deltaTime;
		if (equipedTimer >= timeInToy)
		{
			if (equipType == EquipType.Normal)
			{
				canRemove = true;
			}
			BeginRemove();
		}
	}

	public override void OnTouch(TutoTouch _touch)
	{
		base.OnTouch(_touch);
		if (state == ToyState.Equipped)
		{
			if (equipType == EquipType.Normal)
			{
				clickCounter = 0;
				isMaxSpeed = false;
				BeginToyAnimation();
				BeginAnimalAnimation();
				equipedTimer = 0f;
				equipType = EquipType.Force;
			}
			// Pitch rises by a tenth for each counted click. For example, at clickCounter 3 both
			// the turn-on sound and the running loop play at pitch 1.3.
			float pitchIncrease = clickCounter / 10f;
			SoundController.instance.PlaySoundCustomPitch(Sounds.TreadmillTurnOn, 1f + pitchIncrease);
			if (treadmillIdle != null)
			{
				treadmillIdle.pitch = 1f + pitchIncrease;
			}
			IncreaseSpeed();
		}
	}

	/// <summary>
	/// Bypasses the base removal. It restores hover, the animal's physics and its parent itself,
	/// launches the animal with a fixed velocity change, and marks the toy Removed at once.
	/// </summary>
	private void RemoveWithForce()
	{
		hoverFeedback.canHover = true;
		hoverFeedback.GetComponent<Collider2D>().enabled = true;
		animalGameObject.GetComponent<BaseAnimalBehaviour>().enabled = true;
		animalGameObject.transform.SetParent(World.instance.gameParent, worldPositionStays: true);
		animalGameObject.GetComponent<SphereCollider>().enabled = true;
		animal.rb.isKinematic = false;
		animal.rb.useGravity = true;
		animal.rb.freezeRotation = true;
		// VelocityChange ignores mass, so (-9, 6.6, -2.4) is added to the animal's velocity.
		animal.rb.AddForce(new Vector3(-1.5f, 1.1f, -0.4f) * 6f, ForceMode.VelocityChange);
		// Without a third argument this turns collisions off, so the flung animal passes through
		// the treadmill.
		Physics.IgnoreCollision(animal.sphereCollider, toyCollider);
		state = ToyState.Removed;
		animal.baseAnimList.TrackMovement.setTimeScale(1f);
		StopToyAnimation();
		animal.PlayAnimation(Animations.EyesClose, loop: false);
		animal.PlayAnimation(Animations.InTheAir, loop: true);
		clickCounter = 0;
		isMaxSpeed = false;
		if (smokeObj != null)
		{
			smokeObj.Stop();
			smokeObj.GetComponent<DestroyTimer>().DestroyIn(1f);
		}
		SoundController.instance.PlaySound(Sounds.TreadmillBreakdown, 1f, loop: false, transform.position.x);
		SoundController.instance.StopLoopSound(Sounds.TreadmillRun);
		// After 0.6 s the emotion track is cleared and the animal is set upright and dizzy. The
		// treadmill is free at once, so the delay keeps the flung animal, not the next rider.
		BaseAnimalBehaviour flung = animal;
		StartCoroutine(DelayAction(0.6f, delegate
		{
			flung.animController.ResetTrack(flung.baseAnimList.TrackEmotion);
			flung.DisableRotation();
			flung.transform.rotation = Quaternion.identity;
			flung.SetState(AnimalState.Dizzy);
		}));
	}

	private System.Collections.IEnumerator DelayAction(float timer, Action action)
	{
		yield return new WaitForSeconds(timer);
		action?.Invoke();
	}

	private void IncreaseSpeed()
	{
		clickCounter++;
		// The counter still rises when the animation list is missing, but no speed change or
		// removal follows.
		if (animList == null || animList.TrackMovement == null)
		{
			return;
		}
		equipedTimer = 0f;
		// This is checked before the switch, so the touch after stage 6 flings the animal instead
		// of adding another stage.
		if (isMaxSpeed)
		{
			RemoveWithForce();
			return;
		}
		// Stages 1 to 4 set the animal's movement time scale to 1, 1.25, 1.5 and 1.75. Stages 5
		// and 6 only change the belt animation, and stage 6 also spawns smoke and marks the top
		// speed.
		switch (clickCounter)
		{
		case 1:
			animal.baseAnimList.TrackMovement.setTimeScale(1f);
			animController.AddToPlaySequence(animList.runs.SpecificAnim(0), true, 0f);
			break;
		case 2:
			animController.AddToPlaySequence(animList.runs.SpecificAnim(1), true, 0f);
			animal.baseAnimList.TrackMovement.setTimeScale(1.25f);
			animal.PlayAnimation(Animations.TongueOut, loop: true);
			break;
		case 3:
			animController.AddToPlaySequence(animList.runs.SpecificAnim(2), true, 0f);
			animal.baseAnimList.TrackMovement.setTimeScale(1.5f);
			animal.PlayAnimation(Animations.TreadmillRun, loop: true);
			break;
		case 4:
			animController.AddToPlaySequence(animList.runs.SpecificAnim(3), true, 0f);
			animal.baseAnimList.TrackMovement.setTimeScale(1.75f);
			animal.PlayAnimation(Animations.TongueEyes, loop: true);
			break;
		case 5:
			animController.AddToPlaySequence(animList.runs.SpecificAnim(4), true, 0f);
			break;
		case 6:
			animController.AddToPlaySequence(animList.runs.SpecificAnim(5), true, 0f);
			isMaxSpeed = true;
			smokeObj = UnityEngine.Object.Instantiate(smoke, transform);
			Vector3 position = smokeObj.transform.position;
			// The smoke stays a child of the treadmill but is moved to z 1 and 0.35 above its
			// spawn point.
			position.z = 1f;
			position.y += 0.35f;
			smokeObj.transform.position = position;
			break;
		}
	}
}
