/*
 * Base for popup content. Opening grows the popup from 0.3 to full size with an ease-out-back
 * tween and plays the opening clip when sound is on. Closing shrinks it back to 0.3 before the
 * base close and OnClosed run. The close button stays hidden and unbound while either tween plays,
 * and is shown and bound to Close only when opening finishes.
 */
using Assets.Dranolio.PanNavigation.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Dranolio.PanNavigation.Models
{
	public abstract class PopupView : ContentBase
	{
		public Button PopupCloseButton;

        public bool UseBlurredBackground = true;

		public virtual void OpenPopup(NavParams navParams)
		{
			// Starting at 30% size lets the tween below grow it from 0.3 to 1 over 0.3 seconds.
			this.transform.localScale = Vector3.one * 0.3f;

			Open(navParams);

            if (OpeningAudioClip != null && AudioController.Instance.SoundStatus == SoundStatus.On)
            {
                AudioController.Instance.PlayAudioClip(AudioClipType.Effect, OpeningAudioClip,loop:OpeningAudioLoop);
            }

            SetCloseButtonVisibility(false);

            LeanTween.scale(this.gameObject, Vector3.one, 0.3f).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
            {
                // OnOpened runs only after the grow tween ends, not when Open returns.
                OnOpened();
                SetCloseButtonVisibility(true);
            });
		}

		public virtual void ClosePopup()
		{
			Close();
		}

        protected override void Close()
        {
            SetCloseButtonVisibility(false);
            // Base close and OnClosed wait for the 0.2-second shrink, so the popup stays visible
            // while it animates out.
            LeanTween.scale(this.gameObject, Vector3.one * 0.3f, 0.2f).setEase(LeanTweenType.easeInBack).setOnComplete(() =>
              {
                  base.Close();

                  OnClosed();
              });
        }

		public virtual void CloseButtonClicked()
		{
			// With no close button assigned, a click through this method closes nothing.
			if (PopupCloseButton == null)
			{
				return;

			}

			ClosePopup();
		}

        protected void SetCloseButtonVisibility(bool isVisible)
        {
            if (PopupCloseButton != null)
            {
                if (isVisible)
                {
                    PopupCloseButton.gameObject.SetActive(true);
                    // Removing on hide undoes this add, so each show and hide pair leaves no extra
                    // Close listener behind.
                    PopupCloseButton.onClick.AddListener(Close);
                }
                else
                {
                    PopupCloseButton.gameObject.SetActive(false);
                    PopupCloseButton.onClick.RemoveListener(Close);
                }

            }
        }
	}
}
