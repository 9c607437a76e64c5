using System;
using Assets.Dranolio.PanNumber;
using BE;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.View.SlotGameUI
{
    /// <summary>
    /// The free-spin bar that replaces the bottom bar while free spins run: the spins left and
    /// the total won in them.
    /// </summary>
    public class FreeSpinUIController : MonoBehaviour, IUserInterface
    {
        public Text FreeSpinLeftText;
        public Text FreeSpinWinText;

        [HideInInspector] public SlotGame CurrentSlotGame; // set by the slot's SpinController
        [HideInInspector] public PanNumber TotalWinPanNumber;

        /// <summary>
        /// Set before Show: true zeroes the total, as on the first showing of a free-spin round.
        /// </summary>
        [HideInInspector] public bool ResetTotalWin;

        /// <summary>
        /// Set when the bonus game covers the bar, so showing it again does not start the free
        /// spins anew.
        /// </summary>
        [HideInInspector] public bool HidedByMiniGame;

        public event Action FreeSpinStart;
        public event Action FreeSpinViewClose;
        public event Action FreeSpinEndForSplashController;

        private void Awake()
        {
            TotalWinPanNumber = new PanNumber(FreeSpinWinText);
            SpinController.FreeSpinRewardChanged += OnFreeSpinRewardChanged;
        }

        private void Update()
        {
            TotalWinPanNumber.Update();
        }

        private void OnFreeSpinRewardChanged(long totalReward)
        {
            TotalWinPanNumber.ChangeTo(totalReward);
        }

        public void UpdateFreeSpinLeft(int freeSpinLeft)
        {
            FreeSpinLeftText.text = freeSpinLeft.ToString();
        }

        public void Show()
        {
            gameObject.SetActive(true);

            if (ResetTotalWin)
            {
                TotalWinPanNumber.Current = 0;
            }

            if (HidedByMiniGame)
            {
                HidedByMiniGame = false;
            }
            else if (FreeSpinStart != null)
            {
                FreeSpinStart();
            }
        }

        /// <summary>
        /// The free spins are over when the bar hides outside a bonus game; the bonus game only
        /// covers it for a while.
        /// </summary>
        public void Hide()
        {
            gameObject.SetActive(false);

            if (CurrentSlotGame != null && CurrentSlotGame.InBonusGame) return;

            if (FreeSpinEndForSplashController != null) FreeSpinEndForSplashController();
            if (FreeSpinViewClose != null) FreeSpinViewClose();
        }
    }
}
