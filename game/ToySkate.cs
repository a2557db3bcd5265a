/*
 * Puts an animal on a skateboard toy. When equipping ends, it starts the board animation, a
 * looping ride sound and the animal's animations. Awake saves the board's starting position and
 * rotation, and they are restored when removal begins. A touch while equipped switches the equip
 * type to Force.
 */
using UnityEngine;

public class ToySkate : ToyBase
{
	[Header("Skateboard")]
	public Transform skateboard;

	public Vector3 skateStartPos;

	public Quaternion skateStartRot;

	public override void Awake()
	{
		skateStartPos = skateboard.position;
		skateStartRot = skateboard.rotation;
		base.Awake();
	}

	public override void BeginToyAnimation()
	{
		if (animator != null)
		{
			animator.Play("SkateboardAnim");
		}
		SoundController.instance.PlaySound(Sounds.SkateboardRide, 1f, loop: true, transform.position.x);
	}

	public override void StopToyAnimation()
	{
		skateboard.position = skateStartPos;
		skateboard.rotation = skateStartRot;
	}

	public override void OnTouch(TutoTouch _touch)
	{
		base.OnTouch(_touch);
		if (state == ToyState.Equipped)
		{
			equipType = EquipType.Force;
		}
	}

	public override void EndEquip()
	{
		base.EndEquip();
		// The animal's sphere collider stays off for the whole ride and is switched back on only
		// in EndRemove.
		animal.sphereCollider.enabled = false;
		BeginToyAnimation();
		BeginAnimalAnimation();
	}

	public void BeginAnimalAnimation()
	{
		animal.PlayAnimation(Animations.TongueOut, loop: true, Direction.Neutral);
		animal.PlayAnimation(Animations.Idle, loop: true, Direction.Right);
	}

	public override void EndRemove()
	{
		animal.sphereCollider.enabled = true;
		base.EndRemove();
	}

	public override void BeginRemove()
	{
		base.BeginRemove();
		StopToyAnimation();
	}
}
