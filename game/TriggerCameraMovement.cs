/*
 * Component whose mouse-down handler does nothing.
 */
using UnityEngine;


public class TriggerCameraMovement : MonoBehaviour {
	
	
	void OnMouseDown () {
		
	}
}
