namespace Assets.Scripts.Helpers
{
    /// <summary>
    /// How much a request matters to the game; every request of the game is Critical.
    /// </summary>
    public enum PanRequestTypes
    {
        Critical
    }
}
