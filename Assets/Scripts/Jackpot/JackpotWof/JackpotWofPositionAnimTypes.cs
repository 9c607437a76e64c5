namespace Assets.Scripts.Jackpot.JackpotWof
{
	/// <summary>
	/// The slide a jackpot wheel plays when play moves on to the next wheel.
	/// </summary>
	public enum JackpotWofPositionAnimTypes
	{
		LeftToCenter,
		CenterToRight,
		RightToLeft
	}
}
