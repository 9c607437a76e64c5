using System.Linq;

namespace SlotExtraLibrary.Helpers.ErrorCodes
{
    /// <summary>
    /// Numeric result codes: zero means success, negative values are server or storage failures,
    /// and positive values are request or game errors.
    /// </summary>
    public enum ErrorCodes
    {
        Done = 0,

        /// <summary>
        /// Indicates data query from Redis DB failed. 
        /// </summary>
        RedisDBQueryError = -2,

         /// <summary>
        /// Indicates data query from DynamoDB failed. 
        /// </summary>
        DynamoDBQueryError = -3,

        /// <summary>
        /// Indicates action was not implemented.
        /// </summary>
        NotImplemented = -4,

        /// <summary>
        /// Indicates an internal server error.
        /// </summary>
        InternalServerError = -1,

        /// <summary>
        /// OK is an alias with the same value as Done, so both compare equal and either name may
        /// appear when the value is printed.
        /// </summary>
        OK = Done,

        /// <summary>
        /// Indicates data not present in the request. 
        /// </summary>
        MissingUserData = 1,

        /// <summary>
        /// Indicates user session is no longer valid. 
        /// </summary>
        InvalidUserSession = 2,

        /// <summary>
        /// Indicates user id missing in the user data. 
        /// </summary>
        MissingUserId = 3,

        /// <summary>
        /// Indicates device type is missing in the request.
        /// </summary>
        MissingDeviceType = 4,

        /// <summary>
        /// Indicates device unique id is missing in the request.
        /// </summary>
        MissingDeviceUniqueId = 5,

        /// <summary>
        /// Indicates device unique id from request doesn't match with the one on the file.
        /// </summary>
        InvalidDeviceUniqueId = 6,

        /// <summary>
        /// Indicates device token is missing in the request.
        /// </summary>
        MissingDeviceToken = 7,

        /// <summary>
        /// Indicates user name is missing in the user data. 
        /// </summary>
        MissingUserName = 8,

        /// <summary>
        /// Indicates user email is missing in the user data. 
        /// </summary>
        MissingUserEmail = 9,

        /// <summary>
        /// Indicates platform user id is missing in the user data. 
        /// </summary>
        MissingPlatformUserId = 10,

        /// <summary>
        /// Indicates invalid subscription data. 
        /// </summary>
        InvalidSubscriptionData = 11,

        /// <summary>
        /// Indicates that the subscription (ie LoginStreakSubscription) is finished.
        /// </summary>
        SubscriptionAlreadyFinished = 12,

        /// <summary>
        /// Indicates the reward (ie login streak 3 coins) was already claimed before.
        /// </summary>
        SubscriptionRewardAlreadyClaimed = 13,

        /// <summary>
        /// Indicates the retention reward (ie Like Us) is missing.
        /// </summary>
        MissingRetentionReward = 14,

        /// <summary>
        /// Indicates cheating was detected.
        /// </summary>
        CheatingIsBad = 16,

        //
        // Slot Machine Error Code
        //

        /// <summary>
        /// Indicates given slot machine id is invalid
        /// </summary>
        InvalidSlotMachineId = 17,

        /// <summary>
        /// Numbers are grouped by area: about 17 to 23 for slot play, 31 to 44 for payments, 46 to
        /// 51 for notifications, 56 to 58 for social linking and 66 to 67 for Zendesk.
        /// </summary>
        NotEnoughBudget = 18,

        /// <summary>
        /// Indicates given slot line is invalid
        /// </summary>
        InvalidSlotLine = 19,

        NotEnoughMiniGameRight = 20,

        InvalidPassword = 21,

        WofAlreadyClaimed = 22,

        HourlyBonusAlreadyClaimed = 23,

        //
        // Payment Processor Error Code
        //

        /// <summary>
        /// Indicates receipt verification data is missing
        /// </summary>
        MissingReceiptData = 31,

        /// <summary>
        /// Indicates receipt verification signature is missing
        /// </summary>
        MissingReceiptSignature = 32,

        /// <summary>
        /// Indicates product type is missing
        /// </summary>
        MissingProductType = 33,

        /// <summary>
        /// Indicates payment amount is missing
        /// </summary>
        MissingPaymentAmount = 34,

        /// <summary>
        /// Indicates currency code is missing
        /// </summary>
        MissingCurrencyCode = 35,

        /// <summary>
        /// Indicates payment id is missing
        /// </summary>
        MissingPaymentID = 36,

        /// <summary>
        /// Indicates payment quantity is missing
        /// </summary>
        MissingPaymentQuantity = 37,

        MissingProductList = 38,

        InvalidStoreProduct = 39,

        VerifyIOSPaymentFailed = 40,

        VerifyAndroidPaymentFailed = 41,

        VerifyFacebookPaymentFailed = 42,

        VerifyProductsFailed = 43,

        MissingTransactionID = 44,

        /// <summary>
        /// Value 45 is skipped here, so new codes should keep existing numbers unchanged rather
        /// than renumber.
        /// </summary>
        MissingNotificationUsers = 46,
        MissingNotificationMessage = 47,
        MissingNotificationType = 48,

        SubscribeNotificationFailed = 49,
        UnSubscribeNotificationFailed = 50,
        SendNotificationFailed = 51,

        //
        //  Social Error Code.
        //

        AlreadyConnectedWithFacebook = 56,
        /// <summary>
        /// Keep these values fixed, since the number itself is what gets compared and exchanged.
        /// </summary>
        ConvertAccountToFacebookFailed = 57,
        ConvertFacebookToAccountFailed = 58,

        //
        // Zendesk
        //
        MissingZenDeskReturnUrl = 66,
        CreateZenDeskJWTFailed = 67,
    }
}
