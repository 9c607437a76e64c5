/*
 * Holds a player's state on the client, filled from a UserDTO by SetUserData, with budget, luck,
 * level and XP kept in anti-cheat obscured types. SetUserData recreates the product,
 * quest-progress and unclaimed-reward lists and copies the scalar fields. It then converts each
 * quest chain through GameController's QuestController and calls InitializeQuestController before
 * adding the unclaimed rewards. Of the two subscription checks, IsVIP reads GameController's
 * active user, while HasActiveMonthlySubscription reads this object.
 */
using Assets.Dranolio.PanQuestSystem;
using Assets.Scripts.Model.DTO.QuestSystemDTOs;
using SlotExtraLibrary.Helpers.Enums;
using Assets.Scripts.Controllers;
using Assets.Scripts.Model;
using Assets.Scripts.Model.DTO;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;

public class User
{
    #region Properties

    public string UserID;
    public string PlatformUserID;
    public string UserName;
    public string UserEmail;
    /// <summary>
    /// ObscuredLong converts implicitly to and from long, so the DTO values are assigned without
    /// casts while being stored hidden in memory.
    /// </summary>
    public ObscuredLong Budget;
    public ObscuredLong Luck;
    public ObscuredInt Level;
    public ObscuredLong Xp;
    public Ranks Rank;
    public int LbRank;
    
    public long StatusPoints; //market value
    public long PiggyBank;

    public int ConsecutiveHourlyBonus;
    public int ConsecutiveLogins;

    public long GreatestWin { get; set; }
    public long WinningSpins { get; set; }
    public long LosingSpins { get; set; }
    public DateTime StartDate { get; set; }
    public int FavoriteGame { get; set; }

    public DateTime LastWofClaimDate;
    public DateTime LastFbPostponeDate;
    public DateTime LastHourlyBonusDate;

    /// <summary>
    /// After SetUserData this is always an object, empty when the DTO has no subscription type, so
    /// it is null only before the first load.
    /// </summary>
    public SubscriptionData SubscriptionData { get; set; }
    public long RetentionReward { get; set; }
    public long WaitingRefPrize { get; set; }

    public List<BoughtProduct> BoughtProducts { get; set; }

    public long LBPrize { get; set; }

    public int WofSpin { get; set; }

    /// <summary>
    /// These lists stay null until SetUserData creates them.
    /// </summary>
    public List<QuestChainProgress> QuestChainProgresses;
    public List<QuestReward> UnclaimedQuestRewards;

    public bool ConvertedToFacebook;
    #endregion
    public User()
    {
    }

    #region Methods

    /// <summary>
    /// Reads the active user's subscription held by GameController, not this object's. Only
    /// the RenewableOffer1 subscription counts, and the end date is not compared.
    /// </summary>
    public bool IsVIP
    {
        get
        {
            if (GameController.Instance.ActiveUser.SubscriptionData != null && GameController.Instance.ActiveUser.SubscriptionData.SubscriptionType == ProductType.RenewableOffer1)
                return true;
            else
                return false;
        }
    }

    /// <summary>
    /// Needs a MonthlyOffer1 or MonthlyOffer2 type and an end date strictly after
    /// GameController.SlotDateTimeNow. A default end date never passes.
    /// </summary>
    public bool HasActiveMonthlySubscription
    {
        get
        {
            return this.SubscriptionData != null &&
                (this.SubscriptionData.SubscriptionType == ProductType.MonthlyOffer1 ||
                this.SubscriptionData.SubscriptionType == ProductType.MonthlyOffer2) &&
                this.SubscriptionData.SubscriptionEndDate > GameController.SlotDateTimeNow;
        }
    }

    /// <summary>
    /// Replaces this object's state from a UserDTO. The three lists are recreated first, so a
    /// repeat call drops earlier products, quest progress and rewards instead of merging them, and
    /// a null list in the DTO throws partway through.
    /// </summary>
    public void SetUserData(UserDTO userDTO)
    {
        BoughtProducts = new List<BoughtProduct>();
        QuestChainProgresses = new List<QuestChainProgress>();
        UnclaimedQuestRewards = new List<QuestReward>();
        UserID = userDTO.id;
        PlatformUserID = userDTO.platformUserID;
        UserName = userDTO.userName;
        UserEmail = userDTO.userEmail;
        Budget = userDTO.budget;
        Luck = userDTO.luck;
        Level = userDTO.level;
        Xp = userDTO.xp;
        // The rank passes through a byte before becoming Ranks, and nothing checks that the result
        // is a defined rank.
        Rank = (Ranks)(byte)userDTO.rank;
        LbRank = userDTO.lbRank;
        StatusPoints = userDTO.statusPoints;
        PiggyBank = userDTO.piggyBank;
        ConsecutiveHourlyBonus = userDTO.consecutiveHourlyBonus;
        ConsecutiveLogins = userDTO.consecutiveLogins;

        GreatestWin = userDTO.greatestWin;
        WinningSpins = userDTO.winningSpins;
        LosingSpins = userDTO.losingSpins;
        LastWofClaimDate = userDTO.lastWofClaimDate;
        LastFbPostponeDate = userDTO.lastFbPostponeDate;
        LastHourlyBonusDate = userDTO.lastHourlyBonusDate;
        StartDate = userDTO.startDate;
        FavoriteGame = userDTO.favoriteGame;

        // Built even when the DTO carries no subscription; the SubscriptionData constructor then
        // leaves every property at its default.
        SubscriptionData = new SubscriptionData(userDTO.subscriptionData);
        RetentionReward = userDTO.retentionReward;
        WaitingRefPrize = userDTO.waitingRefPrize;

        LBPrize = userDTO.lbPrize;

        WofSpin = userDTO.wofSpin;

        ConvertedToFacebook = userDTO.convertedToFacebook;

        // Only the type and purchase date of each bought product are kept, and the integer type is
        // cast to ProductType unchecked.
        foreach (var boughtProduct in userDTO.boughtProducts)
        {
            this.BoughtProducts.Add(new BoughtProduct()
            {
                ProductType = (ProductType)boughtProduct.productType,
                PurchaseDate = boughtProduct.purchaseDate
            });
        }

        for (int i = 0; i < userDTO.questChainProgresses.Count; i++)
        {
            // Each entry is converted through QuestController, so GameController.Instance and its
            // QuestController must already exist when this runs.
            QuestChainProgresses.Add(GameController.Instance.QuestController.PopulateQuestChainProgressFromDTO(userDTO.questChainProgresses[i]));
        }

        //Set next open quest based to current level and create quests
        GameController.Instance.QuestController.InitializeQuestController();

        //Unclaimed Rewards
        foreach (var questRewardDto in userDTO.unclaimedRewards)
        {
            // This loop runs after InitializeQuestController, so UnclaimedQuestRewards is still
            // empty during that call; each reward DTO converts itself.
            UnclaimedQuestRewards.Add(questRewardDto.ConvertToQuestReward());
        }
    }
    #endregion
}
