using Assets.Dranolio.PanNavigation.Models;
using Assets.Scripts.Controllers;
using BE;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.View.SlotGameUI
{
    /// <summary>
    /// The slot's bottom bar. It lives with the GameController, so its buttons act on whichever
    /// slot scene the GameController holds at the moment of the click.
    /// </summary>
    public class BottomPanelController : MonoBehaviour, IUserInterface
    {
        public Text WinText;
        public Text InfoText;
        public Text LineText;
        public Text BetText;
        public Text TotalBetText;
        public Text LineRewardText; // "Line reward: N" while the win lines are shown
        public GameObject GoodLuck; // shown in place of WinText while a spin runs

        public Button IncLineButton;
        public Button RedLineButton;
        public Button IncBetButton;
        public Button RedBetButton;
        public Button MaxBetButton;
        public Button DailyQuestPopupButton;
        public Button SpinButton;
        public Button StopButton;
        public Button AutoSpinButton;
        public Button GambleButton;

        public int AutoSpinCount = 10;

        private SlotGame _slotGame; // the slot game whose shown win goes to LineRewardText

        private SceneSlotGame _sceneSlotGame
        {
            get { return GameController.Instance.CurrentSceneSlotGame; }
        }

        private void Awake()
        {
            IncLineButton.onClick.AddListener(() => _sceneSlotGame.OnButtonLinesInc());
            RedLineButton.onClick.AddListener(() => _sceneSlotGame.OnButtonLinesDec());
            IncBetButton.onClick.AddListener(() => _sceneSlotGame.OnButtonBetInc());
            RedBetButton.onClick.AddListener(() => _sceneSlotGame.OnButtonBetDec());
            MaxBetButton.onClick.AddListener(() => _sceneSlotGame.OnButtonMaxBet());
            DailyQuestPopupButton.onClick.AddListener(() => Nav.Popup.Register(new DailyQuestParams()));
            SpinButton.onClick.AddListener(OnButtonSpin);
            StopButton.onClick.AddListener(() => _sceneSlotGame.OnButtonStop());
            AutoSpinButton.onClick.AddListener(() => _sceneSlotGame.OnAutoSpinClicked(AutoSpinCount));
            GambleButton.onClick.AddListener(() => _sceneSlotGame.OnButtonDouble());
        }

        /// <summary>
        /// Follows the slot game the GameController registered, so a new machine's shown wins
        /// reach the bar.
        /// </summary>
        private void Update()
        {
            var slotGame = GameController.Instance.CurrentSlotGame;
            if (_slotGame == slotGame) return;

            if (_slotGame != null) _slotGame.ShownWinChanged -= OnShownWinChanged;
            _slotGame = slotGame;
            if (_slotGame != null) _slotGame.ShownWinChanged += OnShownWinChanged;
            LineRewardText.text = string.Empty;
        }

        private void OnShownWinChanged(string shownWin)
        {
            LineRewardText.text = shownWin;
        }

        public void OnButtonSpin()
        {
            _sceneSlotGame.OnButtonSpin();
        }

        public void ShowGoodLuck(bool show)
        {
            GoodLuck.SetActive(show);
            WinText.gameObject.SetActive(!show);
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
