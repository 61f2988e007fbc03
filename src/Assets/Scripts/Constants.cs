/*
 * Shared tuning values: the orthographic size range pinch zoom is clamped to, zoom speeds, a
 * velocity threshold, two rat collider radii and ad unit identifiers.
 */
using UnityEngine;

namespace Assets.Scripts
{
	public static class Constants
	{
		public static readonly float MinCameraOrthographicSize = 7f;
		/// <summary>
		/// CameraPosition treats this size as the widest view, pinning the camera at 0.
		/// </summary>
		public static readonly float MaxCameraOrthographicSize = 11f;
		public static readonly float CameraOrthographicZoomSpeed = 0.1f;
		public static readonly float CameraPerspectiveZoomSpeed = 0.1f;
		public static readonly float MinVelocity = 0.01f;
		public static readonly float RatColliderRadiusNormal = 0.325f;
		public static readonly float RatColliderRadiusBig = 0.75f;
		public static readonly string AdMobBannerTopID = "YOUR_ADMOB_BANNER_AD_UNIT_ID";
		public static readonly string AdMobInterstitialID = "YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID";
	}
}
