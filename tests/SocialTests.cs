using System.Collections.Generic;
using System.Net.Http;
using Assets.Scripts.Controllers;
using Newtonsoft.Json.Linq;
using Player;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class SocialTests
    {
        static GameController Game => TestGame.Controller;

        /// <summary>From the slot to the lobby, past the offers that come up one after another on its
        /// first opening.</summary>
        static void LobbyWithoutOffers(TestGame game)
        {
            game.GoToLobby();
            foreach (var offer in new[] { "WelcomeOfferPopup", "SubscriptionPromotionPopup" })
            {
                game.RunUntil(() => game.IsShown(offer), offer);
                game.CloseAllPopups();
            }
        }

        /// <summary>Opens the profile and types a new name after tapping the name's edit button.</summary>
        static void Rename(TestGame game, string name)
        {
            game.Tap("AvatarHolder");
            game.RunUntil(() => game.IsShown("ProfileView/UserNameInputField"), "the profile");
            game.Run(0.5f);
            game.Tap("EditUserNameButton");
            Assert.Equal("typed into UserNameInputField", Commands.Type("UserNameInputField", name));
            game.Run(1f);
        }

        [Fact]
        public void TheProfileRenamesThePlayer()
        {
            using (var game = new TestGame())
            {
                game.SkipWheelIntoFirstSlot();
                Rename(game, "Neo");

                Assert.Equal("Neo", Game.ActiveUser.UserName);
                Assert.Equal("Neo", game.ServerPlayer.UserName);
                Assert.Contains("UserNameInputField [input] \"Neo\"", game.Screen());
                Assert.False(game.IsShown("ProfileView/ErrorText"));
            }
        }

        /// <summary>An empty name is refused at once, a taken one by the server: the name stays and
        /// the profile says why.</summary>
        [Theory]
        [InlineData("", "Please enter your user name.")]
        [InlineData("Taken", "Username is already taken.")]
        public void ARefusedNameLeavesTheNameAndSaysWhy(string name, string error)
        {
            using (var game = new TestGame())
            {
                game.SkipWheelIntoFirstSlot();
                game.Server.Game.Find(Register(game)).UserName = "Taken";
                var before = Game.ActiveUser.UserName;
                Rename(game, name);

                Assert.Contains("ErrorText: " + error, game.Screen());
                Assert.Equal(before, Game.ActiveUser.UserName);
                Assert.Equal(before, game.ServerPlayer.UserName);
            }
        }

        /// <summary>A player the server knows, as another device registered it; returns its id.</summary>
        static string Register(TestGame game)
        {
            using (var http = new HttpClient())
            {
                var form = new FormUrlEncodedContent(new Dictionary<string, string> { { "deviceId", "other-device" }, { "platformUserId", "" } });
                var reply = http.PostAsync(game.Server.Url + "/account/registerUser", form).Result;
                return (string)JObject.Parse(reply.Content.ReadAsStringAsync().Result)["id"];
            }
        }

        /// <summary>A win in a slot puts the player on the week's leaderboard with the coins won.</summary>
        [Fact]
        public void TheLeaderboardListsThePlayerWithTheCoinsWon()
        {
            using (var game = new TestGame())
            {
                game.SkipWheelIntoFirstSlot();
                // The middle row pays three of symbol 0.
                game.Server.Game.Decks.Enqueue(new[] { 1, 0, 2, 2, 0, 3, 3, 0, 4, 4, 5, 6, 5, 6, 1 });
                var slot = Game.CurrentSlotGame;
                game.Tap("SpinButton");
                game.RunUntil(() => slot.InResult && !slot.SpinController.InSpin, "the spin's result");
                var won = slot.TotalSpinWin.ToString("N0");
                LobbyWithoutOffers(game);

                game.Tap("LeaderboardButton");
                game.RunUntil(() => game.IsShown("LeaderboardElement(Clone)"), "the leaderboard's rows");
                var board = game.Screen();
                Assert.Contains("GainedCoinText: " + won, board);
                Assert.Contains("NameText: " + Game.ActiveUser.UserName, board);
            }
        }

        /// <summary>A prize won at the last reset waits in the lobby; collecting it pays it once.</summary>
        [Fact]
        public void ALeaderboardPrizeIsCollectedInTheLobby()
        {
            using (var game = new TestGame())
            {
                var id = Register(game);
                var player = game.Server.Game.Find(id);
                player.LbPrize = 25000;
                PlayerPrefs.SetString("UserID", id);

                game.Tap("WofController/SkipButton");
                game.RunUntil(() => game.Screen().Contains("You have won 25,000 coins from leaderboard."), "the prize");
                var budget = player.Budget;
                game.Tap("GeneralInfoPopup/Button1");

                game.RunUntil(() => Game.GetGold() == budget + 25000, "the prize's coins");
                Assert.Equal(budget + 25000, player.Budget);
                Assert.Equal(0, player.LbPrize);
                Assert.Equal(0, Game.ActiveUser.LBPrize);
            }
        }

        /// <summary>The guest connects with Facebook from the lobby menu: the server links the account
        /// to the Facebook user and pays the connect bonus, which the client shows.</summary>
        [Fact]
        public void FacebookConnectConvertsTheGuestAccount()
        {
            using (var game = new TestGame())
            {
                game.SkipWheelIntoFirstSlot();
                LobbyWithoutOffers(game);
                var budget = Game.GetGold();

                game.Tap("FacebookButton");
                game.RunUntil(() => Game.ActiveUser.ConvertedToFacebook, "the account's conversion");

                var facebookUser = Game.SocialController.FacebookUserID;
                Assert.False(string.IsNullOrEmpty(facebookUser));
                Assert.Equal(facebookUser, game.ServerPlayer.PlatformUserId);
                Assert.Equal(facebookUser, Game.ActiveUser.PlatformUserID);
                Assert.True(game.ServerPlayer.ConvertedToFacebook);
                Assert.Equal(budget + 2000, Game.GetGold());
                Assert.Equal(Game.GetGold(), game.ServerPlayer.Budget);
            }
        }

        /// <summary>The hourly bonus pays the streak's first reward; asked again within the hour it
        /// pays nothing.</summary>
        [Fact]
        public void TheHourlyBonusPaysOnceAnHour()
        {
            using (var game = new TestGame())
            {
                game.SkipWheelIntoFirstSlot();
                LobbyWithoutOffers(game);
                var budget = Game.GetGold();

                game.Tap("HourlyBonusButton");
                game.RunUntil(() => Game.GetGold() == budget + 1000, "the bonus");
                Assert.Equal(Game.GetGold(), game.ServerPlayer.Budget);
                Assert.Equal(1, Game.ActiveUser.ConsecutiveHourlyBonus);

                game.Tap("HourlyBonusButton");
                game.Run(2f);
                Assert.Equal(budget + 1000, Game.GetGold());
                Assert.Equal(budget + 1000, game.ServerPlayer.Budget);
            }
        }
    }
}
