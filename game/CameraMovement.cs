/*
 * Pans the game camera sideways to follow a touch. BeginDragging stores the touch and its start
 * point, and Update moves the camera against each frame's drag until the touch ends. MovePosition
 * keeps the view inside the room.
 */
using UnityEngine;
using CalneNor;


public class CameraMovement : MonoBehaviour {
	public bool dragging=false;
    private float last_x;
    private TutoTouch touch;
	
	// Update is called once per frame
	void Update () 
	{
		if(dragging==true)
		{	
			// The frame on which the touch ends still applies its last movement.
			if(touch.touch.phase == TouchPhase.Ended)
				dragging = false;

			float curPoint = GetMousePoint();
			// Negated so the camera moves opposite to the finger, making the scene follow the
			// drag.
			float x = -(curPoint - last_x);
			last_x = curPoint;
			
			MovePosition(x);
		}
		
	}
	
	float GetMousePoint()
	{
		return touch.pos.x - World.instance.gameCamera.transform.position.x;
	}
	public void BeginDragging(TutoTouch touch)
	{
        this.touch = touch;
		dragging=true;
        last_x = touch.pos.x - World.instance.gameCamera.transform.position.x;
	}
	
	public  float MovePosition(float _x)
	{
		Camera cam = World.instance.gameCamera;
		float _pos_x = cam.transform.position.x + _x;

		// Half the visible width: size 5 and aspect 1.6 give 8, so the view's edges stay within
		// the room bounds.
		float halfCamWidth = 2f * cam.orthographicSize * cam.aspect / 2;
		_pos_x = Mathf.Clamp(_pos_x, -World.instance.roomWidthLeft + halfCamWidth , World.instance.roomWidthRight - halfCamWidth);

		cam.transform.position = new Vector3(_pos_x, cam.transform.position.y, cam.transform.position.z);
		
		return _x;
	}

}
