/*
 * Plays a volleyball rally between two seat toys. While both seats are equipped, Update makes the
 * animal on the current side jump in place. Early in each jump, the ball starts a new parabola
 * toward the other seat. Each finished jump flips the side and counts toward jumpCount, and
 * reaching jumpCount sets isOver. Once a seat is empty, isOver lets the ball move back to its
 * start height and resets the rally.
 */
using UnityEngine;

public class ToyVolleyBall : MonoBehaviour, ITouchable
{
	public int side;

	public bool isOver;

	public Transform ball;

	public ToyVolleyBallSeat[] seats;

	public float jumpHeight;

	public float offset;

	public float ballHeight;

	public int jumpCount;

	private float jumpTimer;

	private Vector3[] calculatedPositions;

	private int jumpCounter;

	private bool isSwitched;

	private float ballTimer;

	private bool startVolleyBall;

	private Vector3 ballStartPos;

	private int ballSide = 1;

	private void OnEnable()
	{
		// Seat positions are cached on enable, raised by jumpHeight + offset and placed on the
		// ball's z. The ball travels between entries 0 and 1.
		calculatedPositions = new Vector3[seats.Length];
		ballStartPos = ball.localPosition;
		for (int i = 0; i < seats.Length; i++)
		{
			Vector3 position = seats[i].toySnapPosition.position;
			calculatedPositions[i] = new Vector3(position.x, position.y + jumpHeight + offset, ball.position.z);
		}
	}

	public void OnTouch(TutoTouch touch)
	{
		if (isOver)
		{
			return;
		}
		jumpCounter = 0;
		for (int i = 0; i < 2; i++)
		{
			if (seats[i].state == ToyState.Equipped)
			{
				seats[i].equipedTimer = Random.Range(0f, 1f);
			}
		}
		for (int j = 0; j < 2; j++)
		{
			if (seats[j].state != ToyState.Equipped)
			{
				seats[j].hoverFeedback.hoverTouch = touch;
				break;
			}
		}
	}

	public void StopToyAnimation()
	{
		ball.position = seats[0].toySnapPosition.position;
	}

	public void Update()
	{
		bool bothSeated = true;
		for (int i = 0; i < 2; i++)
		{
			if (seats[i].state != ToyState.Equipped)
			{
				bothSeated = false;
				break;
			}
		}
		// A positive side makes seat 1 the jumper and seat 0 the other animal; zero or a negative
		// side reverses them.
		int jumper = side > 0 ? 1 : 0;
		if (!bothSeated)
		{
			if (!isOver)
			{
				return;
			}
			// While the ball is above its start height it keeps moving along its last parabola.
			// Once it is not, it is snapped to that height and the rally state resets.
			if (ballStartPos.y < ball.localPosition.y)
			{
				MoveBall();
				return;
			}
			ball.localPosition = new Vector3(ball.localPosition.x, ballStartPos.y, ball.localPosition.z);
			isOver = false;
			side = ball.localPosition.x < 0f ? -1 : 1;
			isSwitched = false;
			startVolleyBall = false;
			jumpTimer = 0f;
		}
		else
		{
			int other = side > 0 ? 0 : 1;
			if (!PerformJump(seats[jumper].animal, seats[other].animal, (Direction)jumper, seats[jumper].toySnapPosition.position))
			{
				jumpCounter++;
				if (jumpCounter >= jumpCount)
				{
					isOver = true;
					jumpCounter = 0;
					startVolleyBall = false;
				}
			}
			if (startVolleyBall)
			{
				MoveBall();
			}
		}
	}

	private void MoveBall()
	{
		ballTimer += Time.deltaTime;
		// ballSide picks the target seat and its negation picks the origin: a ballSide of 1 flies
		// from seat 0 to seat 1.
		ball.position = World.Parabola(calculatedPositions[-ballSide > 0 ? 1 : 0], calculatedPositions[ballSide > 0 ? 1 : 0], ballHeight, ballTimer);
	}

	private bool PerformJump(BaseAnimalBehaviour currentAnimal, BaseAnimalBehaviour otherAnimal, Direction direction, Vector3 land)
	{
		// A jump lasts 0.9 seconds. After that, the jumper is snapped to its seat, the side flips
		// and the other animal starts its mid-air animations.
		if (jumpTimer >= 0.9f)
		{
			currentAnimal.transform.position = land;
			side = -side;
			jumpTimer = 0f;
			isSwitched = false;
			Direction otherDirection = direction == Direction.Left ? Direction.Right : Direction.Left;
			PlayMidAirAnimations(otherAnimal, otherDirection);
			currentAnimal.PlayAnimation(Animations.Neutral, loop: true, direction);
			currentAnimal.PlayAnimation(Animations.Idle, loop: true, direction);
			return false;
		}
		jumpTimer += Time.deltaTime;
		currentAnimal.transform.position = World.Parabola(land, land, jumpHeight, jumpTimer);
		if (!startVolleyBall)
		{
			if (ball.localPosition.y == ballStartPos.y)
			{
				PlayMidAirAnimations(currentAnimal, direction);
			}
			Vector3 ballLand = new Vector3(land.x, land.y + 1f, ball.position.z);
			ball.position = World.Parabola(ballLand, ballLand, jumpHeight, jumpTimer);
		}
		// The ball is hit once per jump, 0.08 seconds in: ballSide flips and the ball's parabola
		// timer restarts.
		if (jumpTimer >= 0.08f && !isSwitched)
		{
			isSwitched = true;
			ballSide = -ballSide;
			ballTimer = 0f;
			SoundController.instance.PlaySound(Sounds.BallHit, 2f, loop: true, transform.position.x);
			startVolleyBall = true;
		}
		return true;
	}

	private void PlayMidAirAnimations(BaseAnimalBehaviour animal, Direction direction)
	{
		animal.PlayAnimation(Animations.ClickEmotions, loop: true, direction);
		animal.PlayAnimation(Animations.InTheAir, loop: true, direction);
	}
}
