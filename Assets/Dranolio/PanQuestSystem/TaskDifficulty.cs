namespace Assets.Dranolio.PanQuestSystem
{
    /// <summary>
    /// Difficulty of a quest task. It travels on the wire as its number and is only carried
    /// through; no value is named on the client.
    /// </summary>
    public enum TaskDifficulty
    {
    }
}
