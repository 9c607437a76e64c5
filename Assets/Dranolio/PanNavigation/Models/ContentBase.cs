using System;
using UnityEngine;

namespace Assets.Dranolio.PanNavigation.Models
{
    /// <summary>
    /// This class contains content details or status.
    /// </summary>
    public abstract class ContentBase : MonoBehaviour
    {
        [HideInInspector]
        public ContentType ContentType;
        [Header("Content Settings")]
        public AudioClip OpeningAudioClip;
        public AudioClip ClosingAudioClip;
        public bool OpeningAudioLoop = false;
        public Action<bool> CloseCallback;

        public Action OpenCallback;
        
        protected bool IsSuccess = false;

        /// <summary>
        /// Triggered when the content was opened.
        /// </summary>
        public event Action Opened;

        /// <summary>
        /// Triggered when the content was closed.
        /// </summary>
        /// <param name="isSuccess"> Is operation is complete. </param>
        public event Action<bool> Closed;

        protected virtual void Open(NavParams navParams)
        {
            // Each open replaces the previous callbacks, so a null in navParams clears them.
            OpenCallback = navParams.OpenCallback;
            CloseCallback = navParams.CloseCallback;
            ContentType = navParams.ContentType;

            // Values are stored before activation, because Unity runs OnEnable during
            // SetActive(true) and it should see the new callbacks and type.
            gameObject.SetActive(true);
        }

        protected virtual void Close()
        {
            gameObject.SetActive(false);
        }

        protected virtual void OnOpened()
        {
            Opened?.Invoke();
            OpenCallback?.Invoke();
        }

        protected virtual void OnClosed()
        {
            // Subscribers to Closed are notified first, then the per-open callback, both with the
            // same IsSuccess value.
            Closed?.Invoke(IsSuccess);
            CloseCallback?.Invoke(IsSuccess);
        }
    }
}
