namespace Assets.Scripts.Model
{
    /// <summary>
    /// Role of a reel symbol. The server names it as a string (see Symbol.StringToSymbolType);
    /// the values are explicit so both sides share one numbering.
    /// </summary>
    public enum SymbolType
    {
        Normal = 0,
        Wild = 1,
        Scatter = 2,
        Bonus = 3
    }
}
