using System.Collections;
using Assets.Dranolio.PanNavigation.Models;

namespace Assets.Dranolio.PanNavigation.Models
{
    /// <summary>
    /// Popup whose content is prepared before it opens: OpenPopup runs InitializeContent to the
    /// end, then opens as any popup. The wait runs on CoroutineController, as the popup is still
    /// inactive.
    /// </summary>
    public abstract class AsyncPopupView : PopupView
    {
        public override void OpenPopup(NavParams navParams)
        {
            CoroutineController.Instance.StartChildCoroutine(InitializeAndOpen(navParams));
        }

        private IEnumerator InitializeAndOpen(NavParams navParams)
        {
            yield return CoroutineController.Instance.StartChildCoroutine(InitializeContent());

            base.OpenPopup(navParams);
        }

        protected virtual IEnumerator InitializeContent()
        {
            yield break;
        }
    }
}
