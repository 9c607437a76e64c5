using System;
using System.Collections;
using Assets.Dranolio.PanLog;
using Assets.Scripts.Controllers;
using Assets.Scripts.Helpers;
using BE;
using BestHTTP;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.SlotPerfectKit.Scripts
{
    /// <summary>
    /// The gamble (double-up) on a spin's win. A colour pick asks the server for a colour (0 red,
    /// 1 black) and doubles the stake on a match; a suit pick asks for a suit (0 hearts,
    /// 1 diamonds, 2 clubs, 3 spades) and quadruples it. A miss loses the stake and ends the
    /// gamble; Take ends it with the stake kept. The slot scene gets the change of the win.
    /// </summary>
    public class UIDoubleGame : MonoBehaviour
    {
        public Text WinText;        // the stake
        public Text DoubleWinText;  // what a right colour pays
        public Text QuadWinText;    // what a right suit pays
        public Text CardText;       // the drawn colour or suit

        public Button RedButton;
        public Button BlackButton;
        public Button HeartsButton;
        public Button DiamondsButton;
        public Button ClubsButton;
        public Button SpadesButton;
        public Button TakeButton;

        public event Action DoubleGameHide;

        public static event Action DoubleGameOpen;
        public static event Action DoubleGameClose;
        /// <summary>
        /// Raised on each pick: the stake risked, the multiplier won (0 on a miss) and the round.
        /// </summary>
        public static event Action<long, int, int> DoubleGameActionDone;
        /// <summary>
        /// Raised when the gamble ends: the win it started with, what is left of it, and the
        /// rounds played.
        /// </summary>
        public static event Action<long, long, int> DoubleGameTookWin;

        private static readonly string[] Colours = { "RED", "BLACK" };
        private static readonly string[] Suits = { "HEARTS", "DIAMONDS", "CLUBS", "SPADES" };

        private readonly PanLog _log = new PanLog("UIDoubleGame", DebugLevels.Log);

        private long _startWin;
        private long _stake;
        private int _round;
        private int _choice;
        private int _multiplier;
        private bool _inRequest;

        private void Awake()
        {
            RedButton.onClick.AddListener(() => Gamble(ConnectionController.Gamble2xUrl, 0, 2));
            BlackButton.onClick.AddListener(() => Gamble(ConnectionController.Gamble2xUrl, 1, 2));
            HeartsButton.onClick.AddListener(() => Gamble(ConnectionController.Gamble4xUrl, 0, 4));
            DiamondsButton.onClick.AddListener(() => Gamble(ConnectionController.Gamble4xUrl, 1, 4));
            ClubsButton.onClick.AddListener(() => Gamble(ConnectionController.Gamble4xUrl, 2, 4));
            SpadesButton.onClick.AddListener(() => Gamble(ConnectionController.Gamble4xUrl, 3, 4));
            TakeButton.onClick.AddListener(() => { if (!_inRequest) End(); });
        }

        public void Show(long win)
        {
            _startWin = win;
            _stake = win;
            _round = 0;
            _inRequest = false;

            gameObject.SetActive(true);
            // The slot waits while the gamble is open: its buttons are off until the gamble ends.
            GameController.Instance.CurrentSceneSlotGame.ButtonEnable(false);
            CardText.text = string.Empty;
            UpdateTexts();
            SetButtonsInteractable(true);

            if (DoubleGameOpen != null) DoubleGameOpen();
        }

        /// <summary>
        /// The server draws the card and settles the stake on its side too, so it is told the stake
        /// and the pick.
        /// </summary>
        private void Gamble(string url, int choice, int multiplier)
        {
            if (_inRequest) return;
            _inRequest = true;
            _choice = choice;
            _multiplier = multiplier;
            SetButtonsInteractable(false);

            var request = new PanHTTPRequest(new Uri(url), HTTPMethods.Post, OnGambleRequestFinished);
            request.AddField("amount", _stake.ToString());
            request.AddField("choice", choice.ToString());
            request.SendRequest(PanRequestTypes.Critical);
        }

        private void OnGambleRequestFinished(HTTPRequest originalRequest, HTTPResponse response)
        {
            if (response == null || response.StatusCode != 200)
            {
                // Nothing was drawn; the player may pick again or take the win.
                _log.Error("Bad Gamble Request -> " + (response == null ? "no response" : response.StatusCode + " " + response.DataAsText));
                _inRequest = false;
                SetButtonsInteractable(true);
                return;
            }

            var random = JsonMapper.ToObject<GambleResponseDTO>(response.DataAsText).random;
            var won = random == _choice;
            _round++;
            CardText.text = _multiplier == 2 ? Colours[random] : Suits[random];

            if (DoubleGameActionDone != null) DoubleGameActionDone(_stake, won ? _multiplier : 0, _round);

            if (won)
            {
                _stake *= _multiplier;
                UpdateTexts();
                _inRequest = false;
                SetButtonsInteractable(true);
            }
            else
            {
                // _inRequest stays set, so nothing can be picked or taken while the miss shows.
                _stake = 0;
                UpdateTexts();
                StartCoroutine(EndAfterMiss());
            }
        }

        /// <summary>
        /// Leaves the drawn card on screen for a moment before closing.
        /// </summary>
        private IEnumerator EndAfterMiss()
        {
            yield return new WaitForSeconds(1.5f);
            End();
        }

        private void End()
        {
            SetButtonsInteractable(false);
            GameController.Instance.CurrentSceneSlotGame.ButtonEnable(true);
            GameController.Instance.CurrentSceneSlotGame.OnDoubleGameEnd(_stake - _startWin);

            if (DoubleGameTookWin != null) DoubleGameTookWin(_startWin, _stake, _round);

            gameObject.SetActive(false);
            if (DoubleGameHide != null) DoubleGameHide();
            if (DoubleGameClose != null) DoubleGameClose();
        }

        private void UpdateTexts()
        {
            WinText.text = _stake.ToString("n0");
            DoubleWinText.text = (_stake * 2).ToString("n0");
            QuadWinText.text = (_stake * 4).ToString("n0");
        }

        private void SetButtonsInteractable(bool interactable)
        {
            RedButton.interactable = interactable;
            BlackButton.interactable = interactable;
            HeartsButton.interactable = interactable;
            DiamondsButton.interactable = interactable;
            ClubsButton.interactable = interactable;
            SpadesButton.interactable = interactable;
            TakeButton.interactable = interactable;
        }
    }
}
