/*
 * Scene component that holds references to the panel manager and the popup manager.
 */
using UnityEngine;

namespace Assets.Dranolio.PanNavigation
{
    public class PanNavigation : MonoBehaviour
	{
        public PanelManager PanelManager;
        public PopupManager PopupManager;
	}
}
