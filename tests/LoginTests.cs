using System.Collections.Generic;
using System.Net.Http;
using Assets.Scripts.Controllers;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class LoginTests
    {
        /// <summary>A player the server knows comes back: the stored id logs in (no new account, no
        /// first slot), and the lobby opens with the budget the server holds for that player.</summary>
        [Fact]
        public void AKnownPlayerLogsInAndTheLobbyShowsTheServersBudget()
        {
            using (var game = new TestGame())
            {
                string id;
                using (var http = new HttpClient())
                {
                    var form = new FormUrlEncodedContent(new Dictionary<string, string> { { "deviceId", "earlier-device" }, { "platformUserId", "" } });
                    var reply = http.PostAsync(game.Server.Url + "/account/registerUser", form).Result;
                    id = (string)JObject.Parse(reply.Content.ReadAsStringAsync().Result)["id"];
                }
                game.Server.Game.Find(id).Budget = 123456;
                PlayerPrefs.SetString("UserID", id);

                game.Tap("WofController/SkipButton");
                game.RunUntil(() => TestGame.Controller.LobbyTransform.gameObject.activeInHierarchy && LobbyController.Instance.IsLobbyReady, "the lobby");
                game.RunUntil(() => game.Screen().Contains("BudgetText: 123,456"), "the server's budget");

                Assert.Equal(id, TestGame.Controller.ActiveUser.UserID);
                Assert.False(TestGame.Controller.IsFirstTime);
                Assert.False(TestGame.Controller.IsInGame);
            }
        }

        /// <summary>A player never asked about push notifications gets the prompt after log-in; "yes" sends
        /// the device's push ids to the server.</summary>
        [Fact]
        public void YesToThePushPromptSendsThePushIdsToTheServer()
        {
            using (var game = new TestGame())
            {
                PlayerPrefs.DeleteKey("NotificationPopupWillShown");
                game.Tap("WofController/SkipButton");
                game.Tap("NotificationPopup/YesButton");

                game.RunUntil(() => game.ServerPlayer.PushToken == OneSignal.TestPushToken, "the push ids on the server");
                Assert.Equal(OneSignal.TestUserId, game.ServerPlayer.PushId);
            }
        }

        /// <summary>A player whose rank rose since this device's last log-in gets the rank-up popup with the
        /// new rank.</summary>
        [Fact]
        public void ALogInAtAHigherRankOpensTheRankUpPopup()
        {
            using (var game = new TestGame())
            {
                game.KnownPlayer(p =>
                {
                    p.StatusPoints = 150;
                    p.Rank = 1;
                });
                PlayerPrefs.SetInt("LastRank", 0);
                game.Tap("WofController/SkipButton");

                game.RunUntil(() => game.IsShown("RankUpPopup/AwesomeButton"), "the rank-up popup");
                Assert.Equal("Silver", game.TextOf("RankUpPopup/RankText"));
                game.Tap("RankUpPopup/AwesomeButton");
                game.RunUntil(() => !game.IsShown("RankUpPopup"), "the rank-up popup to close");
            }
        }
    }
}
