namespace Assets.Scripts.Jackpot
{
    /// <summary>
    /// Jackpot kinds. They travel on the wire as numbers (jackpot data, spin replies, news feed,
    /// jackpot wheel values), so the values are explicit and the game server uses the same ones.
    /// </summary>
    public enum JackpotTypes : byte
    {
        None = 0,
        Minor = 1,
        Major = 2,
        Grand = 3,
        Free = 4,
        Any = 5
    }
}
