using System;
using System.IO;
using System.Linq;
using Assets.Dranolio.PanNavigation.Models;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Loading;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The start-up, log-in and lobby jobs, played through the Player's scenes.</summary>
    public class CoreTests
    {
        /// <summary>A required version above the client's leaves only the update: no log-in follows.</summary>
        [Fact]
        public void ARequiredUpdateStopsTheStartAtTheUpdateDialog()
        {
            using (var game = new TestGame())
            {
                game.Server.Game.Data.serverVersion.requiredVersion = 1;
                game.RunUntil(() => game.IsShown("UpdateAvailableDialog"), "the update dialog");
                game.Run(3);

                var screen = game.Screen();
                Assert.Contains("DescriptionText: Please update SlotExtra to continue playing!", screen);
                Assert.DoesNotContain("LaterButton", screen);
                Assert.Null(TestGame.Controller.ActiveUser.UserID);
            }
        }

        /// <summary>An optional update can be put off: Later closes the dialog and the player is registered.</summary>
        [Fact]
        public void AnOptionalUpdateCanBePutOffAndTheStartGoesOn()
        {
            using (var game = new TestGame())
            {
                game.Server.Game.Data.serverVersion.optionalVersion = 1;
                game.RunUntil(() => game.IsShown("UpdateAvailableDialog"), "the update dialog");
                Assert.Contains("DescriptionText: Please update SlotExtra to discover latest features!", game.Screen());

                game.Tap("LaterButton");
                game.RunUntil(() => game.IsShown("WofController/SkipButton"), "the daily wheel");

                Assert.False(game.IsShown("UpdateAvailableDialog"));
                Assert.NotNull(game.ServerPlayer);
            }
        }

        /// <summary>With the server away the start shows the no-internet overlay; once it is back, Try
        /// Again asks again and the player is registered.</summary>
        [Fact]
        public void AFailedRequestShowsNoInternetAndTryAgainRecovers()
        {
            using (var game = new TestGame())
            {
                var port = game.Server.Port;
                game.Server.Stop();
                game.RunUntil(() => game.IsShown("NoInternetOverlay"), "the no-internet overlay");
                // The loading overlay's own connection check (2 s after start) hides it and retries once.
                game.Run(3);
                game.RunUntil(() => game.IsShown("NoInternetOverlay"), "the retry to fail");
                var screen = game.Screen();
                Assert.Contains("ContentText: There is no internet connection. / Please check your device settings.", screen);
                Assert.Contains("ButtonText: Try Again", screen);

                game.Server.Start(port);
                game.Tap("TryAgainButton");
                game.RunUntil(() => game.IsShown("WofController/SkipButton"), "the daily wheel");

                Assert.False(game.IsShown("NoInternetOverlay"));
                Assert.NotNull(game.ServerPlayer);
            }
        }

        /// <summary>A player the server has (registered from another device), stored as this device's.</summary>
        static GameServer.Player KnownPlayer(TestGame game)
        {
            var reply = game.Server.Game.Handle(new GameServer.Request("/account/registerUser", null, null, "deviceId=earlier-device", null));
            var player = game.Server.Game.Find((string)JObject.Parse(reply.Body)["id"]);
            PlayerPrefs.SetString("UserID", player.Id);
            return player;
        }

        /// <summary>The known player's start: past the daily wheel into the lobby, the offers closed.</summary>
        static void IntoLobby(TestGame game)
        {
            game.Tap("WofController/SkipButton");
            game.RunUntil(() => TestGame.Controller.LobbyTransform.gameObject.activeInHierarchy && LobbyController.Instance.IsLobbyReady, "the lobby");
            game.CloseAllPopups();
        }

        /// <summary>At the log-in count the config names, the first loading ends with the Facebook offer;
        /// Later tells the server and closes the loading.</summary>
        [Fact]
        public void TheFacebookOfferAtTheFirstLoadingCanBePutOff()
        {
            using (var game = new TestGame())
            {
                var player = KnownPlayer(game);
                PlayerPrefs.SetInt("SessionCount", game.Server.Game.Data.generalInfo.clientConfigData.minLoginCountForFb - 1);
                game.RunUntil(() => game.IsShown("FacebookLoginView"), "the Facebook offer");
                Assert.Contains("TextCoinAmount: 2,000", game.Screen());

                game.Tap("ButtonLater");
                game.RunUntil(() => !LoadingController.Instance.IsActive, "the loading to close");

                Assert.False(game.IsShown("FacebookLoginView"));
                Assert.True(DateTime.UtcNow - player.LastFbPostponeDate < TimeSpan.FromMinutes(1));
            }
        }

        /// <summary>A tile above the player's level shows the level it needs; a tap slides its level
        /// info out instead of opening the slot.</summary>
        [Fact]
        public void ALockedTileShowsItsLevel()
        {
            using (var game = new TestGame())
            {
                KnownPlayer(game);
                IntoLobby(game);
                Assert.Contains("LockText: Level 3", game.Screen());

                game.Tap("SlotItem(Clone)#2");
                game.Run(1);
                var levelInfo = (RectTransform)Player.Commands.Find("SlotItem(Clone)#2").GetComponent<Assets.Scripts.View.SlotItemUI>().LevelInfo.transform;
                Assert.Equal(-27f, levelInfo.anchoredPosition.x);
                Assert.False(TestGame.Controller.IsInGame);
            }
        }

        /// <summary>A slot not on the device asks for its download; Download Now fetches it, and the
        /// tile then opens the slot.</summary>
        [Fact]
        public void ATileNotDownloadedAsksForTheDownloadAndThenOpens()
        {
            using (var game = new TestGame())
            {
                KnownPlayer(game);
                IntoLobby(game);
                game.Tap("SlotItem(Clone)");
                game.RunUntil(() => game.IsShown("DownloadRequiredPopup"), "the download popup");
                var screen = game.Screen();
                Assert.Contains("HeaderText: Download Required", screen);
                Assert.Contains("ButtonText: Download Now", screen);

                var tile = Player.Commands.Find("SlotItem(Clone)").GetComponent<Assets.Scripts.View.SlotItemUI>();
                game.Tap("DownloadNowButton");
                game.RunUntil(() => tile.SlotItem.IsDownloaded && !tile.DownloadableLayer.activeSelf && !tile.DownloadingLayer.activeSelf, "the download");
                game.CloseAllPopups();
                game.Tap("SlotItem(Clone)");
                game.RunUntil(() => TestGame.Controller.IsInGame && TestGame.Controller.CurrentSceneSlotGame != null, "the slot");
                Assert.Equal("EgyptSlot", TestGame.Controller.CurrentSlotMachine.Name);
            }
        }

        /// <summary>The top bar shows the player's budget and level; the avatar opens the profile.</summary>
        [Fact]
        public void TheTopBarShowsLevelAndBudgetAndOpensTheProfile()
        {
            using (var game = new TestGame())
            {
                var player = KnownPlayer(game);
                player.Level = 4;
                player.Budget = 7654321;
                IntoLobby(game);
                var screen = game.Screen();
                Assert.Contains("LevelSummaryText: Lv. 4", screen);
                Assert.Contains("BudgetText: 7,654,321", screen);

                game.Tap("AvatarHolder");
                game.RunUntil(() => game.Screen().Contains("UserNameInputField [input] \"" + player.UserName + "\""), "the profile");
                Assert.Contains("StatCoinsValue: 7,654,321", game.Screen());
            }
        }

        /// <summary>Four slots of the VIP room (copies of the first slot's entry), so that it fills the lobby.</summary>
        static void AddVipSlots(TestGame game)
        {
            T[] WithVipSlots<T>(T[] infos) => infos.Concat(Enumerable.Range(infos.Length + 1, 4)
                .Select(id => { var info = JObject.FromObject(infos[0]); info["Id"] = id; info["IsVip"] = true; return info.ToObject<T>(); })).ToArray();
            var package = game.Server.Game.Data.generalInfo.lobbyInfo.SlotPackageInfos[0];
            package.SlotItemInfos = WithVipSlots(package.SlotItemInfos);
        }

        /// <summary>The VIP room button: a rank without the VIP room is offered VIP; a rank with it
        /// switches the lobby to the VIP room (its slots from the server), and the lobby button back.</summary>
        [Theory]
        [InlineData(0)]
        [InlineData(5)]
        public void TheVipRoomButtonOpensTheVipRoomOrOffersVip(int rank)
        {
            using (var game = new TestGame())
            {
                AddVipSlots(game);
                var player = KnownPlayer(game);
                player.Rank = rank;
                IntoLobby(game);
                game.Tap("VipRoomButton");
                game.Run(1);

                var screen = game.Screen();
                if (game.Server.Game.Data.generalInfo.clientConfigData.rankBenefits[rank].isVipRoomAvailable)
                {
                    // The VIP room: its slots instead of the locked one, and the way back.
                    Assert.Contains("LobbyRoomButton [button]", screen);
                    Assert.DoesNotContain("LockText", screen);
                    game.Tap("LobbyRoomButton");
                    game.Run(1);
                    Assert.Contains("LockText: Level 3", game.Screen());
                }
                else
                {
                    Assert.Contains("ExtraSpinPercentText: +50%", screen);
                    game.Tap("PopupCloseButton");
                    game.RunUntil(() => game.Screen().Contains("VipRoomButton [button]"), "the VIP room button back");
                }
            }
        }

        /// <summary>The settings menu: sound and music switched off are kept in PlayerPrefs, so the next
        /// start has them off (toggles and sources).</summary>
        [Fact]
        public void SoundAndMusicSwitchedOffStayOffAtTheNextStart()
        {
            var prefs = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".json");
            try
            {
                foreach (var start in new[] { 1, 2 })
                    using (var game = new TestGame())
                    {
                        UnityHost.PrefsPath = prefs;
                        KnownPlayer(game);
                        // The second start's loading ends with the Facebook offer (at the log-in count the config names).
                        if (start == 2)
                            game.Tap("ButtonLater");
                        IntoLobby(game);
                        game.Tap("MenuButton");
                        if (start == 1)
                        {
                            Assert.Contains("SoundToggle [toggle on]", game.Screen());
                            game.Tap("SoundToggle");
                            game.Tap("MusicToggle");
                            continue;
                        }
                        var screen = game.Screen();
                        Assert.Contains("SoundToggle [toggle off]", screen);
                        Assert.Contains("MusicToggle [toggle off]", screen);
                        Assert.True(AudioController.Instance.LobbyBackgroundAudioSource.mute);
                        Assert.True(AudioController.Instance.GeneralButtonAudioSource.mute);
                    }
            }
            finally
            {
                File.Delete(prefs);
            }
        }

        /// <summary>The pay table from the slot's menu pages through the symbols' pays, the special
        /// symbols and the last page; closed, it opens again on its first page.</summary>
        [Fact]
        public void ThePayTablePagesThroughAndOpensAgainOnItsFirstPage()
        {
            using (var game = new TestGame())
            {
                game.SkipWheelIntoFirstSlot();
                game.Tap("MenuButton");
                game.Tap("PayTableButton");
                game.RunUntil(() => game.IsShown("PayTableController/Page1"), "the pay table");
                // The deck's symbol 6 pays 20, 60 and 250 for three, four and five.
                Assert.Contains("Pays5: 5. 250", game.Screen());

                game.Tap("RightButton");
                Assert.Contains("Wild (art Symbol9)", game.Screen());
                game.Tap("RightButton");
                Assert.True(game.IsShown("PayTableController/Page3"));
                Assert.DoesNotContain("RightButton [button]", game.Screen());

                game.Tap("PopupCloseButton");
                game.RunUntil(() => Nav.Popup.ActivePopupView == null, "the pay table to close");
                game.Tap("MenuButton");
                game.Tap("PayTableButton");
                game.RunUntil(() => game.IsShown("PayTableController/Page1"), "the pay table again");
            }
        }

        /// <summary>Popups registered together open one at a time, stacked ones before queued ones, each
        /// after the one before has closed; one closed under its other name (VogoRapor) closes. While a
        /// popup shows, its blur hides layer 10 from the camera; once they are all closed the camera
        /// draws every layer again.</summary>
        [Fact]
        public void PopupsOpenOneAtATimeInOrderAndTheBlurGoesWithThem()
        {
            using (var game = new TestGame())
            {
                KnownPlayer(game);
                IntoLobby(game);
                var opened = new System.Collections.Generic.List<ContentType>();
                Nav.Popup.Opened += opened.Add;
                Nav.Popup.Register(new NavParams(ContentType.VIP, NavigationType.Queue));
                Nav.Popup.Register(new NavParams(ContentType.PiggyBank, NavigationType.Queue));
                Nav.Popup.Register(new NavParams(ContentType.VogoRapor, NavigationType.Page));

                game.RunUntil(() => opened.Count == 1, "the first popup");
                Assert.Equal(ContentType.RateUs, opened[0]);
                Assert.False(game.IsShown("VIPPopup") || game.IsShown("PiggyPopup"));
                Assert.Equal(0, Camera.main.cullingMask & 1 << 10);
                Nav.Popup.Close(ContentType.VogoRapor);
                game.RunUntil(() => opened.Count == 2, "the next popup");
                // (The lobby's own offers may come in between.)
                game.CloseAllPopups();

                Assert.Equal(new[] { ContentType.RateUs, ContentType.VIP, ContentType.PiggyBank },
                    opened.Where(t => t == ContentType.RateUs || t == ContentType.VIP || t == ContentType.PiggyBank));
                Assert.Equal(-1, Camera.main.cullingMask);
            }
        }

        /// <summary>A start while the device is offline shows the no-internet overlay; once the device is
        /// online again over mobile data, the overlay goes and the start goes on, as on a local network.</summary>
        [Fact]
        public void AStartOfflineGoesOnOnceTheDeviceIsOnMobileData()
        {
            using (var game = new TestGame())
            {
                var port = game.Server.Port;
                game.Server.Stop();
                UnityHost.Reachability = NetworkReachability.NotReachable;
                game.RunUntil(() => game.IsShown("NoInternetOverlay"), "the no-internet overlay");
                game.Run(3);

                game.Server.Start(port);
                UnityHost.Reachability = NetworkReachability.ReachableViaCarrierDataNetwork;
                game.RunUntil(() => game.IsShown("WofController/SkipButton"), "the daily wheel");

                Assert.False(game.IsShown("NoInternetOverlay"));
                Assert.NotNull(game.ServerPlayer);
            }
        }

        /// <summary>Offline while a slot loads, and again in the slot, the no-internet overlay shows; back
        /// online over mobile data, the loading's connection check closes it, and so does Try Again.</summary>
        [Fact]
        public void BackOnMobileDataTheNoInternetOverlayCloses()
        {
            using (var game = new TestGame())
            {
                game.SkipWheelIntoFirstSlot();
                game.GoToLobby();
                UnityHost.Reachability = NetworkReachability.NotReachable;
                game.Tap("SlotItem(Clone)");
                game.RunUntil(() => game.IsShown("NoInternetOverlay"), "the no-internet overlay");

                UnityHost.Reachability = NetworkReachability.ReachableViaCarrierDataNetwork;
                game.RunUntil(() => !game.IsShown("NoInternetOverlay"), "the overlay to close", 5);

                game.RunUntil(() => TestGame.Controller.IsInGame && TestGame.Controller.CurrentSceneSlotGame != null, "the slot");
                UnityHost.Reachability = NetworkReachability.NotReachable;
                game.RunUntil(() => game.IsShown("NoInternetOverlay"), "the overlay in the slot");
                UnityHost.Reachability = NetworkReachability.ReachableViaCarrierDataNetwork;
                game.Tap("TryAgainButton");
                Assert.False(game.IsShown("NoInternetOverlay"));
            }
        }

        /// <summary>A slot of the other room launched while another slot downloads opens once its own
        /// download, not the other one, has ended.</summary>
        [Fact]
        public void ASlotLaunchedWhileAnotherDownloadsOpensAfterItsOwnDownload()
        {
            using (var game = new TestGame())
            {
                // The player, at the casino slot's level, in the VIP room; the casino slot is in the lobby's room.
                AddVipSlots(game);
                var player = KnownPlayer(game);
                player.Rank = 5;
                player.Level = 3;
                IntoLobby(game);
                game.CloseLobbyOffers();
                game.Tap("VipRoomButton");
                // The server answers nothing until both downloads are asked for.
                lock (game.Server.Game)
                {
                    game.Tap("SlotItem(Clone)");
                    game.Tap("DownloadNowButton");
                    game.RunUntil(() => Nav.Popup.ActivePopupView == null, "the popup to close");
                    LobbyController.Instance.LaunchSlot("CasinoSlot");
                    game.Tap("DownloadNowButton");
                    game.RunUntil(() => LoadingController.Instance.IsActive, "the second download");
                }

                game.RunUntil(() => TestGame.Controller.IsInGame && TestGame.Controller.CurrentSceneSlotGame != null, "the slot");
                Assert.Equal("CasinoSlot", TestGame.Controller.CurrentSlotMachine.Name);
            }
        }

        /// <summary>Two bundle downloads asked for together each report their own bundle once.</summary>
        [Fact]
        public void TwoBundleDownloadsAtOnceEachReportTheirBundle()
        {
            using (var game = new TestGame())
            {
                KnownPlayer(game);
                IntoLobby(game);
                var bundles = LobbyController.Instance.SlotPackageInfos[0].SlotItemInfos.Take(2).Select(i => i.assetBundleData).ToList();
                var done = new System.Collections.Generic.List<string>();
                foreach (var bundle in bundles)
                    AssetBundleController.Instance.DownloadAssetBundle(bundle, b => done.Add(b.bundleName), null);

                game.RunUntil(() => done.Count == 2, "both downloads");
                game.Run(1);
                Assert.Equal(bundles.Select(b => b.bundleName), done);
            }
        }

        /// <summary>With the server away the hourly bonus reaches its listeners as a failure (null), and
        /// no coins are added.</summary>
        [Fact]
        public void AnHourlyBonusWithNoAnswerIsReportedAsAFailure()
        {
            using (var game = new TestGame())
            {
                KnownPlayer(game);
                IntoLobby(game);
                game.CloseLobbyOffers();
                var gold = TestGame.Controller.GetGold();
                var reported = new System.Collections.Generic.List<object>();
                BonusRewardController.RewardReceived += reward => reported.Add(reward);
                game.Server.Stop();

                game.Tap("HourlyBonusButton");
                game.RunUntil(() => reported.Count == 1, "the failure to be reported");
                game.Run(2);
                Assert.Null(reported[0]);
                Assert.Equal(gold, TestGame.Controller.GetGold());
            }
        }

        /// <summary>Bouncing coins collected once can be shown and hidden again: the hide stops the
        /// emission once the collection has ended.</summary>
        [Fact]
        public void BouncingCoinsHideAgainAfterACollection()
        {
            using (var game = new TestGame())
            {
                KnownPlayer(game);
                IntoLobby(game);
                var lobby = LobbyController.Instance;
                lobby.BouncingCoinsParticle.manipulators.Add(new ParticlePlayground.ManipulatorObjectC());
                lobby.ShowBouncingCoins();
                lobby.CollectBouncingCoins();
                game.Run(6);

                lobby.ShowBouncingCoins();
                lobby.HideBouncingCoins();
                Assert.False(lobby.BouncingCoinsParticle.emit);
            }
        }

        /// <summary>A callback for the end of the popups that opens a popup itself and goes: the callbacks
        /// after it still run, and the popup opens.</summary>
        [Fact]
        public void APopupOpenedWhenThePopupsEndLeavesTheOtherCallbacksRunning()
        {
            using (var game = new TestGame())
            {
                KnownPlayer(game);
                IntoLobby(game);
                game.CloseLobbyOffers();
                var windows = TestGame.Controller.WindowFlowController;
                var popup = (int)Assets.Scripts.WindowSemaphoreFlags.Popup;
                var splash = (int)Assets.Scripts.WindowSemaphoreFlags.Splash;
                Action opensPiggyBank = null;
                opensPiggyBank = () =>
                {
                    Nav.Popup.Register(new NavParams(ContentType.PiggyBank, NavigationType.Queue));
                    windows.UnregisterFromSemaphoreDown(popup, opensPiggyBank);
                };
                var later = 0;
                windows.RegisterToSemaphoreDown(popup, opensPiggyBank);
                windows.RegisterToSemaphoreDown(splash, () => later++);

                Nav.Popup.Register(new NavParams(ContentType.VIP, NavigationType.Queue));
                game.RunUntil(() => game.IsShown("VIPPopup"), "the VIP popup");
                game.Tap("PopupCloseButton");
                game.RunUntil(() => game.IsShown("PiggyPopup"), "the piggy bank");
                Assert.Equal(1, later);
            }
        }

        /// <summary>Each blurred popup's background frame replaces the one before, which is freed.</summary>
        [Fact]
        public void ABlurredPopupFreesTheFrameOfTheOneBefore()
        {
            using (var game = new TestGame())
            {
                KnownPlayer(game);
                IntoLobby(game);
                game.CloseLobbyOffers();
                game.Tap("VipRoomButton");
                game.RunUntil(() => game.IsShown("VIPPopup"), "the VIP popup");
                var frame = TestGame.Controller.PopupManager.BackgroundImage.texture;
                game.Tap("PopupCloseButton");
                game.RunUntil(() => game.Screen().Contains("VipRoomButton [button]"), "the VIP room button back");

                game.Tap("VipRoomButton");
                game.RunUntil(() => game.IsShown("VIPPopup"), "the VIP popup again");
                Assert.NotSame(frame, TestGame.Controller.PopupManager.BackgroundImage.texture);
                Assert.True(frame == null);
            }
        }
    }
}
