/*
 * Maps an orthographic camera size to the positions the camera may take so the view stays within
 * the area seen at the maximum size of 11; x bounds scale y bounds by 1.78, and sizes of 4 or less
 * get fixed bounds.
 */
using UnityEngine;
using Assets.Scripts;

public class CameraPosition
{
	public CameraPosition ()
	{
	}
	
	public float getMinimumXPosition(float CameraOrthographicSize)
	{
		if (CameraOrthographicSize == Constants.MaxCameraOrthographicSize) 
		{
			return 0;
		}
		else if (CameraOrthographicSize <= 4) 
		{
			return -12.46f;
		} 
		else 
		{
			// Size 9 gives -3.56, putting the left edge at -3.56 - 9 * 1.78 = -19.58, the same as
			// at size 11.
			return (CameraOrthographicSize - Constants.MaxCameraOrthographicSize) * 1.78f;
		}
	}

	public float getMaximumXPosition(float CameraOrthographicSize)
	{
		if (CameraOrthographicSize == Constants.MaxCameraOrthographicSize) 
		{
			return 0;
		}
		else if (CameraOrthographicSize <= 4) 
		{
			return 12.46f;
		} 
		else 
		{
			return (Constants.MaxCameraOrthographicSize - CameraOrthographicSize) * 1.78f;
		}
	}

	public float getMinimumYPosition(float CameraOrthographicSize)
	{
		if (CameraOrthographicSize >= Constants.MaxCameraOrthographicSize) 
		{
			return 0;
		}
		else if (CameraOrthographicSize <= 4) 
		{
			return -7f;
		} 
		else 
		{
			// Size 8 gives -3, so the bottom edge stays at -3 - 8 = -11.
			return CameraOrthographicSize - Constants.MaxCameraOrthographicSize;
		}
	}

	public float getMaximumYPosition(float CameraOrthographicSize)
	{
		if (CameraOrthographicSize >= Constants.MaxCameraOrthographicSize) 
		{
			return 0;
		}
		else if (CameraOrthographicSize <= 4) 
		{
			return 7f;
		} 
		else 
		{
			return Constants.MaxCameraOrthographicSize - CameraOrthographicSize;
		}
	}
}
