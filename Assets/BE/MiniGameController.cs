using System;
using System.Collections;
using Assets.Dranolio.PanLog;
using Assets.Scripts.Controllers;
using Assets.Scripts.Helpers;
using BestHTTP;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace BE
{
    /// <summary>
    /// The bonus game: the player picks one of the machine's BonusRewards in each of BonusSteps
    /// steps. The server decides the prizes up front (MiniGameResponseDTO.result holds the reward
    /// index of each step), so the box picked only says where it is revealed. Rewards are in units
    /// of the line bet.
    /// </summary>
    public class MiniGameController : MonoBehaviour
    {
        public GameObject MiniGamePanel;
        public Button[] PickButtons; // one per choice of a step; each shows its reward in its Text
        public Text StepText;
        public Text TotalWinText;

        public event Action MiniGameFinish;

        public bool IsMiniGameActive { get; private set; }

        private readonly PanLog _log = new PanLog("MiniGameController", DebugLevels.Log);

        private int[] _result;
        private int _step;
        private long _win;
        private bool _canPick;

        private SlotGame _slot
        {
            get { return GameController.Instance.CurrentSlotGame; }
        }

        private void Awake()
        {
            for (var i = 0; i < PickButtons.Length; i++)
            {
                var pick = i;
                PickButtons[i].onClick.AddListener(() => OnPick(pick));
            }
            MiniGamePanel.SetActive(false);
        }

        public void StartMiniGame()
        {
            IsMiniGameActive = true;
            _result = null;
            _step = 0;
            _win = 0;
            SetCanPick(false);

            MiniGamePanel.SetActive(true);
            ShowStep();
            TotalWinText.text = "0";
            AudioController.Instance.PlayAudioClip(AudioClipType.MiniGame, GameController.Instance.CurrentSceneSlotGame.SlotMachineAudios.MiniGameBackgrounAudioClip);

            // The server keeps the pending bonus of the last spin, so the request carries nothing.
            var request = new PanHTTPRequest(new Uri(ConnectionController.MiniGameUrl), HTTPMethods.Post, OnMiniGameRequestFinished);
            request.SendRequest(PanRequestTypes.Critical);
        }

        private void OnMiniGameRequestFinished(HTTPRequest originalRequest, HTTPResponse response)
        {
            if (response == null || response.StatusCode != 200)
            {
                // Without the prizes there is nothing to pick: the bonus ends paying nothing.
                _log.Error("Bad MiniGame Request -> " + (response == null ? "no response" : response.StatusCode + " " + response.DataAsText));
                Finish();
                return;
            }

            _result = JsonMapper.ToObject<MiniGameResponseDTO>(response.DataAsText).result;
            SetCanPick(true);
        }

        /// <summary>
        /// Shows as many closed boxes as the step has rewards.
        /// </summary>
        private void ShowStep()
        {
            var rewards = _slot.SlotMachine.BonusRewards[_step];
            for (var i = 0; i < PickButtons.Length; i++)
            {
                PickButtons[i].gameObject.SetActive(i < rewards.Length);
                PickButtons[i].GetComponentInChildren<Text>(true).text = string.Empty;
            }
            StepText.text = string.Format("Pick {0}/{1}", _step + 1, _slot.SlotMachine.BonusSteps);
        }

        /// <summary>
        /// The picked box shows the step's prize; the others show the rest of the step's rewards.
        /// </summary>
        private void OnPick(int pick)
        {
            if (!_canPick) return;
            SetCanPick(false);

            var rewards = _slot.SlotMachine.BonusRewards[_step];
            var prize = _result[_step];
            var other = 0;
            for (var i = 0; i < rewards.Length; i++)
            {
                if (i == pick) continue;
                if (other == prize) other++;
                PickButtons[i].GetComponentInChildren<Text>().text = (rewards[other] * _slot.RealBet).ToString("n0");
                other++;
            }
            PickButtons[pick].GetComponentInChildren<Text>().text = (rewards[prize] * _slot.RealBet).ToString("n0");
            AudioController.Instance.PlayAudioClip(AudioClipType.Effect, GameController.Instance.CurrentSceneSlotGame.SlotMachineAudios.MiniGameChoiceAudioClip);

            _win += rewards[prize];
            TotalWinText.text = (_win * _slot.RealBet).ToString("n0");
            _step++;

            StartCoroutine(NextStep());
        }

        private IEnumerator NextStep()
        {
            yield return new WaitForSeconds(1.5f);

            if (_step < _slot.SlotMachine.BonusSteps)
            {
                ShowStep();
                SetCanPick(true);
            }
            else
            {
                Finish();
            }
        }

        /// <summary>
        /// The boxes can be tapped only while a pick is awaited (the prizes are in, no box is
        /// being revealed).
        /// </summary>
        private void SetCanPick(bool canPick)
        {
            _canPick = canPick;
            foreach (var pickButton in PickButtons)
                pickButton.interactable = canPick;
        }

        /// <summary>
        /// Hands the win to the slot game, tells the server the bonus is over, and raises
        /// MiniGameFinish; the slot scene hides the game afterwards.
        /// </summary>
        private void Finish()
        {
            _slot.BonusGameWin = _win;

            var request = new PanHTTPRequest(new Uri(ConnectionController.MiniGameEnd), HTTPMethods.Post, OnMiniGameEndRequestFinished);
            request.SendRequest(PanRequestTypes.Critical);

            if (MiniGameFinish != null) MiniGameFinish();
        }

        private void OnMiniGameEndRequestFinished(HTTPRequest originalRequest, HTTPResponse response)
        {
            if (response == null || response.StatusCode != 200)
            {
                _log.Error("Bad MiniGameEnd Request -> " + (response == null ? "no response" : response.StatusCode + " " + response.DataAsText));
            }
        }

        public void HideMiniGame()
        {
            MiniGamePanel.SetActive(false);
            IsMiniGameActive = false;
            AudioController.Instance.StopAudioClip(AudioClipType.MiniGame);
        }
    }
}
