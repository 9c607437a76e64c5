/*
 * Routes clicks on this object's Button to the lobby controller's welcome offer handler, wired
 * once in Awake.
 */
using Assets.Scripts.Controllers;
using UnityEngine;
using UnityEngine.UI;

namespace View
{
    public class WelcomeOfferButtonHandler : MonoBehaviour
    {
        private void Awake()
        {
            GetComponent<Button>().onClick.AddListener(GameController.Instance.LobbyController.OnWelcomeOfferClicked);
        }
    }
}
