using Assets.Dranolio.PanNavigation.Models;

namespace Assets.Scripts.View.Popups.DailyQuest
{
    /// <summary>
    /// Shown after the daily quests close at the end of their day (DailyQuestParams' close
    /// callback); it has only what PopupView gives, its close button.
    /// </summary>
    public class DailyQuestWinnerPopup : PopupView
    {
    }
}
