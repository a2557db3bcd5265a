/*
 * Each frame scales the background to the camera height, and to a width from the screen width
 * times the texture aspect divided by 100. It then widens it to the full screen width if that
 * comes out narrower.
 */
using UnityEngine;

public class ColoringBackground : MonoBehaviour
{
    public Texture2D tex;
    public Camera gameCam;
	void Update ()
	{
	    float screenWidth = gameCam.orthographicSize * 2 * gameCam.aspect;

        transform.localScale = new Vector3(screenWidth * ((float)tex.width / tex.height) / 100f , gameCam.orthographicSize * 2, 1);

	    // Only a scale narrower than the screen is widened; a wider one is left as it is.
	    if (!(screenWidth > transform.localScale.x)) return;
	    float remainingWidth = screenWidth - transform.localScale.x;
        transform.localScale = new Vector3(transform.localScale.x + remainingWidth, transform.localScale.y, 1);
	}
}
