namespace Assets.Dranolio.PanQuestSystem
{
    /// <summary>
    /// Kind of a quest reward item. It travels on the wire as its number, so the values are
    /// explicit and the game server uses the same ones.
    /// </summary>
    public enum QuestRewardType
    {
        Coin = 0,
        Xp = 1,
        StatusPoint = 2,
        ExtraSpin = 3
    }
}
