/*
 * Response exposing a user's rule counters: login and spin streaks, login day count, luck
 * constant, purchase and share counts, a temporary pay table, and temporary and completed rule
 * ids.
 */
namespace Assets.Scripts.Model.DTO
{
    public class DebugUserRuleDTO : CommonResponseDTO
    {
        public int consecutiveLogins;
        public int consecutiveSpinFail;
        public int consecutiveSpinSuccess;
        public System.DateTime lastConsecutiveLoginDate;
        public int loginDayCount;
        public int luckConstant;
        public int purchasedProductAmount;
        public int sharedActionAmount;
        public int tempPayTable;
        public int[] tempRules;
        public int[] completedRules;
    }
}
