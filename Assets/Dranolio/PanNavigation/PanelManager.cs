/*
 * Manages full-screen panels one at a time. Open refuses while a panel is active, so switching
 * goes through ChangePanel, which closes the current panel and opens the new one from the close
 * callback. After the base manager opens the content, the panel's own OpenPanel runs. Closing runs
 * the base close first and then the view's ClosePanel, and ContentClosed records the closed view
 * as PreviousPanelView.
 */
using Assets.Dranolio.PanLog;
using Assets.Dranolio.PanNavigation.Models;
using UnityEngine;

namespace Assets.Dranolio.PanNavigation
{
    public class PanelManager : ContentManagerBase
    {
        protected readonly PanLog.PanLog Log = new PanLog.PanLog(typeof(PanelManager).Name, DebugLevels.Log);

        public PanelView PreviousPanelView;

        public PanelView ActivePanelView { get { return (PanelView)ActiveView; } }

        public ContentBase Open(ContentType contentType)
        {
            var navParams = new NavParams(NavigationType.Default)
            {
                ContentType = contentType
            };

            return Open(navParams);
        }

        public override ContentBase Open(NavParams navParams)
        {
            if (ActiveView != null)
            {
                // It returns null instead of replacing the active panel, so callers must check the
                // result.
                Log.Error(ActiveView.ContentType + " is ALREADY opened. Close it or use ChangePanel");
                return null;
            }

            Log.Write("Opening Panel: " + navParams.ContentType);

            // A null result from the base open skips OpenPanel, and this method returns null as
            // well.
            var content = base.Open(navParams);

            if (content == null)
            {
                return null;
            }

            ActivePanelView.OpenPanel(navParams);

            return ActivePanelView;
        }


        public void ChangePanel(ContentType contentType)
        {
            var navParams = new NavParams(NavigationType.Default)
            {
                ContentType = contentType
            };

            ChangePanel(navParams);
        }

        public void ChangePanel(NavParams navParams)
        {
            Log.Write("Changing Panel To: " + navParams.ContentType);

            // Opening inside the close callback keeps the already-open check above from rejecting
            // the new panel.
            CloseAndDo(() =>
            {
                Open(navParams);
            });
        }

        public PanelView GetPanelView(ContentType contentType)
        {
            // The cast throws if the registered content is not a PanelView.
            return (PanelView)Definitions[contentType];
        }

        public override void Close()
        {
            base.Close();

            Log.Write("Closing Panel: " + ActiveView.ContentType);

            ActivePanelView.ClosePanel();
        }

        protected override void ContentClosed(bool isSuccess)
        {
            // This is taken before base.ContentClosed runs, so the panel that is closing is the
            // one recorded.
            PreviousPanelView = ActivePanelView;

            Log.Write("Panel Closed: " + PreviousPanelView.ContentType);

            base.ContentClosed(isSuccess);
        }
    }
}
