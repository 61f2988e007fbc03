namespace Assets.Scripts
{
	/// <summary>
	/// The stages of a level that GameManager goes through.
	/// </summary>
	public enum GameState
	{
		Start,
		RatMovingToSlingshot,
		Playing,
		Won,
		Lost
	}
}
