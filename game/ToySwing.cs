using UnityEngine;

public class ToySwing : ToyBase
{
	[Header("Swing")]
	public float maxAngles = 30f;

	public float timeToReachPeak = 1f;

	public int minTimes;

	public int maxTimes;

	public Transform swingPivot;

	public AudioClip[] swingSounds;

	private float timer;

	private float swingTime;

	private float quarter;

	private bool reachedPeak;

	public override void Awake()
	{
		// A quarter is π/2, the phase from rest to the first peak.
		quarter = Mathf.PI / 2f;
		base.Awake();
	}

	public override void BeginEquip(GameObject obj)
	{
		timer = 0f;
		state = ToyState.Equipping;
		// The integer Random.Range excludes maxTimes. With 2 swings this gives 2·4·1.5708 +
		// 1.5708 ≈ 14.14, in phase units, whatever timeToReachPeak is.
		swingTime = Random.Range(minTimes, maxTimes) * 4 * quarter + quarter;
		timeInToy = swingTime;
		base.BeginEquip(obj);
		reachedPeak = false;
	}

	public override void BeginRemove()
	{
		base.BeginRemove();
		swingPivot.rotation = Quaternion.identity;
	}

	public override void EndEquip()
	{
		base.EndEquip();
		animal.PlayAnimation(Animations.Idle, loop: true, Direction.Right, false, true);
	}

	public override void EquipedUpdate()
	{
		if (timer >= swingTime)
		{
			if (state == ToyState.Equipped)
			{
				BeginRemove();
			}
		}
		else
		{
			// The phase advances a quarter every timeToReachPeak seconds.
			timer += quarter * Time.deltaTime / timeToReachPeak;
			Swing();
		}
		if (animalGameObject != null)
		{
			animalGameObject.transform.position = toySnapPosition.position;
			animalGameObject.transform.eulerAngles = toySnapPosition.eulerAngles;
		}
	}

	private void Swing()
	{
		float z = Mathf.Sin(timer) * maxAngles;
		// This fires only on a frame whose rounded angle equals the rounded peak. reachedPeak
		// alternates, so the emotion plays at +peak and the sound at -peak.
		if (!reachedPeak && Mathf.RoundToInt(z) == Mathf.RoundToInt(maxAngles))
		{
			animal.PlayAnimation(Animations.ClickEmotions, loop: false, Direction.Right);
			animal.PlayAnimation(Animations.Idle, loop: true, Direction.Right, true, true);
			reachedPeak = true;
		}
		else if (reachedPeak && Mathf.RoundToInt(z) == Mathf.RoundToInt(-maxAngles))
		{
			reachedPeak = false;
			SoundController.instance.PlaySound(swingSounds, loop: false, transform.position.x);
		}
		swingPivot.rotation = Quaternion.Euler(0f, 0f, z);
	}
}
