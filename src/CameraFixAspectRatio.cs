using System;
using UnityEngine;


/// <summary>
/// Only the attribute's name and its Type constructor matter here; the argument is discarded.
/// </summary>
public sealed class MonoPInvokeCallbackAttribute : Attribute
	{
		public MonoPInvokeCallbackAttribute (Type type) { }
    }


public class CameraFixAspectRatio : MonoBehaviour {
	void Start () {
		// CameraPosition's X bounds assume a view 1.78 times as wide as it is high.
		camera.aspect = 1.78f;
	}
}
