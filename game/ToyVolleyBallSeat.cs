/*
 * A seat in a shared volleyball game that forwards touches to its ToyVolleyBall and seats an
 * animal facing the other side. Once the ball reports the game is over, every seat removes its
 * animal during its next EquipedUpdate. Starting a removal on any seat marks the game over, so one
 * seat leaving ends the game for all of them.
 */
using UnityEngine;
using CalneNor.UI;
using CalneNor.Common;
using DG.Tweening;
using System.Linq;


public class ToyVolleyBallSeat : ToyBase
{
    [Header("Volleyball")]
    public ToyVolleyBall volleyBall;
    public int side;

    public override void EquipedUpdate()
    {
        if (volleyBall.isOver)
        {
            BeginRemove();
            equipedTimer = 0;
        }
        else if (volleyBall.seats.Any(s => s.state != ToyState.Equipped))
        { 
            base.EquipedUpdate();
        }
    }

    public override void OnTouch(TutoTouch _touch)
    {
        volleyBall.OnTouch(_touch);
    }


    public override void BeginEquip(GameObject obj)
    {
        base.BeginEquip(obj);
    }


    public override void EndEquip()
    {
        // Turned off while seated and back on in EndRemove.
        animal.sphereCollider.enabled = false;
        base.EndEquip();

        // A positive side faces left; zero or negative faces right.
        if (side > 0)
        {
            animal.PlayAnimation(Animations.Idle, true, Direction.Left);

        }
        else
        {
            animal.PlayAnimation(Animations.Idle, true, Direction.Right);

        }

        hoverFeedback.enabled = false;
    }

    public override void EndRemove()
    {
        animal.sphereCollider.enabled = true;
        base.EndRemove();


        hoverFeedback.enabled = true;

    }

    public override void BeginRemove()
    {
        // Set before the base removal so the other seats see the game as over.
        volleyBall.isOver = true;
        base.BeginRemove();

    }
}
