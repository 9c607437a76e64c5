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
    }
}
