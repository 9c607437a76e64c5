// Stand-in for Unity UI Extensions' HorizontalScrollSnap (the UI Extensions package can't be had here):
// it pages through the children of its ScrollRect's content, one screen at a time. SliderSwipedEvent
// tells of a swipe by the user; the host has no drag input, so nothing raises it.
using System;

namespace UnityEngine.UI.Extensions
{
    public class HorizontalScrollSnap : MonoBehaviour
    {
        /// <summary>
        /// The page shown when the component starts.
        /// </summary>
        public int StartingScreen;

        public Action SliderSwipedEvent;

        public int CurrentPage { get; private set; }

        private int Pages
        {
            get
            {
                var scrollRect = GetComponent<ScrollRect>();
                var container = scrollRect != null && scrollRect.content != null ? scrollRect.content : transform;
                return container.childCount;
            }
        }

        public int CurrentScreen()
        {
            return CurrentPage;
        }

        /// <summary>
        /// Goes to the next page; after the last one it starts again at the first.
        /// </summary>
        public void NextScreen()
        {
            var pages = Pages;
            GoToScreen(pages == 0 ? 0 : (CurrentPage + 1) % pages);
        }

        private void GoToScreen(int page)
        {
            CurrentPage = page;
            var pages = Pages;
            var scrollRect = GetComponent<ScrollRect>();
            if (scrollRect != null) scrollRect.horizontalNormalizedPosition = pages > 1 ? (float)page / (pages - 1) : 0f;
        }

        private void Start()
        {
            GoToScreen(StartingScreen);
        }
    }
}
