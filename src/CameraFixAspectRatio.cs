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
	}
}
