/*
 * Seats an animal on one end of a seesaw and passes touches on to the shared seesaw object. While
 * equipped, the animal is removed after it has spent timeInToy seconds with the seesaw tipped away
 * from this seat's side. Entering lifts the animal 0.6 units and moves its first child down by the
 * same amount; removal undoes both.
 */
using UnityEngine;

public class ToySeesawBase : ToyBase
{
	public ToySeesaw seesaw;

	public int side;

	public Collider2D colidableColl;

	public override void EquipedUpdate()
	{
		// The timer only advances while the seesaw is away from this side. It pauses rather than
		// resets when the seesaw tips back.
		if (seesaw.side != side)
		{
			equipedTimer += Time.deltaTime;
			if (equipedTimer >= timeInToy)
			{
				BeginRemove();
				equipedTimer = 0f;
			}
		}
	}

	public override void OnTouch(TutoTouch _touch)
	{
		seesaw.OnTouch(_touch);
	}

	public override void BeginEquip(GameObject obj)
	{
		base.BeginEquip(obj);
		animal.sphereCollider.enabled = false;
	}

	public override void EndEquip()
	{
		colidableColl.enabled = false;
		base.EndEquip();
		animal.transform.position += Vector3.up * 0.6f;
		animal.transform.GetChild(0).localPosition = Vector3.up * -0.6f;
		if (side > 0)
		{
			animal.PlayAnimation(Animations.SwingDirectional, loop: true, Direction.Left, false, true);
		}
		else
		{
			animal.PlayAnimation(Animations.SwingDirectional, loop: true, Direction.Right, false, true);
		}
	}

	public override void EndRemove()
	{
		animal.sphereCollider.enabled = true;
		base.EndRemove();
	}

	public override void BeginRemove()
	{
		colidableColl.enabled = true;
		base.BeginRemove();
		animal.transform.position -= Vector3.up * 0.6f;
		animal.transform.GetChild(0).localPosition = Vector3.zero;
	}
}
