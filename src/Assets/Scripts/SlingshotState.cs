namespace Assets.Scripts
{
	/// <summary>
	/// What the slingshot is doing with the rat that waits on it.
	/// </summary>
	public enum SlingshotState
	{
		Idle,
		UserPulling,
		RatFlying
	}
}
