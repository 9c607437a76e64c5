namespace Assets.Scripts.Helpers.NewsFeed
{
    /// <summary>
    /// Kind of a news feed entry (NewsFeedDataDTO.newsFeedType).
    /// </summary>
    public enum NewsFeedTypes
    {
        Common = 0,
        Jackpot = 1
    }
}
