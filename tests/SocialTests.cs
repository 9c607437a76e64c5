using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using Assets.Scripts.Controllers;
using Assets.Scripts.Model.DTO;
using Newtonsoft.Json.Linq;
using Player;
using SlotExtraLibrary.Helpers.ErrorCodes;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class SocialTests
    {
        static GameController Game => TestGame.Controller;

        /// <summary>From the slot to the lobby, past the offers of its first opening.</summary>
        static void LobbyWithoutOffers(TestGame game)
        {
            game.GoToLobby();
            game.CloseLobbyOffers();
        }

        /// <summary>Opens the profile and types a new name after tapping the name's edit button.</summary>
        static void Rename(TestGame game, string name)
        {
            game.Tap("AvatarHolder");
            game.RunUntil(() => game.IsShown("ProfileView/UserNameInputField"), "the profile");
            game.Run(0.5f);
            game.Tap("EditUserNameButton");
            Assert.Equal("typed into UserNameInputField", Commands.Type("UserNameInputField", name));
        }

        [Fact]
        public void TheProfileRenamesThePlayer()
        {
            using (var game = new TestGame())
            {
                game.SkipWheelIntoFirstSlot();
                Rename(game, "Neo");

                game.RunUntil(() => Game.ActiveUser.UserName == "Neo", "the new name");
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

                game.RunUntil(() => game.Screen().Contains("ErrorText: " + error), "the error");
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
                game.Spin(1, 0, 2, 2, 0, 3, 3, 0, 4, 4, 5, 6, 5, 6, 1);
                var won = Game.CurrentSlotGame.TotalSpinWin.ToString("N0");
                LobbyWithoutOffers(game);

                game.Tap("LeaderboardButton");
                game.RunUntil(() => game.IsShown("LeaderboardElement(Clone)"), "the leaderboard's rows");
                var board = game.Screen();
                Assert.Contains("GainedCoinText: " + won, board);
                Assert.Contains("NameText: " + Game.ActiveUser.UserName, board);
            }
        }

        /// <summary>The leaderboard rows shown now (the popup's recycled window).</summary>
        static int Rows(TestGame game) => game.Screen().Split('\n').Count(l => l.Trim() == "LeaderboardElement(Clone)");

        /// <summary>Opened first with one player on the board, then again once the week has more players
        /// than the popup's window: the window is full again.</summary>
        [Fact]
        public void TheLeaderboardReopenedWithMorePlayersFillsItsWindow()
        {
            using (var game = new TestGame())
            {
                game.SkipWheelIntoFirstSlot();
                LobbyWithoutOffers(game);
                game.Tap("LeaderboardButton");
                game.RunUntil(() => game.IsShown("LeaderboardElement(Clone)"), "the leaderboard's rows");
                Assert.Equal(1, Rows(game));
                game.Tap("LeaderboardPopup/PopupCloseButton");
                game.RunUntil(() => Nav.Popup.ActivePopupView == null, "the leaderboard to close");

                for (var i = 0; i < 14; i++)
                    Register(game);
                game.Tap("LeaderboardButton");
                game.RunUntil(() => game.IsShown("LeaderboardElement(Clone)"), "the leaderboard's rows");
                Assert.Equal(10, Rows(game));
            }
        }

        /// <summary>The last board came without the player (as a week's board before the player's first
        /// win); the next opening lists the player among the others.</summary>
        [Fact]
        public void TheLeaderboardListsThePlayerNewOnTheBoard()
        {
            using (var game = new TestGame())
            {
                game.SkipWheelIntoFirstSlot();
                LobbyWithoutOffers(game);
                var other = game.Server.Game.Find(Register(game));
                Game.LeaderboardController.PopulateLeaderboardUserDataList(new[] { new LeaderboardMemberDTO { userId = other.Id, userName = other.UserName } }, null);

                game.Tap("LeaderboardButton");
                game.RunUntil(() => game.IsShown("LeaderboardElement(Clone)"), "the leaderboard's rows");
                Assert.Equal(2, Rows(game));
                Assert.Equal(Game.ActiveUser.UserID, Game.LeaderboardController.ActiveLeaderboardUserData.UserID);
            }
        }

        /// <summary>A prize won at the last reset waits in the lobby, also when the week ended since the last
        /// log-in (the log-in's answer brings it); collecting it pays it once.</summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ALeaderboardPrizeIsCollectedInTheLobby(bool weekEndsBeforeTheLogIn)
        {
            using (var game = new TestGame())
            {
                // The week's only score takes first place: half of the 1,000,000 pool.
                var player = game.KnownPlayer(p => p.LeaderboardScore = weekEndsBeforeTheLogIn ? 1 : 0);
                if (weekEndsBeforeTheLogIn)
                    game.Server.Game.LeaderboardEnds = System.DateTime.UtcNow;
                else
                    player.LbPrize = 500000;

                game.Tap("WofController/SkipButton");
                // The lobby's first offer may come up before the prize: the player closes it.
                const string prize = "You have won 500,000 coins from leaderboard.";
                game.RunUntil(() => game.IsShown("SpecialDealPopup") || game.Screen().Contains(prize), "the lobby's popups");
                if (game.IsShown("SpecialDealPopup"))
                    game.Tap("SpecialDealPopup/PopupCloseButton");
                game.RunUntil(() => game.Screen().Contains(prize), "the prize");
                var budget = player.Budget;
                game.Tap("GeneralInfoPopup/Button1");

                game.RunUntil(() => Game.GetGold() == budget + 500000, "the prize's coins");
                Assert.Equal(budget + 500000, player.Budget);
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

        /// <summary>The lobby banner pages on by itself to its Facebook slide (its second dot lit); a tap on
        /// the banner then connects the guest with Facebook.</summary>
        [Fact]
        public void TheLobbyBannerPagesToTheFacebookSlideWhichConnects()
        {
            using (var game = new TestGame())
            {
                game.SkipWheelIntoFirstSlot();
                LobbyWithoutOffers(game);

                var dots = LobbyController.Instance.LobbyAnnouncementController.PageCircles;
                game.RunUntil(() => dots[1].color != Color.white, "the banner's Facebook slide");
                game.Tap("HorizontalScrollSnap(Clone)");
                game.RunUntil(() => Game.ActiveUser.ConvertedToFacebook, "the account's conversion");
                Assert.Equal(Game.SocialController.FacebookUserID, game.ServerPlayer.PlatformUserId);
            }
        }

        /// <summary>The Facebook user already owns another account: the player picks in the override
        /// popup either that account (played on from here, its rank kept as this device's last) or this one (the link
        /// moves to it).</summary>
        [Theory]
        [InlineData("OverrideAccountToFacebookButton", true)]
        [InlineData("OverrideFacebookToAccountButton", false)]
        public void FacebookConnectToAnOwnedAccountLetsThePlayerPickTheAccount(string choice, bool playsTheOther)
        {
            using (var game = new TestGame())
            {
                var other = game.Server.Game.Find(Register(game));
                other.PlatformUserId = Facebook.Unity.FB.TestUserId;
                other.Budget = 777777;
                other.StatusPoints = 150;
                other.Rank = 1;
                game.SkipWheelIntoFirstSlot();
                LobbyWithoutOffers(game);
                var guest = game.ServerPlayer;

                game.Tap("FacebookButton");
                game.RunUntil(() => game.Screen().Contains("HeaderText: CONVERT ACCOUNT"), "the override popup");
                game.Tap(choice);
                game.RunUntil(() => Game.ActiveUser.PlatformUserID == Facebook.Unity.FB.TestUserId, "the linked account");

                var played = playsTheOther ? other : guest;
                Assert.Equal(played.Id, Game.ActiveUser.UserID);
                Assert.Equal(played.Id, PlayerPrefs.GetString("UserID"));
                Assert.Equal(played.Budget, Game.GetGold());
                // The rank the next log-in compares with: that of the account played on.
                Assert.Equal(played.Rank, PlayerPrefs.GetInt("LastRank", -1));
                Assert.Equal(Facebook.Unity.FB.TestUserId, played.PlatformUserId);
                Assert.Null((playsTheOther ? guest : other).PlatformUserId);
                game.RunUntil(() => !game.IsShown("FbLoginSlideObject"), "the lobby's Facebook slide to go");
            }
        }

        /// <summary>The same clash for a new player still in the first slot: the popup closes with the choice,
        /// and the lobby, opened for the first time after it, has its tiles.</summary>
        [Fact]
        public void AnAccountClashInTheFirstSlotLeavesTheLobbyItsTiles()
        {
            using (var game = new TestGame())
            {
                game.Server.Game.Find(Register(game)).PlatformUserId = Facebook.Unity.FB.TestUserId;
                game.SkipWheelIntoFirstSlot();

                game.Tap("FacebookButton");
                game.RunUntil(() => game.Screen().Contains("HeaderText: CONVERT ACCOUNT"), "the override popup");
                game.Tap("OverrideFacebookToAccountButton");
                game.RunUntil(() => Game.ActiveUser.PlatformUserID == Facebook.Unity.FB.TestUserId, "the linked account");
                game.GoToLobby();

                Assert.True(game.IsShown("SlotItem(Clone)"));
            }
        }

        /// <summary>The clash from the loading screen's Facebook offer, by a player who put the push prompt off:
        /// the prompt waits, the loading closes and CONVERT ACCOUNT opens after the wheel.</summary>
        [Fact]
        public void AClashFromTheLoadingScreensOfferOpensTheOverridePopup()
        {
            using (var game = new TestGame())
            {
                game.Server.Game.Find(Register(game)).PlatformUserId = Facebook.Unity.FB.TestUserId;
                game.KnownPlayer(p => { });
                PlayerPrefs.SetInt("SessionCount", game.Server.Game.Data.generalInfo.clientConfigData.minLoginCountForFb - 1);
                PlayerPrefs.DeleteKey("NotificationPopupWillShown");

                game.Tap("ButtonLoginWithFb");
                game.RunUntil(() => !Assets.Scripts.Controllers.Loading.LoadingController.Instance.IsActive, "the loading to close");
                game.Tap("WofController/SkipButton");
                game.RunUntil(() => game.Screen().Contains("HeaderText: CONVERT ACCOUNT"), "the override popup");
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

                var refused = false;
                BonusRewardController.RewardReceived += reward => refused = reward == null;
                game.Tap("HourlyBonusButton");
                game.RunUntil(() => refused, "the refusal");
                game.Run(2f);
                Assert.Equal(budget + 1000, Game.GetGold());
                Assert.Equal(budget + 1000, game.ServerPlayer.Budget);
            }
        }

        /// <summary>The server fails the profile's request: the profile doesn't open without one, and opens
        /// on the next tap once the server answers.</summary>
        [Fact]
        public void AFailedProfileRequestLeavesTheProfileClosed()
        {
            using (var game = new TestGame())
            {
                game.SkipWheelIntoFirstSlot();
                var routes = (Dictionary<string, Func<GameServer.Request, GameServer.Reply>>)typeof(GameServer.Game)
                    .GetField("_routes", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game.Server.Game);
                var profile = routes["/account/getUserProfile"];
                var asked = false;
                routes["/account/getUserProfile"] = r => { asked = true; return GameServer.Reply.Error(500, ErrorCodes.InternalServerError); };

                game.Tap("AvatarHolder");
                game.RunUntil(() => asked, "the profile's request");
                game.Run(2f);
                Assert.Null(Nav.Popup.ActivePopupView);
                Assert.False(game.IsShown("ProfileView"));

                routes["/account/getUserProfile"] = profile;
                game.Tap("AvatarHolder");
                game.RunUntil(() => game.IsShown("ProfileView/StatCoinsValue"), "the profile's stats");
                Assert.Equal(Game.GetGold().ToString("N0"), game.TextOf("StatCoinsValue"));
            }
        }

        /// <summary>After a Facebook connect the profile opens with the fetched picture and the player's stats.</summary>
        [Fact]
        public void TheProfileOpensAfterAFacebookConnect()
        {
            using (var game = new TestGame())
            {
                game.SkipWheelIntoFirstSlot();
                LobbyWithoutOffers(game);
                game.Tap("FacebookButton");
                game.RunUntil(() => Game.ActiveUser.ConvertedToFacebook && Game.WofController.FbProfileImageTexture != null, "the connect and its picture");

                game.Tap("AvatarHolder");
                game.RunUntil(() => game.IsShown("ProfileView/StatCoinsValue"), "the profile's stats");
                Assert.Equal(Game.GetGold().ToString("N0"), game.TextOf("StatCoinsValue"));
            }
        }
    }
}
