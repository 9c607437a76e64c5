using Assets.Dranolio.PanNavigation;
using UnityEngine;

namespace Assets.Scripts.Controllers
{
    /// <summary>
    /// Entry to the navigation: the panel and popup managers of the scene's PanNavigation, looked
    /// up again once the old one is destroyed.
    /// </summary>
    public static class Nav
    {
        private static PanNavigation _panNavigation;

        public static PopupManager Popup
        {
            get { return Navigation.PopupManager; }
        }

        public static PanelManager Panel
        {
            get { return Navigation.PanelManager; }
        }

        private static PanNavigation Navigation
        {
            get
            {
                if (_panNavigation == null)
                {
                    _panNavigation = Object.FindObjectOfType<PanNavigation>();
                }
                return _panNavigation;
            }
        }
    }
}
