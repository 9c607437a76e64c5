/*
 * Navigation parameters for the daily quest content, opened with default navigation; its close
 * callback can queue the winner popup.
 */
using Assets.Dranolio.PanNavigation.Models;
using Assets.Scripts.Controllers;

namespace Assets.Dranolio.PanNavigation.Models
{
    public class DailyQuestParams : NavParams
    {
        public DailyQuestParams()
            : base(ContentType.DailyQuest, NavigationType.Default)
        {
            CloseCallback = (status) =>
            {
                // Only a true close status registers the winner popup with queue navigation; a
                // false status registers nothing.
                if (status)
                {
                    Nav.Popup.Register(ContentType.DailyQuestWinner, NavigationType.Queue);
                }
            };
        }
    }
}
