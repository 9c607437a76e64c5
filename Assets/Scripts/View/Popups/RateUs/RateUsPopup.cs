/*
 * Runs a three-screen rate-us dialog: a first question, then a rating screen after Yes or a
 * feedback screen after No. Button clicks arrive through the static RateUsButtonsClick event,
 * which this popup subscribes to in Start. Each final choice writes PlayerPrefs keys before
 * closing. Every close through the private Close also stamps RateUsDate.
 */
using Assets.Dranolio.PanNavigation.Models;
using Assets.Scripts.Controllers;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.View.Popups.RateUs
{
    public class RateUsPopup : PopupView
    {
        public Text ContentText;
        public int RateUsAfterSession;
        public int RateUsAfterWinInARow;
        public int RateUsAfterDays;
        public GameObject FirstScreen;
        public GameObject SecondScreen;
        public GameObject ThirdScreen;

        private bool _willShownAgain;

        private void Start()
        {
            RateUsButtonsClick.ButtonClickedEvent += RateUsButtonClickedEvent;
        }

        protected override void Open(NavParams navParams)
        {
            // Each open starts again on the first screen, whichever screen was showing when it
            // last closed.
            FirstScreen.SetActive(true);
            SecondScreen.SetActive(false);
            ThirdScreen.SetActive(false);
            CloseCallback = navParams.CloseCallback;
            OpenCallback = navParams.OpenCallback;
            base.Open(navParams);

            ContentText.text = "Did you like the game ?";
        }

        private void RateUsButtonClickedEvent(RateUsButtonTypes buttonType)
        {
            // The click sound plays once here for every button type handled below.
            AudioController.Instance.GeneralButtonAudioSource.Play();
            switch (buttonType)
            {
                case RateUsButtonTypes.Yes:
                    FirstScreen.SetActive(false);
                    SecondScreen.SetActive(true);
                    ContentText.text = "Nice! Please rate us to spread SlotExtra to the world.";
                    break;
                case RateUsButtonTypes.No:
                    FirstScreen.SetActive(false);
                    ThirdScreen.SetActive(true);
                    ContentText.text = "Sorry :(\nCould you please help us to improve our game?";
                    break;
                case RateUsButtonTypes.Rate:
                    Application.OpenURL("https://play.google.com/store/apps/details?id=com.dranolio.slotekstra");
                    // Rate and Never both store 0 under RateUsWillShown. NotNow and Close instead
                    // store the current game time under RateUsClosedDate.
                    PlayerPrefs.SetInt("RateUsWillShown", 0);
                    Close();
                    break;
                case RateUsButtonTypes.NotNow:
                    // The time is saved as its ToString() text, so anything reading
                    // RateUsClosedDate must parse that same format.
                    PlayerPrefs.SetString("RateUsClosedDate", GameController.SlotDateTimeNow.ToString());
                    Close();
                    break;
                case RateUsButtonTypes.Never:
                    PlayerPrefs.SetInt("RateUsWillShown", 0);
                    Close();
                    break;
                case RateUsButtonTypes.SendMail:
                    // Closes first, then opens the contact flow through the top menu controller.
                    Close();
                    GameController.Instance.TopMenuController.ContactButtonClick();
                    break;
                case RateUsButtonTypes.Close:
                    PlayerPrefs.SetString("RateUsClosedDate", GameController.SlotDateTimeNow.ToString());
                    Close();
                    break;
            }
        }

        private void Close()
        {
            // Every exit path above ends here, so RateUsDate is written on each close, including
            // Rate and Never.
            PlayerPrefs.SetString("RateUsDate", GameController.SlotDateTimeNow.ToString());
            ClosePopup();
        }
    }
}
