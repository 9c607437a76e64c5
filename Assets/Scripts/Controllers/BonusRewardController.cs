/*
 * Asks the server for the hourly bonus and applies the answer. On status 200 it parses the
 * response, advances the user's consecutive-bonus count, credits the reward as gold after a delay
 * and raises RewardReceived with the result; otherwise it raises RewardReceived with null.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Helpers;
using BestHTTP;
using LitJson;
using System;
using Assets.Dranolio.PanLog;
using UnityEngine;

namespace Assets.Scripts.Controllers
{
    public class BonusRewardController : MonoBehaviour
    {
        private readonly PanLog _log = new PanLog(nameof(BonusRewardController), DebugLevels.Log);

        public long[] HourlyBonusRewards;

        public int HourlyBonusTimeInterval;

        /// <summary>
        /// Reads GameController.Instance on every access.
        /// </summary>
        private GameController _gameController => GameController.Instance;

        public static event Action<RewardRequestDTO> RewardReceived;

        #region Hourly Reward

        public void GetHourlyReward()
        {
            var request = new PanHTTPRequest(new Uri(ConnectionController.CheckHourlyBonusRewardUrl), HTTPMethods.Post, OnHourlyRewardRequestFinished);
            request.SendRequest(PanRequestTypes.Critical);
        }

        private void OnHourlyRewardRequestFinished(HTTPRequest originalrequest, HTTPResponse response)
        {
            // No response (a network error or timeout) takes the failure path too.
            if (response != null && response.StatusCode == 200)
            {
                var requestResult = JsonMapper.ToObject<RewardRequestDTO>(response.DataAsText);

                // The count cycles 1 to 5: a count of 5 becomes 6 and is reset to 1.
                _gameController.ActiveUser.ConsecutiveHourlyBonus++;
                if (_gameController.ActiveUser.ConsecutiveHourlyBonus > 5)
                {
                    _gameController.ActiveUser.ConsecutiveHourlyBonus = 1;
                }
                // Gold is credited 1.1 s later from the balance at that moment, while
                // RewardReceived fires now, so listeners run before the balance changes.
                GameController.Instance.DoAfterGivenTime(1.1f, () =>
                {
                    _gameController.SetGold(_gameController.GetGold() + requestResult.reward);
                });


                if (RewardReceived != null)
                {
                    RewardReceived.Invoke(requestResult);
                }
            }
            else
            {
                _log.Error("Bad Reward Request!");
                // Listeners receive null on failure and have to handle it.
                if (RewardReceived != null)
                {
                    RewardReceived.Invoke(null);
                }
            }
        }

        #endregion
    }
}
