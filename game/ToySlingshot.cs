/*
 * Launches a seated animal from a slingshot. A touch on a loaded slingshot starts dragging and a
 * looping pull sound. Each equipped frame, the cup then follows the touch and the animal is pinned
 * to it, and releasing the touch fires. EndRemove performs the launch: it frees the animal into
 * the game world with physics on, clears the toy's references and applies a force toward the rope
 * center. When not dragging, the cup moves back to its resting point and turns to face the rope
 * center.
 */
using UnityEngine;

public class ToySlingshot : ToyBase
{
	[Header("SlingShot")]
	public float shootForceMultiplier;

	public GameObject shootFx;

	public Transform restingPos;

	public Transform ropeCenter;

	public Transform cup;

	public float moveBackSpeed;

	public float maxForce;

	public AudioClip load;

	public AudioClip pull;

	public AudioClip shoot;

	private AudioSource src;

	private TutoTouch touch;

	private bool dragging;

	public override void EndRemove()
	{
		if (shootFx != null)
		{
			Object.Instantiate(shootFx, toySnapPosition);
		}
		hoverFeedback.canHover = true;
		hoverFeedback.GetComponent<Collider2D>().enabled = true;
		state = ToyState.Removed;
		animal = animalGameObject.GetComponent<BaseAnimalBehaviour>();
		animalGameObject.transform.SetParent(World.instance.gameParent, worldPositionStays: true);
		animalGameObject.transform.eulerAngles = Vector3.zero;
		animal.SetState(AnimalState.MidAir);
		animal.enabled = true;
		animal.coolDownTimer.StartTimer(gameObject);
		animalGameObject.GetComponent<SphereCollider>().enabled = true;
		animal.sphereCollider.isTrigger = false;
		Rigidbody body = animalGameObject.GetComponent<Rigidbody>();
		body.useGravity = true;
		body.isKinematic = false;
		body.drag = 0f;
		animal.ToggleGroundedOnFalling(_toggle: true);
		// The references are cleared before ShootAnimal, so the launch uses the rigidbody fetched
		// above.
		animalGameObject = null;
		animal = null;
		ShootAnimal(body);
		src.Stop();
		// Stops the pull loop started in OnTouch and destroys its source.
		Object.Destroy(src.gameObject);
	}

	/// <summary>
	/// Empty, so a call to BeginRemove does nothing. The launch goes through EndRemove, called on
	/// release in EquipedUpdate.
	/// </summary>
	public override void BeginRemove()
	{
	}

	public override void BeginEquip(GameObject obj)
	{
		base.BeginEquip(obj);
		animalGameObject.transform.SetParent(transform, worldPositionStays: true);
	}

	public override void EndEquip()
	{
		base.EndEquip();
		SoundController.instance.PlaySound(load, loop: false, transform.position.x);
		animal.sphereCollider.isTrigger = true;
	}

	public override void OnTouch(TutoTouch _touch)
	{
		base.OnTouch(_touch);
		// Touches made while the camera is being dragged are ignored, so panning the camera cannot
		// load a shot.
		if (animal != null && !InputManager.instance.camMov.dragging)
		{
			touch = _touch;
			dragging = true;
			src = SoundController.instance.PlayLoopSound(pull, loop: true, transform.position.x);
		}
	}

	public override void Update()
	{
		base.Update();
		if (!dragging)
		{
			MoveCupToRestingPos();
		}
	}

	public override void EquipedUpdate()
	{
		base.EquipedUpdate();
		if (dragging)
		{
			if (touch.touch.phase == TouchPhase.Ended)
			{
				dragging = false;
				EndRemove();
			}
			else
			{
				SetCupPositionAndRotation(touch.pos);
				animalGameObject.transform.position = toySnapPosition.position;
				animalGameObject.transform.rotation = toySnapPosition.rotation;
			}
		}
	}

	private void SetCupPositionAndRotation(Vector3 pos)
	{
		cup.position = new Vector3(pos.x, pos.y, cup.position.z);
		Vector3 offset = cup.position - ropeCenter.position;
		// A cup straight below the rope center gives -90, plus 90, so the rotation is 0.
		float angle = Mathf.Atan2(offset.y, offset.x) * Mathf.Rad2Deg;
		cup.rotation = Quaternion.Euler(0f, 0f, angle + 90f);
	}

	private void MoveCupToRestingPos()
	{
		cup.position = Vector3.MoveTowards(cup.position, new Vector3(restingPos.position.x, restingPos.position.y, cup.position.z), moveBackSpeed * Time.deltaTime);
		Vector3 offset = cup.position - ropeCenter.position;
		float angle = Mathf.Atan2(offset.y, offset.x) * Mathf.Rad2Deg;
		cup.rotation = Quaternion.Euler(0f, 0f, angle + 90f);
	}

	private void ShootAnimal(Rigidbody rb)
	{
		SoundController.instance.PlaySound(shoot, loop: false, transform.position.x);
		Vector3 direction = ropeCenter.position - cup.position;
		// The force is the unnormalized cup-to-rope vector multiplied by the clamped pull, so it
		// grows with the square of the distance until the clamp applies. For example, a pull of 2
		// with multiplier 3 and maxForce 10 gives 2 × 6 = 12.
		rb.AddForce(direction * Mathf.Clamp(Vector3.Distance(cup.position, ropeCenter.position) * shootForceMultiplier, 0f, maxForce));
	}
}
