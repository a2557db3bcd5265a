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

	/// <summary>
	/// Physics is handed back and the fields are cleared before ShootAnimal runs. ShootAnimal only
	/// uses the Rigidbody captured here.
	/// </summary>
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
		animalGameObject.transform.eulerAngles = new Vector3(0f, 0f, 0f);
		animal.SetState(AnimalState.MidAir);
		animal.enabled = true;
		animal.coolDownTimer.StartTimer(base.gameObject);
		animalGameObject.GetComponent<SphereCollider>().enabled = true;
		animal.sphereCollider.isTrigger = false;
		Rigidbody component = animalGameObject.GetComponent<Rigidbody>();
		component.useGravity = true;
		component.isKinematic = false;
		component.drag = 0f;
		animal.ToggleGroundedOnFalling(_toggle: true);
		animalGameObject = null;
		animal = null;
		ShootAnimal(component);
		// `src` is set only in OnTouch, and EndRemove is reached only from a drag that OnTouch
		// started.
		src.Stop();
		Object.Destroy(src.gameObject);
	}

	/// <summary>
	/// Left empty, so timed base removal does nothing here. Release happens only when the drag
	/// ends.
	/// </summary>
	public override void BeginRemove()
	{
	}

	public override void BeginEquip(GameObject obj)
	{
		base.BeginEquip(obj);
		// The animal is parented to the slingshot and keeps its world pose.
		animalGameObject.transform.SetParent(base.transform, worldPositionStays: true);
	}

	public override void EndEquip()
	{
		base.EndEquip();
		SoundController.instance.PlaySound(load, loop: false, base.transform.position.x);
		// The collider becomes a trigger while seated, and EndRemove turns it solid again.
		animal.sphereCollider.isTrigger = true;
	}

	public override void OnTouch(TutoTouch _touch)
	{
		base.OnTouch(_touch);
		// A drag starts only when an animal is seated and the camera is not being dragged.
		if (!(animal == null || InputManager.instance.camMov.dragging))
		{
			touch = _touch;
			dragging = true;
			src = SoundController.instance.PlayLoopSound(pull, loop: true, base.transform.position.x);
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
		Vector3 vector = cup.position - ropeCenter.position;
		// 57.29578 converts radians to degrees. A cup straight below the rope center gives -90,
		// plus 90, so the rotation is 0.
		float num = Mathf.Atan2(vector.y, vector.x) * 57.29578f;
		cup.rotation = Quaternion.Euler(0f, 0f, num + 90f);
	}

	private void MoveCupToRestingPos()
	{
		cup.position = Vector3.MoveTowards(cup.position, new Vector3(restingPos.position.x, restingPos.position.y, cup.position.z), moveBackSpeed * Time.deltaTime);
		Vector3 vector = cup.position - ropeCenter.position;
		float num = Mathf.Atan2(vector.y, vector.x) * 57.29578f;
		cup.rotation = Quaternion.Euler(0f, 0f, num + 90f);
	}

	private void ShootAnimal(Rigidbody rb)
	{
		SoundController.instance.PlaySound(shoot, loop: false, base.transform.position.x);
		Vector3 vector = ropeCenter.position - cup.position;
		// The direction runs from the cup to the rope center and is not normalized. At distance 2,
		// multiplier 3 and maxForce 5, the scale clamps to 5, so the force length is 10.
		rb.AddForce(vector * Mathf.Clamp(Vector3.Distance(cup.position, ropeCenter.position) * shootForceMultiplier, 0f, maxForce));
	}
}
