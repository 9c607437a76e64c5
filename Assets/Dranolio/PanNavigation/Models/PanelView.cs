/*
 * A panel content whose public open and close methods pass straight through to the base content's
 * Open and Close.
 */
using Assets.Dranolio.PanNavigation.Models;

namespace Assets.Dranolio.PanNavigation.Models
{
    public class PanelView : ContentBase
    {
        public void OpenPanel(NavParams navParams)
        {
            Open(navParams);
        }

        public void ClosePanel()
        {
            Close();
        }
    }
}
