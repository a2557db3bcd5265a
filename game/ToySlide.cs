/*
 * Slides an animal down the toy. Equipping resets the snap pivot to the pose saved in Start, and
 * ending equip plays the slide animations and a looping sound. Each equipped frame counts up to
 * slideFor seconds and then removes the animal, while pinning it to toySnapPosition. Removal skips
 * any transition: it sets the state to Removing and calls EndRemove at once.
 */
using UnityEngine;

public class ToySlide : ToyBase
{
	public float slideFor = 1f;

	[SerializeField]
	private Transform toySnapPivot;

	private Vector3 toySnapInitialLocalPosition;

	private Vector3 toySnapInitialLocalEulerAngles;

	private float timer;

	public override void Awake()
	{
		base.Awake();
	}

	public override void Start()
	{
		base.Start();
		// Saved after base setup so that BeginEquip can put the pivot back into this pose on every
		// ride.
		toySnapInitialLocalPosition = toySnapPivot.localPosition;
		toySnapInitialLocalEulerAngles = toySnapPivot.localEulerAngles;
	}

	public override void EndRemove()
	{
		base.EndRemove();
	}

	public override void BeginRemove()
	{
		state = ToyState.Removing;
		EndRemove();
	}

	public override void BeginEquip(GameObject obj)
	{
		timer = 0f;
		state = ToyState.Equipping;
		toySnapPivot.localPosition = toySnapInitialLocalPosition;
		toySnapPivot.localEulerAngles = toySnapInitialLocalEulerAngles;
		base.BeginEquip(obj);
	}

	public override void OnTouch(TutoTouch _touch)
	{
		base.OnTouch(_touch);
	}

	public override void EndEquip()
	{
		base.EndEquip();
		animal.PlayAnimation(Animations.Slide, loop: true, Direction.Neutral);
		animal.PlayAnimation(Animations.Idle, loop: false, Direction.Neutral, useAlternate: true);
		animator.Play("toy_slide_slideDown");
		state = ToyState.Equipped;
		SoundController.instance.PlaySound(Sounds.SlideDown, 0.7f, loop: true, transform.position.x);
	}

	public override void Update()
	{
		base.Update();
	}

	public override void EquipedUpdate()
	{
		if (timer >= slideFor)
		{
			// The state check keeps BeginRemove to a single call, because BeginRemove moves the
			// state away from Equipped.
			if (state == ToyState.Equipped)
			{
				BeginRemove();
			}
		}
		else
		{
			timer += Time.deltaTime;
		}
		if (animalGameObject != null)
		{
			animalGameObject.transform.position = toySnapPosition.position;
			animalGameObject.transform.eulerAngles = toySnapPosition.eulerAngles;
		}
	}
}
