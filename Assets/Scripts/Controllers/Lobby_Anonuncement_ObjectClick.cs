/*
 * Routes a tap on the announcement banner through the LobbyController's registered banner. While
 * its slider is enabled, screen 0 opens the reward and any other screen starts Facebook login;
 * once the slider is collapsed, every tap goes to the reward.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI.Extensions;

namespace Assets.Scripts.Controllers
{
    public class Lobby_Anonuncement_ObjectClick : MonoBehaviour, IPointerClickHandler
    {
        public void OnPointerClick(PointerEventData eventData)
        {
            if (LobbyController.Instance.LobbyAnnouncementController.HorizontalScrollSnap.enabled)
            {
                // The screen index is read from the HorizontalScrollSnap on this object, while the
                // enabled check reads the banner controller's own one.
                var horizontalScrollSnap = GetComponent<HorizontalScrollSnap>();

                if (horizontalScrollSnap.CurrentScreen() == 0)
                {
                    LobbyController.Instance.LobbyAnnouncementController.DailyRewardButtonClick();
                }
                else
                {
                    LobbyController.Instance.LobbyAnnouncementController.FbLoginButtonClick();
                }
            }
            else
            {
                LobbyController.Instance.LobbyAnnouncementController.DailyRewardButtonClick();
            }
        }
    }
}
