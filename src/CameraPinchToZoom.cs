/*
 * Turns a two-finger pinch into orthographic zoom when both touches moved this frame and
 * GameManager allows it, then resets the camera's y to the lowest height CameraPosition allows for
 * the new size.
 */
using UnityEngine;
using Assets.Scripts;

public class CameraPinchToZoom : MonoBehaviour {

	CameraPosition cameraPosition;
	
	void Start () 
	{
		cameraPosition = new CameraPosition ();
	}

	void Update () 
	{
		if (Input.touchCount == 2) 
		{
			if (Input.GetTouch(0).phase == TouchPhase.Moved) 
			{
				if(Input.GetTouch(1).phase == TouchPhase.Moved && GameManager.CameraPinchZoomEnabled == true)
				{
					Touch touchZero = Input.GetTouch(0);
					Touch touchOne = Input.GetTouch(1);
					Vector2 touchZeroPreviousPosition = touchZero.position - touchZero.deltaPosition;
					Vector2 touchOnePreviousPosition = touchOne.position - touchOne.deltaPosition;
					float previousMagnitude = (touchZeroPreviousPosition - touchOnePreviousPosition).magnitude;
					float currentMagnitude = (touchZero.position - touchOne.position).magnitude;
					// Positive when the fingers close, which grows the size and zooms out: a gap
					// shrinking from 100 to 80 pixels adds 2 to the size.
					float difference = previousMagnitude - currentMagnitude;

					if (camera.isOrthoGraphic) 
					{
						camera.orthographicSize += difference * Constants.CameraOrthographicZoomSpeed;
						camera.orthographicSize = Mathf.Clamp(camera.orthographicSize, Constants.MinCameraOrthographicSize, Constants.MaxCameraOrthographicSize);
						// Resetting y keeps the view's bottom edge where it was at full zoom out.
						transform.position = new Vector3(transform.position.x, cameraPosition.getMinimumYPosition(camera.orthographicSize), transform.position.z);
					}
				}
			}
		}
	}
}
