using UnityEngine;

namespace Assets.Scripts.Controllers
{
    /// <summary>
    /// The lobby's main menu. It has no behaviour of its own; the wheel of fortune hides and shows
    /// it through GameController.MainMenuController.
    /// </summary>
    public class MainMenuController : MonoBehaviour
    {
    }
}
