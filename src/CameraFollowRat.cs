/*
 * Pans the camera along x to track a rat while IsFollowing is set, keeping y and z, and stops
 * following once the rat is gone.
 */
using UnityEngine;

public class CameraFollowRat : MonoBehaviour {
	[HideInInspector] public Vector3 StartingPosition;
	[HideInInspector] public Vector3 CurrentPosition;

	[HideInInspector] public bool IsFollowing = false;

	[HideInInspector] public Transform RatToFollow;

	CameraPosition cameraPosition;

	private void Start () {
		cameraPosition = new CameraPosition ();
		StartingPosition = transform.position;
	}

	private void Update () {
		if (IsFollowing == true) 
		{
			if (RatToFollow != null) 
			{
				Vector3 ratPosition = RatToFollow.transform.position;
				// At size 9 the clamp range is -3.56 to 3.56; at size 11 both bounds are 0, so the
				// camera stays centered.
				float cameraxPos = Mathf.Clamp(ratPosition.x, cameraPosition.getMinimumXPosition(camera.orthographicSize), cameraPosition.getMaximumXPosition(camera.orthographicSize));
				transform.position = new Vector3 (cameraxPos, transform.position.y, transform.position.z);
			}
			else
			{
				IsFollowing = false;
			}
		}
	}
}
