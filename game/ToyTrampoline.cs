/*
 * Bounces a seated animal in place on the trampoline. Each equipped frame advances a parabolic
 * jump from and back to the snap point, and each landing starts the next jump. A touch picks a
 * random bonus that the next jump applies as extra height and rotation. A bonus resets
 * jumpCounter, and the animal is removed once jumpCounter reaches jumpCount. A Rotate180 jump ends
 * upside down, so the following jump is forced to another Rotate180 that starts from -180 and
 * turns the animal upright.
 */
using System.Collections.Generic;
using UnityEngine;

public class ToyTrampoline : ToyBase
{
	public int jumpCount = 5;

	public float trampolineJumpSpeed = 1.5f;

	public float trampolineJumpHeight = 1.5f;

	private float bonusJumpHeight = 1f;

	private float finalJumpHeight;

	private float bonusRotation;

	private float currentRotation;

	private float jumpAnimPhase;

	private int jumpCounter;

	public AnimationClip trampolineAnimation;

	private BonusAction bonusAction;

	private bool rotate;

	public List<KeyValuePair<BonusAction, int>> bonusPairs;

	private BonusAction prevBonusAction;

	public override void Awake()
	{
		base.Awake();
		bonusPairs = new List<KeyValuePair<BonusAction, int>>();
		bonusPairs.Add(new KeyValuePair<BonusAction, int>(BonusAction.Rotate180, 180));
		bonusPairs.Add(new KeyValuePair<BonusAction, int>(BonusAction.Rotate360, 360));
		bonusPairs.Add(new KeyValuePair<BonusAction, int>(BonusAction.RotateNegative360, -360));
		bonusPairs.Add(new KeyValuePair<BonusAction, int>(BonusAction.Rotate720, 720));
		bonusAction = BonusAction.None;
	}

	public bool AnimateJump(Vector3 _startPos, Vector3 _endPos)
	{
		jumpAnimPhase += Time.deltaTime * trampolineJumpSpeed;
		animalGameObject.transform.position = World.Parabola(_startPos, _endPos, finalJumpHeight, jumpAnimPhase) + Vector3.up * 0.6f;
		if (rotate)
		{
			// The target angle runs from currentRotation to currentRotation + bonusRotation as the
			// phase goes from 0 to 1. The Slerp weight of phase × 2 reaches 1 at phase 0.5, so
			// from mid-jump the body sits exactly on the target.
			Quaternion targetRotation = Quaternion.Euler(new Vector3(0f, 0f, jumpAnimPhase * bonusRotation + currentRotation));
			animal.transform.rotation = Quaternion.Slerp(animal.transform.rotation, targetRotation, jumpAnimPhase * 2f);
		}
		// Snapping to the end point keeps a frame that overshoots phase 1 from leaving any offset.
		if (jumpAnimPhase >= 1f)
		{
			animalGameObject.transform.position = _endPos + Vector3.up * 0.6f;
			return true;
		}
		return false;
	}

	public override void EndEquip()
	{
		base.EndEquip();
		Physics.IgnoreCollision(animal.sphereCollider, toyCollider, true);
		animalGameObject.GetComponent<SphereCollider>().enabled = true;
		animal.baseAnimList.TrackMovement.setTimeScale(2f);
		animal.baseAnimList.TrackEmotion.setTimeScale(2f);
		animal.transform.position += transform.up * 0.6f;
		animal.transform.GetChild(0).localPosition = Vector3.up * -0.6f;
		StartJump();
	}

	private void StartJump()
	{
		SoundController.instance.PlaySound(Sounds.TrampolineHit, 1f, loop: true, transform.position.x);
		finalJumpHeight = trampolineJumpHeight;
		rotate = false;
		currentRotation = 0f;
		if (prevBonusAction == BonusAction.Rotate180)
		{
			currentRotation = -180f;
			bonusAction = BonusAction.Rotate180;
		}
		// With no matching key, bonusRotation keeps its last value. It is only used when a bonus
		// sets rotate.
		foreach (KeyValuePair<BonusAction, int> bonusPair in bonusPairs)
		{
			if (bonusAction == bonusPair.Key)
			{
				bonusRotation = bonusPair.Value;
			}
		}
		if (bonusAction != BonusAction.None)
		{
			SoundController.instance.PlaySound(Sounds.AnimalYaaYY, 1f, loop: true, animal.transform.position.x);
			if (prevBonusAction == BonusAction.Rotate180)
			{
				prevBonusAction = BonusAction.None;
			}
			else
			{
				prevBonusAction = bonusAction;
			}
			animal.EnableRotation();
			finalJumpHeight += bonusJumpHeight;
			bonusAction = BonusAction.None;
			rotate = true;
			jumpCounter = 0;
		}
		if (animator != null && trampolineAnimation != null)
		{
			animator.Play(trampolineAnimation.name);
		}
		animal.PlayAnimation(Animations.Squat, loop: false);
		animal.PlayAnimation(Animations.InTheAir, loop: true, Direction.Neutral, useAlternate: true);
		if (jumpCounter >= jumpCount)
		{
			BeginRemove();
			jumpCounter = 0;
		}
		jumpCounter++;
	}

	public override void BeginRemove()
	{
		base.BeginRemove();
		jumpAnimPhase = 0f;
		animal.transform.position -= transform.up * 0.6f;
		animal.transform.GetChild(0).localPosition = Vector3.zero;
		animal.DisableRotation();
	}

	public override void EndRemove()
	{
		Physics.IgnoreCollision(animal.sphereCollider, toyCollider, false);
		base.EndRemove();
	}

	public override void EquipedUpdate()
	{
		if (AnimateJump(toySnapPosition.transform.position, toySnapPosition.transform.position))
		{
			jumpAnimPhase = 0f;
			StartJump();
			// This uses the rotate flag of the jump that has just started: before a plain jump the
			// animal is set upright, and before a bonus jump its rotation is kept.
			if (!rotate)
			{
				animalGameObject.transform.rotation = Quaternion.identity;
			}
		}
	}

	public override void OnTouch(TutoTouch _touch)
	{
		base.OnTouch(_touch);
		// The integer Random.Range excludes 4, so this casts a value from 0 to 3 to BonusAction.
		bonusAction = (BonusAction)Random.Range(0, 4);
	}
}
