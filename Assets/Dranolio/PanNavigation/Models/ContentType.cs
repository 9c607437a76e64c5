namespace Assets.Dranolio.PanNavigation.Models
{
    /// <summary>
    /// Names a panel or popup; ContentManagerBase.Definitions maps each to its view. A popup
    /// that the code opens or closes under two names has one value under both.
    /// </summary>
    public enum ContentType
    {
        Everything,

        // Panels
        Game,
        Lobby,

        // Popups
        DailyQuest,
        DailyQuestWinner,
        DownloadRequired,
        ExtraSpin,
        FacebookOverride,
        GeneralInfo,
        HTMLScreen,
        InGameLoading,
        Jackpot,
        JackpotWinner,
        JackpotWofClaim,
        LeaderboardOverride,
        LevelUp,
        Notification,
        PayTable,
        PaymentResult,
        PiggyBank,
        Profile,
        RankUp,
        RateUs,
        ScrollInfo,
        SendEmailForm,
        SlotMachineUnlock,
        SpecialDeal,
        SubscriptionCollect,
        SubscriptionPromotion,
        UnclaimedRewards,
        VIP,
        WelcomeOffer,
        Wof,

        Leaderboard = LeaderboardOverride,
        VogoRapor = RateUs,
        UnclaimedQuestRewardPopup = UnclaimedRewards,
        RewardedQuest = UnclaimedRewards
    }
}
