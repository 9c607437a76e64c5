namespace View
{
    /// <summary>
    /// What a lobby list entry shows.
    /// </summary>
    public enum LobbyItemType
    {
        Slot,
        Wof,
        Welcome,
        SpecialDeal
    }
}
