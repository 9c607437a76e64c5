using System;
using System.Collections;
using System.Linq;
using Assets.Dranolio.PanLog;
using Assets.Dranolio.PanNavigation.Models;
using Assets.Dranolio.PanNavigation.SerializableDictionary;
using UnityEngine;

namespace Assets.Dranolio.PanNavigation
{
    /// <summary>
    /// Keeps one active view out of Definitions, the views this manager may show. The view opens
    /// and closes itself; the manager follows it through the view's Opened and Closed events.
    /// </summary>
    public abstract class ContentManagerBase : MonoBehaviour
    {
        private readonly PanLog.PanLog _log = new PanLog.PanLog(typeof(ContentManagerBase).Name, DebugLevels.Log);

        /// <summary>
        /// The view of each content type; several types may share one view.
        /// </summary>
        public SerializableDictionary<ContentType, ContentBase> Definitions = new SerializableDictionary<ContentType, ContentBase>();

        /// <summary>
        /// Raised before the view of the content opens.
        /// </summary>
        public event Action<ContentType> Opening;

        /// <summary>
        /// Raised when the active view reports that it has opened.
        /// </summary>
        public event Action<ContentType> Opened;

        /// <summary>
        /// Raised after the active view has closed and ActiveView is cleared.
        /// </summary>
        public event Action<ContentType> Closed;

        /// <summary>
        /// Set by Open and kept while the view closes; cleared in ContentClosed.
        /// </summary>
        public ContentBase ActiveView { get; private set; }

        private Action _afterClose;

        /// <summary>
        /// Makes the definition of the content the active view. Returns null when the content has
        /// no definition.
        /// </summary>
        public virtual ContentBase Open(NavParams navParams)
        {
            ContentBase content;
            if (!Definitions.TryGetValue(navParams.ContentType, out content) || content == null)
            {
                _log.Error("No definition for " + navParams.ContentType, "Open");
                return null;
            }

            if (Opening != null)
            {
                Opening(navParams.ContentType);
            }

            ActiveView = content;
            content.Opened += ActiveViewOpened;
            content.Closed += ContentClosed;

            return content;
        }

        /// <summary>
        /// The subclass closes the view after this. A view that does not report its close (a
        /// panel) is taken as closed once it is inactive the next frame.
        /// </summary>
        public virtual void Close()
        {
            if (ActiveView == null)
            {
                return;
            }

            CoroutineController.Instance.StartChildCoroutine(ConfirmClosed(ActiveView));
        }

        /// <summary>
        /// Runs the action once the active view has closed, or at once when none is active.
        /// </summary>
        public void CloseAndDo(Action action)
        {
            if (ActiveView == null)
            {
                action();
                return;
            }

            _afterClose += action;
            Close();
        }

        public T GetDefinition<T>() where T : ContentBase
        {
            return Definitions.Values.OfType<T>().FirstOrDefault();
        }

        protected virtual void ContentClosed(bool isSuccess)
        {
            var closedView = ActiveView;
            if (closedView == null)
            {
                return;
            }

            closedView.Opened -= ActiveViewOpened;
            closedView.Closed -= ContentClosed;
            ActiveView = null;

            if (Closed != null)
            {
                Closed(closedView.ContentType);
            }

            var afterClose = _afterClose;
            _afterClose = null;
            if (afterClose != null)
            {
                afterClose();
            }
        }

        private void ActiveViewOpened()
        {
            if (Opened != null && ActiveView != null)
            {
                Opened(ActiveView.ContentType);
            }
        }

        private IEnumerator ConfirmClosed(ContentBase view)
        {
            yield return null;

            if (ActiveView == view && (view == null || !view.gameObject.activeSelf))
            {
                ContentClosed(true);
            }
        }
    }
}
