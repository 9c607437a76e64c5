namespace Assets.Scripts
{
    /// <summary>
    /// The three wheels of the daily wheel of fortune, in the order they spin.
    /// </summary>
    public enum WofTypes
    {
        Wof1 = 0,
        Wof2 = 1,
        Wof3 = 2
    }
}
