// The "Game" scene: GameController and everything it and the scripts reach through it. The whole scene
// hangs under GameController's object, which it keeps across scene loads. Screens the scripts show
// themselves (wheels, store, splashes, popups, overlays) start hidden, as they were saved in the editor.
using System;
using System.Collections.Generic;
using System.Linq;
using Assets;
using Assets.Dranolio.PanNavigation;
using Assets.Dranolio.PanNavigation.Models;
using Assets.Scripts;
using Assets.Scripts.Controllers;
using Assets.Scripts.Jackpot;
using Assets.Scripts.Jackpot.JackpotWof;
using Assets.Scripts.View.Payment;
using Assets.Scripts.View.Popups;
using Assets.Scripts.View.SlotGameUI;
using Assets.Scripts.Wof;
using Assets.SlotPerfectKit.Scripts;
using SlotExtraLibrary.Helpers.Enums;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using View;

namespace Player
{
    public static class GameScene
    {
        /// <summary>The popup view of each content type the scripts open, by the view's class name.</summary>
        static readonly (ContentType type, string view)[] Popups =
        {
            (ContentType.DailyQuest, "DailyQuestPopup"),
            (ContentType.DailyQuestWinner, "DailyQuestWinnerPopup"),
            (ContentType.DownloadRequired, "DownloadRequiredPopup"),
            (ContentType.ExtraSpin, "ExtraSpinPopup"),
            (ContentType.FacebookOverride, "FacebookOverridePopup"),
            (ContentType.GeneralInfo, "GeneralInfoPopup"),
            (ContentType.HTMLScreen, "HTMLScreenPopup"),
            (ContentType.InGameLoading, "InGameLoadingPopup"),
            (ContentType.Jackpot, "JackpotPopup"),
            (ContentType.JackpotWinner, "JackpotWinnerPopup"),
            (ContentType.JackpotWofClaim, "JackpotWofRewardClaimPopup"),
            (ContentType.LeaderboardOverride, "LeaderboardPopup"),
            (ContentType.LevelUp, "LevelUpPopup"),
            (ContentType.Notification, "NotificationPopup"),
            (ContentType.PayTable, "PayTablePopup"),
            (ContentType.PaymentResult, "PaymentResultPopup"),
            (ContentType.PiggyBank, "PiggyPopup"),
            (ContentType.Profile, "ProfilePopup"),
            (ContentType.RankUp, "RankUpPopup"),
            (ContentType.RateUs, "RateUsPopup"),
            (ContentType.ScrollInfo, "ScrollInfoPopup"),
            (ContentType.SendEmailForm, "SupportRegistrationPopup"),
            (ContentType.SlotMachineUnlock, "SlotMachineUnlockPopup"),
            (ContentType.SpecialDeal, "SpecialDealPopup"),
            (ContentType.SubscriptionCollect, "SubscriptionCollectPopup"),
            (ContentType.SubscriptionPromotion, "SubscriptionPromotionPopup"),
            (ContentType.UnclaimedRewards, "UnclaimedRewardsPopup"),
            (ContentType.VIP, "VIPPopup"),
            (ContentType.WelcomeOffer, "WelcomeOfferPopup"),
            (ContentType.Wof, "NextWheelPopup")
        };

        /// <summary>Slots on each daily wheel (as many as its values in the server's data) and on each jackpot wheel.</summary>
        static readonly int[] WheelSlots = { 16, 12, 8 };

        const int JackpotWheelSlots = 16;

        /// <summary>Letters of the daily wheel's letter round.</summary>
        const int Letters = 12;

        /// <summary>Days shown on the daily quests' streak.</summary>
        const int QuestDays = 7;

        /// <summary>Leaderboard rows alive at once (recycled while scrolling).</summary>
        const int LeaderboardRows = 10;

        /// <summary>The welcome offer's products side by side.</summary>
        const int WelcomeOffers = 3;

        internal static void BuildScene()
        {
            // Woken first: the other scripts read GameController.Instance in their Awake.
            var game = Build.Add<GameController>("GameController");
            var root = game.transform;

            var camera = Build.Add<Camera>("Main Camera", root);
            camera.gameObject.AddComponent<Blur>().enabled = false;
            var events = Build.Add<EventSystem>("EventSystem", root);
            events.gameObject.AddComponent<StandaloneInputModuleExtended>();
            events.gameObject.AddComponent<ButtonAudioPlayer>();
            Build.Add<AnalyticsController>("AnalyticsController", root);
            Build.Add<AdjustController>("AdjustController", root);

            game.AudioController = Build.Add<AudioController>("AudioController", root);
            game.AudioController.EffectAudioSources = Enumerable.Range(1, 3)
                .Select(i => Build.Add<AudioSource>("EffectAudioSource" + i, game.AudioController.transform)).ToList();

            BuildNavigation(game);
            BuildLobby(game);

            // Shown by the scripts when needed.
            game.TopMenuController = Build.Stretch(Build.Add<TopMenuController>("TopMenuController", root, false));
            // A tap beside the menu lands on its blocker, an image over the screen under the menu's buttons.
            game.TopMenuController.InputBlocker = (RectTransform)Build.Stretch(Build.Add<Image>("InputBlocker", game.TopMenuController.transform)).transform;
            game.FreeSpinUiController = Build.Add<FreeSpinUIController>("FreeSpinUiController", root, false);
            game.NoInternetOverlay = Build.Add<NoInternetOverlay>("NoInternetOverlay", root, false);
            // Drawn over the loading overlay too, as it shows while the game loads.
            game.NoInternetOverlay.gameObject.AddComponent<Canvas>().sortingOrder = 2;
            game.DoubleGame = Build.Add<UIDoubleGame>("DoubleGame", root, false);
            game.HtmlScreen = Build.Add<HTMLScreen>("HtmlScreen", root, false);
            // A web view: drawn over the game and its popups.
            game.HtmlScreen.gameObject.AddComponent<Canvas>().sortingOrder = 1;
            // The support page's close button (the page listens to it itself).
            game.HtmlScreen.CloseButton = Build.Add<Button>("CloseButton", game.HtmlScreen.transform).transform;

            // Awake at load, so that its quest badge hears the log-in; the lobby and the wheel hide it.
            game.BottomPanelController = Build.Add<BottomPanelController>("BottomPanelController", root);
            // The gamble button waits for a win.
            game.BottomPanelController.GambleButton = Build.Add<Button>("GambleButton", game.BottomPanelController.transform, false);
            // The Stop button lies under the Spin button, whose image, stretched over it, takes its taps (the spin
            // lets them through while it runs).
            game.BottomPanelController.StopButton = Build.Add<Button>("StopButton", game.BottomPanelController.transform);
            game.BottomPanelController.SpinButton = Build.Stretch(Build.Add<Button>("SpinButton", game.BottomPanelController.StopButton.transform));
            // The overlay stays up; its panel shows while a spin's answer is slow.
            game.BadConnectionOverlay = Build.Add<BadConnectionOverlay>("BadConnectionOverlay", root);
            game.BadConnectionOverlay.BadConnectionPanel = Build.Go("BadConnectionPanel", game.BadConnectionOverlay.transform, false);
            Build.Label(game.BadConnectionOverlay.BadConnectionPanel.transform, "BadConnectionText", "Bad connection: waiting for the server...");

            // The level bar's two diamond particles take turns.
            game.TopPanelController = Build.Add<TopPanelController>("TopPanelController", root);
            game.TopPanelController.DiamodParticles = Enumerable.Range(1, 2)
                .Select(i => Build.Add<ParticlePlayground.PlaygroundParticlesC>("DiamodParticle" + i, game.TopPanelController.transform)).ToArray();

            // The lobby's menu, with its Facebook button.
            game.MainMenuController = Build.Add<MainMenuController>("MainMenuController", root);
            var facebook = Build.Add<Assets.Scripts.ButtonHelpers.MainMenu.Button_MainMenu_Facebook>("FacebookButton", game.MainMenuController.transform);
            facebook.FacebookButton = Build.Click(facebook.gameObject, facebook.OnButtonClicked);

            BuildQuestNotifications(game);
            BuildSplashes(game);
            BuildJackpots(game);
            BuildWheel(game);
            BuildStore(game);
            // Drawn over the game's panels: the store and the popups, then the menu over them.
            game.PopupManager.transform.parent.SetAsLastSibling();
            game.TopMenuController.transform.SetAsLastSibling();

            // Kept by its own Init across scene loads, so it is a root of its own.
            Build.Add<AssetBundleController>("AssetBundleController");
        }

        static void BuildNavigation(GameController game)
        {
            var navigation = Build.Stretch(Build.Add<PanNavigation>("PanNavigation", game.transform));
            navigation.PanelManager = Build.Add<PanelManager>("PanelManager", navigation.transform);
            navigation.PopupManager = Build.Stretch(Build.Add<PopupManager>("PopupManager", navigation.transform));
            game.PopupManager = navigation.PopupManager;

            foreach (var panel in new[] { ContentType.Lobby, ContentType.Game })
            {
                var view = Build.Add<PanelView>(panel + "Panel", navigation.PanelManager.transform, false);
                view.ContentType = panel;
                navigation.PanelManager.Definitions[panel] = view;
            }

            var popups = navigation.PopupManager;
            // The blocker is an image over the screen, drawn under the popups that follow it.
            popups.PopupRaycastBlocker = Build.Stretch(Build.Add<Image>("PopupRaycastBlocker", popups.transform, false)).gameObject;
            popups.BackgroundImage = Build.Add<RawImage>("BackgroundImage", popups.transform, false);
            var types = typeof(PopupView).Assembly.GetTypes();
            foreach (var (type, name) in Popups)
            {
                var viewType = types.FirstOrDefault(t => t.Name == name && typeof(PopupView).IsAssignableFrom(t));
                if (viewType == null)
                    continue;
                var view = (PopupView)Build.Go(name, popups.transform, false).AddComponent(viewType);
                view.ContentType = type;
                popups.Definitions[type] = view;
            }

            BuildPayTable(game, popups.Definitions[ContentType.PayTable].transform);
            // The slot's lobby art on the download and unlock popups (its material is set on the renderer beside it).
            var downloadRequired = (DownloadRequiredPopup)popups.Definitions[ContentType.DownloadRequired];
            downloadRequired.SlotUnlockedSkeletonAnimation = Build.Art("SlotUnlockedSkeletonAnimation", downloadRequired.transform);
            var slotUnlock = (SlotMachineUnlockPopup)popups.Definitions[ContentType.SlotMachineUnlock];
            slotUnlock.SlotUnlockedSkeletonAnimation = Build.Art("SlotUnlockedSkeletonAnimation", slotUnlock.transform);
            // The jackpot popup's four bet choices, each with its amount, told apart by their ids.
            var jackpot = (JackpotPopup)popups.Definitions[ContentType.Jackpot];
            var betButtons = Enumerable.Range(1, 4).Select(i =>
            {
                var bet = Build.Add<JackpotPopup_BetButton>("BetButton" + i, jackpot.transform);
                bet.ButtonID = i;
                bet.BetText = Build.Add<Text>("BetText", bet.transform);
                Build.Click(bet.gameObject, bet.BetButtonClick);
                return bet;
            }).ToArray();
            jackpot.BetButton1 = betButtons[0];
            jackpot.BetButton2 = betButtons[1];
            jackpot.BetButton3 = betButtons[2];
            jackpot.BetButton4 = betButtons[3];
            BuildRateUs((Assets.Scripts.View.Popups.RateUs.RateUsPopup)popups.Definitions[ContentType.RateUs]);
            BuildProfile((Assets.Scripts.View.Popups.ProfileDialogScripts.ProfilePopup)popups.Definitions[ContentType.Profile]);
            BuildLeaderboard((View.Popups.Leaderboard.LeaderboardPopup)popups.Definitions[ContentType.LeaderboardOverride]);
            if (popups.Definitions.TryGetValue(ContentType.DailyQuest, out var dailyQuest))
                BuildDailyQuest((PopupView)dailyQuest);
            BuildUnclaimedRewards((UnclaimedRewardsPopup)popups.Definitions[ContentType.UnclaimedRewards]);
            // The quest winner popup is its art and its close button.
            Build.Art("WinnerArt", popups.Definitions[ContentType.DailyQuestWinner].transform);
            // The rank-up popup's rank is drawn with an outline in the rank's colour.
            var rankUp = (RankUpPopup)popups.Definitions[ContentType.RankUp];
            rankUp.RankText = Build.Add<Outline>("RankText", rankUp.transform).gameObject.AddComponent<Text>();
            var welcome = (WelcomeOfferPopup)popups.Definitions[ContentType.WelcomeOffer];
            welcome.OfferItems = Enumerable.Range(1, WelcomeOffers).Select(i =>
            {
                var item = Build.Add<Assets.Scripts.View.WelcomeOfferItem>("Offer" + i, welcome.transform);
                Build.Click(Build.Go("BuyButton", item.transform), item.OnBuyButtonClicked);
                return item;
            }).ToList();

            // The subscription offer and its daily collect each show the subscription's card.
            foreach (var type in new[] { ContentType.SubscriptionPromotion, ContentType.SubscriptionCollect })
            {
                var item = Build.Add<Assets.Scripts.View.SubscriptionItem>("SubscriptionItem", popups.Definitions[type].transform);
                item.ActionButton = Build.Click(Build.Go("ActionButton", item.transform, false), item.ActionButtonClick);
                item.ActionButtonText = Build.Add<Text>("ActionButtonText", item.ActionButton.transform);
                Build.SetField(popups.Definitions[type], "SubscriptionItem", item);
            }

            // The shared VIP window waits in the VIP popup until a popup or the store moves it into its container.
            var vip = (View.Popups.VIPPopup)popups.Definitions[ContentType.VIP];
            vip.VIPContainer = Build.Go("VIPContainer", vip.transform).GetComponent<RectTransform>();
            game.VipController = Build.Add<VIPController>("VipController", vip.VIPContainer);
            // The subscription's terms: one info page over the popups, which the VIP window shows (from its
            // popup or the store's tab) with OK alone.
            var aboutSubs = Build.Add<ScrollInfoPopup>("AboutSubs", popups.transform, false);
            aboutSubs.Button1 = Build.Add<Button>("Button1", aboutSubs.transform);
            aboutSubs.Button1Text = Build.Add<Text>("Button1Text", aboutSubs.Button1.transform);
            aboutSubs.Button2 = Build.Add<Button>("Button2", aboutSubs.transform, false);
            aboutSubs.PopupCloseButton = Build.Add<Button>("PopupCloseButton", aboutSubs.transform, false);
            vip.AboutSubs = game.VipController.AboutSubs = aboutSubs.gameObject;

            // The level-up popup's max bet and next-slot hint, each drawn in the holder the popup shows or hides.
            var levelUp = (LevelUpPopup)popups.Definitions[ContentType.LevelUp];
            levelUp.MaxBetUnlock = Build.Go("MaxBetUnlock", levelUp.transform).GetComponent<RectTransform>();
            levelUp.MaxBetText = Build.Add<Text>("MaxBetText", levelUp.MaxBetUnlock);
            levelUp.LevelLeftToNextSlotObject = Build.Go("LevelLeftToNextSlotObject", levelUp.transform, false);
            levelUp.LevelLeftToNextSlotText = Build.Add<Text>("LevelLeftToNextSlotText", levelUp.LevelLeftToNextSlotObject.transform);
        }

        /// <summary>The profile's tabs (profile, benefits with a card per rank spawned from the hidden one,
        /// FAQ), each shown when its tab is picked.</summary>
        static void BuildProfile(Assets.Scripts.View.Popups.ProfileDialogScripts.ProfilePopup profile)
        {
            profile.TabControl = Build.Add<Assets.Scripts.View.TabControl>("TabControl", profile.transform);
            profile.ProfileView = Build.Add<Assets.Scripts.View.Popups.ProfileDialogScripts.ProfileView>("ProfileView", profile.transform, false);
            profile.ProfileView.EditUserNameButton = Build.Click(Build.Go("EditUserNameButton", profile.ProfileView.transform), profile.ProfileView.ActivateUserNameEdit);
            var benefits = Build.Add<Assets.Scripts.View.Popups.ProfileDialogScripts.BenefitsView>("BenefitsView", profile.transform, false);
            benefits.RankItemContainer = Build.Go("RankItemContainer", benefits.transform).transform;
            benefits.RankItemPrefab = Build.Add<Assets.Scripts.View.Popups.ProfileDialogScripts.RankItem>("RankItem", benefits.transform, false).gameObject;
            profile.BenefitsView = benefits;
            profile.FAQView = Build.Add<FAQView>("FAQView", profile.transform, false);
            foreach (var page in new Component[] { profile.ProfileView, profile.BenefitsView, profile.FAQView })
            {
                profile.TabControl.TabButtons.Add(Build.Add<Button>(page.name + "TabButton", profile.TabControl.transform));
                profile.TabControl.TabPages.Add(page.gameObject);
            }
        }

        /// <summary>The leaderboard: the player's own row, and the rows spawned into the grid from the hidden one.</summary>
        static void BuildLeaderboard(View.Popups.Leaderboard.LeaderboardPopup leaderboard)
        {
            View.Popups.Leaderboard.LeaderboardElement Row(string name, bool active) =>
                Build.Add<View.Popups.Leaderboard.LeaderboardElement>(name, leaderboard.transform, active);
            leaderboard.CurrentElement = Row("CurrentElement", true);
            Build.SetField(leaderboard, "_prefab", Row("LeaderboardElement", false).gameObject);
            Build.SetField(leaderboard, "_content", Build.Add<GridLayoutGroup>("Content", leaderboard.transform).gameObject);
            Build.SetField(leaderboard, "_minChildSize", LeaderboardRows);
        }

        /// <summary>The daily quests: the days of the streak with a chest every second day, and the quest
        /// card the list is filled with.</summary>
        static void BuildDailyQuest(PopupView popup)
        {
            var days = Enumerable.Range(1, QuestDays).Select(i =>
            {
                var day = Build.AddNamed(Build.Go("Day" + i, popup.transform), "QuestDayController");
                // The day's texts are drawn with an outline.
                foreach (var text in new[] { "NumberText", "DayText" })
                    if (day != null)
                    {
                        var label = Build.Add<BetterOutline>(text, day.transform).gameObject.AddComponent<Text>();
                        label.text = text == "DayText" ? "DAY" : i.ToString();
                        Build.SetField(day, text, label);
                    }
                return day;
            }).ToList();
            if (days.All(d => d != null))
                Build.SetList(popup, "DayList", days);
            // A chest's closed and open art fade by their Images.
            Build.SetList(popup, "ChestList", Enumerable.Range(1, QuestDays / 2).Select(i =>
            {
                var chest = Build.Add<QuestChestController>("Chest" + i, popup.transform);
                chest.ChestClosed = Build.Add<Image>("ChestClosed", chest.transform).gameObject;
                chest.ChestOpen = Build.Add<Image>("ChestOpen", chest.transform).gameObject;
                return chest;
            }));
            // The three marks of today's quests, filled as each is completed.
            Build.SetList(popup, "QuestCompletedButtonList", Enumerable.Range(1, 3).Select(i => Build.Add<Image>("QuestCompletedButton" + i, popup.transform)));
            // Each page's countdown is drawn on that page, and the day's reward on the page of its quests.
            var inProgress = Build.Go("QuestInProgressPage", popup.transform);
            var completed = Build.Go("QuestCompletedPage", popup.transform, false);
            Build.SetField(popup, "QuestInProgressPage", inProgress);
            Build.SetField(popup, "QuestCompletedPage", completed);
            Build.SetField(popup, "TimerText", Build.Add<Text>("TimerText", inProgress.transform));
            Build.SetField(popup, "RewardImage", Build.Add<Image>("RewardImage", inProgress.transform));
            Build.SetField(popup, "QuestRewardAmountText", Build.Add<Text>("QuestRewardAmountText", inProgress.transform));
            Build.SetField(popup, "NextMissionsTimerText", Build.Add<Text>("NextMissionsTimerText", completed.transform));
            // The quest card is a prefab asset the list is filled with.
            UnityHost.RegisterPrefab("QuestItem", BuildQuestItem);
            Build.SetField(popup, "QuestItemPrefab", Resources.Load("QuestItem"));
        }

        /// <summary>A quest card; its claim button sits in a holder in the progress group (an unfinished quest
        /// moves the holder out of the group).</summary>
        static GameObject BuildQuestItem()
        {
            var card = Build.AddNamed(Build.Go("QuestItem"), "QuestItem");
            var group = Build.Add<VerticalLayoutGroup>("InProgressGroup", card.transform);
            Build.SetField(card, "InProgressGroup", group);
            Build.SetField(card, "ClaimButton", Build.Add<Button>("ClaimButton", Build.Go("ClaimButtonHolder", group.transform).transform));
            return card.gameObject;
        }

        /// <summary>The unclaimed quest rewards: a list filled with copies of the hidden row (kept out of the
        /// list, whose rows are told apart by their place in it).</summary>
        static void BuildUnclaimedRewards(UnclaimedRewardsPopup popup)
        {
            popup.ScrollRect = Scroll("ScrollRect", popup.transform);
            popup.UnclaimedRewardItem = Build.Add<View.Popups.UnclaimedRewards.UnclaimedRewardItem>("UnclaimedRewardItem", popup.transform, false).gameObject;
        }

        /// <summary>The rate-us prompt's three screens and their answers.</summary>
        static void BuildRateUs(Assets.Scripts.View.Popups.RateUs.RateUsPopup rateUs)
        {
            GameObject Screen(string name, params Assets.Scripts.View.Popups.RateUs.RateUsButtonTypes[] answers)
            {
                var screen = Build.Go(name, rateUs.transform, false);
                foreach (var answer in answers)
                {
                    var button = Build.Add<Button>(answer + "Button", screen.transform);
                    button.gameObject.AddComponent<RateUsButtonsClick>().ButtonType = answer;
                }
                return screen;
            }
            rateUs.FirstScreen = Screen("FirstScreen", Assets.Scripts.View.Popups.RateUs.RateUsButtonTypes.Yes, Assets.Scripts.View.Popups.RateUs.RateUsButtonTypes.No);
            rateUs.SecondScreen = Screen("SecondScreen", Assets.Scripts.View.Popups.RateUs.RateUsButtonTypes.Rate, Assets.Scripts.View.Popups.RateUs.RateUsButtonTypes.NotNow, Assets.Scripts.View.Popups.RateUs.RateUsButtonTypes.Never);
            rateUs.ThirdScreen = Screen("ThirdScreen", Assets.Scripts.View.Popups.RateUs.RateUsButtonTypes.SendMail, Assets.Scripts.View.Popups.RateUs.RateUsButtonTypes.Close);
        }

        /// <summary>The pay table's pages, in its popup: the symbols' pays, the special symbols, the lines.</summary>
        static void BuildPayTable(GameController game, Transform popup)
        {
            var table = Build.Add<PayTableController>("PayTableController", popup);
            table.Pages = Enumerable.Range(1, 3).Select(i => Build.Go("Page" + i, table.transform, false).transform).ToArray();
            table.SymbolDescriptionViews = Enumerable.Range(0, SlotPrefab.NormalSymbols).Select(i =>
            {
                var view = Build.Add<Assets.Scripts.View.SymbolDescriptionView>("Symbol" + i, table.Pages[0]);
                view.PayInfoTexts = Enumerable.Range(2, 4).Select(n => Build.Add<Text>("Pays" + n, view.transform)).ToArray();
                return view;
            }).ToArray();
            table.Bonus = Build.Art("Bonus", table.Pages[1]);
            table.Scatter = Build.Art("Scatter", table.Pages[1]);
            table.Wild = Build.Art("Wild", table.Pages[1]);
            game.PayTableController = table;
        }

        static void BuildLobby(GameController game)
        {
            // The lobby shows once LobbyController has the general info; until then it stays hidden.
            game.LobbyTransform = Build.Go("LobbyTransform", game.transform, false).transform;
            var lobby = Build.Add<LobbyController>("LobbyController", game.LobbyTransform);
            game.LobbyController = lobby;
            game.LobbyScroll = lobby.gameObject.AddComponent<LobbyScroll>();
            var scrollRect = lobby.gameObject.AddComponent<ScrollRect>();
            var viewport = Build.Go("Viewport", lobby.transform).GetComponent<RectTransform>();
            var container = Build.Go("SlotPackageContainer", viewport);
            container.AddComponent<GridLayoutGroup>();
            container.AddComponent<ContentSizeFitter>();
            scrollRect.content = container.GetComponent<RectTransform>();
            lobby.Viewport = game.LobbyScroll.Viewport = viewport;
            lobby.SlotPackageContainer = game.LobbyScroll.SlotPackageContainer = container.transform;

            // The lobby list's first tile, the banner of the daily wheel and the Facebook offer; the pool
            // clones this hidden one.
            lobby.HorizontalScrollSnap = Build.Go("HorizontalScrollSnap", lobby.transform, false);
            var banner = lobby.HorizontalScrollSnap.AddComponent<Lobby_AnnouncementController>();
            // The snap pages through its scroll view's content, the holder of the slides.
            var slides = Build.Go("Content", banner.transform);
            lobby.HorizontalScrollSnap.AddComponent<ScrollRect>().content = slides.GetComponent<RectTransform>();
            banner.HorizontalScrollSnap = lobby.HorizontalScrollSnap.AddComponent<UnityEngine.UI.Extensions.HorizontalScrollSnap>();
            banner.DailyRewardObject = Build.Add<Button>("DailyRewardObject", slides.transform).gameObject;
            // The daily slide shows either the spins left or the countdown to the next, as the banner says.
            banner.WofSpinCountObject = Build.Go("WofSpinCountObject", banner.DailyRewardObject.transform, false);
            banner.WofSpinCountText = Build.Add<Text>("WofSpinCountText", banner.WofSpinCountObject.transform);
            banner.WofCountDownObject = Build.Go("WofCountDownObject", banner.DailyRewardObject.transform, false);
            banner.CountDownText = Build.Add<Text>("CountDownText", banner.WofCountDownObject.transform);
            banner.FbLoginSlideObject = Build.Add<Button>("FbLoginSlideObject", slides.transform).gameObject;
            banner.FbLoginPrize = Build.Add<Text>("FbLoginPrize", banner.FbLoginSlideObject.transform);
            banner.PageCircles = Enumerable.Range(1, 2).Select(i => Build.Add<Image>("PageCircle" + i, banner.transform)).ToList();
            lobby.HorizontalScrollSnap.AddComponent<Lobby_Anonuncement_ObjectClick>();

            // The offer tiles the campaigns put in the lobby list.
            lobby.SpecialDealAd = Build.Go("SpecialDealAd", lobby.transform, false);
            lobby.SpecialDealAd.AddComponent<Assets.Scripts.View.SpecialDealLobbyItem>();
            PersistentCall.Add(lobby.SpecialDealAd, lobby, nameof(lobby.OnSpecialDealClicked));
            lobby.WelcomeOfferAd = Build.Go("WelcomeOfferAd", lobby.transform, false);
            PersistentCall.Add(lobby.WelcomeOfferAd, lobby, nameof(lobby.OnWelcomeOfferClicked));
        }

        /// <summary>The daily quests' progress notification, with the places it moves to (lobby, slot, side
        /// game), and the quest badge on the bottom bar's quest button.</summary>
        static void BuildQuestNotifications(GameController game)
        {
            DailyQuestProgressNotification.NotificationParentage Parent(string name, Transform parent)
            {
                var place = Build.Add<NotificationParent>(name, parent);
                place.UpPosition = Build.Go("UpPosition", place.transform).transform;
                place.DownPosition = Build.Go("DownPosition", place.transform).transform;
                return new DailyQuestProgressNotification.NotificationParentage { Parent = place.GetComponent<RectTransform>() };
            }
            var notification = Build.Add<DailyQuestProgressNotification>("DailyQuestProgressNotification", game.transform);
            // A progress notice and a completed one, each with its own texts.
            notification.InProgress = Build.Go("InProgress", notification.transform);
            notification.ProgressDesc = Build.Add<Text>("ProgressDesc", notification.InProgress.transform);
            notification.ProgressCount = Build.Add<Text>("ProgressCount", notification.InProgress.transform);
            notification.ProgressSlider = Build.Add<Slider>("ProgressSlider", notification.InProgress.transform);
            notification.Completed = Build.Go("Completed", notification.transform, false);
            notification.CompletedDesc = Build.Add<Text>("CompletedDesc", notification.Completed.transform);
            Build.SetField(notification, "_notificationParents", new[]
            {
                Parent("LobbyNotificationParent", game.LobbyTransform),
                Parent("GameNotificationParent", game.BottomPanelController.transform),
                Parent("SideGameNotificationParent", game.transform)
            });

            game.BottomPanelController.DailyQuestPopupButton = Build.Add<Button>("DailyQuestPopupButton", game.BottomPanelController.transform);
            var badge = Build.Go("NotificationBadge", game.BottomPanelController.DailyQuestPopupButton.transform);
            if (Build.AddNamed(badge, "NotificationBadgeItem") is Component item)
                Build.SetField(item, "_questNotificationBadgeText", Build.Add<Text>("BadgeText", badge.transform));
        }

        static void BuildSplashes(GameController game)
        {
            // Each splash covers the screen, as its art does, from its show to the end of its hide; the coin fountain's
            // coins take no taps (its art ends empty).
            var splash = Build.Stretch(Build.Add<SplashController>("SplashController", game.transform));
            Transform Splash(string name)
            {
                var go = Build.Stretch(Build.Add<Image>(name, splash.transform, false)).gameObject;
                go.AddComponent<Animator>();
                return go.transform;
            }
            splash.CoinFountain = Splash("CoinFountain");
            splash.CoinFountain.GetComponent<Image>().raycastTarget = false;
            splash.WinSplash = Splash("WinSplash");
            splash.FiveInRowSplash = Splash("FiveInRowSplash");
            Build.Art("SkeletonAnimation", splash.FiveInRowSplash, "FiveInRow_SkeletonData");
            splash.FreeSpinEndSplash = Splash("FreeSpinEndSplash");
            splash.BonusGameSplash = Splash("BonusGameSplash");
            splash.BonusGameEndSplash = Splash("BonusGameEndSplash");
            splash.FreeSpinSplash = Splash("FreeSpinSplash");
            splash.JackpotSplash = Splash("JackpotSplash");
            splash.WinSplashCoin = Build.Go("WinSplashCoin", splash.transform, false).transform;
            // The counts are drawn on their splashes, so they go when the splash does.
            splash.WinSplashCoinTextMeshPro = Build.Add<TMPro.TextMeshProUGUI>("WinSplashCoinTextMeshPro", splash.WinSplashCoin);
            splash.FreeSpinText = Build.Add<Text>("FreeSpinText", splash.FreeSpinSplash);
            splash.FreeSpinEndText = Build.Add<Text>("FreeSpinEndText", splash.FreeSpinEndSplash);
            splash.BonusGameEndText = Build.Add<Text>("BonusGameEndText", splash.BonusGameEndSplash);
            splash.SplashBackground = Build.Go("SplashBackground", splash.transform, false).transform;
            // The win splash's skip button shows with it (the script hides it at a skip and shows it again for the next).
            splash.SkipButton = Build.Go("SkipButton", splash.WinSplash);
            splash.CoreSkipButton = Build.Go("CoreSkipButton", splash.transform, false);
            // The other splashes' clips stand a while; the win splash's (and its coin fountain's) last as long as its tier's count, or end at a skip.
            foreach (var other in new[] { splash.FiveInRowSplash, splash.BonusGameSplash, splash.FreeSpinSplash, splash.JackpotSplash })
                other.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { ClipLength = 2f };
            foreach (var win in new[] { splash.WinSplash, splash.CoinFountain })
                win.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController
                {
                    ClipLength = 3.4f,
                    ClipLengthsByBool = new Dictionary<string, float> { ["MegaWin"] = 8.65f, ["HugeWin"] = 13f, ["ExtraWin"] = 20.35f },
                    SkipTrigger = "SkipSplash"
                };
            // The end splashes' controllers reach their End state by the trigger the script gives once the total is counted, or skipped.
            foreach (var end in new[] { splash.FreeSpinEndSplash, splash.BonusGameEndSplash })
                end.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { EndTriggers = new[] { "End", "SkipSplash" } };
            game.SplashController = splash;
        }

        static void BuildJackpots(GameController game)
        {
            var jackpots = Build.Add<JackpotController>("JackpotController", game.transform);
            JackpotBarController Bar(string name)
            {
                var bar = Build.Add<JackpotBarController>(name, jackpots.transform, false);
                // The values are in the container the toggle hides.
                bar.Container = Build.Go("Container", bar.transform).GetComponent<RectTransform>();
                JackpotView View(string view, JackpotTypes type)
                {
                    var v = Build.Add<JackpotView>(view, bar.Container);
                    v.JackpotType = type;
                    return v;
                }
                bar.MinorJackpot = View("MinorJackpot", JackpotTypes.Minor);
                bar.MajorJackpot = View("MajorJackpot", JackpotTypes.Major);
                bar.GrandJackpot = View("GrandJackpot", JackpotTypes.Grand);
                return bar;
            }
            jackpots.JackpotInGame = Bar("JackpotInGame");
            jackpots.JackpotLobbyBar = Bar("JackpotLobbyBar");
            jackpots.JackpotWofBar = Bar("JackpotWofBar");
            jackpots.JackpotWinnerNotification = Build.Add<JackpotWinnerNotification>("JackpotWinnerNotification", jackpots.transform, false);
            game.JackpotController = jackpots;

            var wheels = Build.Add<Jackpot_WofController>("JackpotWofController", game.transform, false);
            Jackpot_WofView Wheel(string name, JackpotWofTypes type)
            {
                var view = Build.Add<Jackpot_WofView>(name, wheels.transform);
                view.JackpotWofType = type;
                view.WofPositionAnimator = view.gameObject.AddComponent<Animator>();
                view.WofRewards = Enumerable.Range(1, JackpotWheelSlots)
                    .Select(i => Build.Add<Jackpot_WofReward>("Reward" + i, view.transform)).ToList();
                view.WinParticleTransforms = Enumerable.Range(1, 2).Select(i => Build.Go("WinParticle" + i, view.transform).transform).ToList();
                return view;
            }
            wheels.MinorWofView = Wheel("MinorWofView", JackpotWofTypes.MinorWof);
            wheels.MajorWofView = Wheel("MajorWofView", JackpotWofTypes.MajorWof);
            wheels.GrandWofView = Wheel("GrandWofView", JackpotWofTypes.GrandWof);
            game.JackpotWofController = wheels;
        }

        static void BuildWheel(GameController game)
        {
            // A full-screen view: while it shows, what lies under it takes no taps.
            var wof = Build.Stretch(Build.Add<WofController>("WofController", game.transform, false));
            wof.gameObject.AddComponent<Image>();
            wof.WofViews = Enumerable.Range(0, WheelSlots.Length).Select(i =>
            {
                var view = Build.Add<WofView>("Wof" + (i + 1), wof.transform);
                view.WofType = (WofTypes)i;
                view.RewardsTexts = Enumerable.Range(1, WheelSlots[i]).Select(s => Build.Add<Text>("Reward" + s, view.transform)).ToList();
                return view;
            }).ToList();
            // Wheel 2 is unlocked from its Facebook button; wheel 3's lock shows the level it needs.
            var wof2 = wof.WofViews[(int)WofTypes.Wof2];
            wof2.Wof2FbButton = Build.Click(Build.Go("Wof2FbButton", wof2.transform), wof2.FacebookButtonClick).gameObject;
            var wof3 = wof.WofViews[(int)WofTypes.Wof3];
            wof3.LockObjects = Build.Go("LockObjects", wof3.transform);
            wof3.RequiredLevelText = Build.Add<Text>("RequiredLevelText", wof3.LockObjects.transform);

            wof.WofLettersController = Build.Add<Wof_LettersController>("WofLettersController", wof.transform);
            wof.WofLettersController.LetterItems = Enumerable.Range(1, Letters).Select(i =>
            {
                var letter = Build.Add<LetterItem>("Letter" + i, wof.WofLettersController.transform);
                letter.LetterAttractAnimator = letter.gameObject.AddComponent<Animator>();
                Build.Click(letter.gameObject, letter.LetterItemClick);
                return letter;
            }).ToList();

            // Wakes when ShowWof first shows the wheel, after SetTapsFeatures (its Awake needs that), whether or
            // not ShowWof then hides the taps.
            wof.TapsController = Build.Add<Wof_TapsController>("TapsController", wof.transform);
            // Shown by SpinCanStart once the letters are picked.
            wof.CollectRewardsController = Build.Add<Wof_CollectRewardsController>("CollectRewardsController", wof.transform, false);
            wof.CollectRewardsController.CollectButton = Build.Click(Build.Go("CollectButton", wof.CollectRewardsController.transform), wof.CollectRewardsController.CollectButtonClick);
            // The collect button shines while it can be tapped.
            wof.CollectRewardsController.CollectButton.gameObject.AddComponent<_2dxFX_Shiny_Reflect>();
            // Sharing starts on, as the script does.
            wof.CollectRewardsController.ShareToggle = Build.Add<Toggle>("ShareToggle", wof.CollectRewardsController.transform);
            wof.CollectRewardsController.ShareToggle.isOn = true;
            wof.RankBenefitsController = Build.Add<Wof_RankBenefitsController>("RankBenefitsController", wof.transform, false);
            wof.RankBenefitsController.ContentPanel = Build.Go("ContentPanel", wof.RankBenefitsController.transform).GetComponent<RectTransform>();
            wof.RankBenefitsController.ContentPanel.gameObject.AddComponent<GridLayoutGroup>();
            wof.RankBenefitsController.RankItemsList = Enum.GetValues(typeof(Ranks)).Cast<Ranks>()
                .Select(r => Build.Add<Wof_RankBenefitsItem>(r.ToString(), wof.RankBenefitsController.ContentPanel)).ToList();
            wof.SkipButton = Build.Click(Build.Go("SkipButton", wof.transform), wof.SkipButtonClick).gameObject;
            game.WofController = wof;
        }

        /// <summary>The store: a coins tab with the product cards and a VIP tab (the shared VIP window comes
        /// into its container), and the in-game offer shown when a spin can't be paid.</summary>
        static void BuildStore(GameController game)
        {
            // It covers the screen under the popups (the purchase's result, the subscription's terms).
            var store = Build.Stretch(Build.Add<PaymentSceneController>("PaymentSceneController", game.PopupManager.transform.parent, false));
            store.transform.SetSiblingIndex(game.PopupManager.transform.GetSiblingIndex());
            store.gameObject.AddComponent<Image>();
            Build.Click(store, "CloseButton", store.CloseStore);
            store.AboutSubs = game.VipController.AboutSubs;

            store.TabControl = Build.Add<Assets.Scripts.View.TabControl>("TabControl", store.transform);
            var coinsPage = Build.Go("CoinsPage", store.transform);
            store.VIPTab = Build.Go("VIPTab", store.transform, false).GetComponent<RectTransform>();
            store.VIPContainer = Build.Go("VIPContainer", store.VIPTab).GetComponent<RectTransform>();
            store.TabControl.TabButtons.Add(Build.Add<Button>("CoinsTabButton", store.TabControl.transform));
            store.TabControl.TabButtons.Add(Build.Add<Button>("VIPTabButton", store.TabControl.transform));
            store.TabControl.TabPages.Add(coinsPage);
            store.TabControl.TabPages.Add(store.VIPTab.gameObject);

            var coins = Build.Add<View_Payment_Store>("StorePaymentView", coinsPage.transform, false);
            coins.ScrollRect = Scroll("ScrollRect", coins.transform);
            coins.ToggleGroup = Build.Add<ToggleGroup>("ToggleGroup", coins.transform);
            PersistentCall.Add(Build.Go("BuyButton", coins.transform), coins, nameof(coins.OnBuyButtonClicked));
            var card = Build.Add<Assets.Scripts.View.ProductItem>("ProductItem", coins.transform, false);
            card.IsSelected = Build.Add<Toggle>("IsSelected", card.transform);
            PersistentCall.Add(card.IsSelected.gameObject, card, nameof(card.ToggleValueOnChanged));
            coins.ProductItemPrefab = card.gameObject;
            store.StorePaymentView = coins;

            var inGame = Build.Add<View_Payment_InGame>("InGamePaymentView", store.transform, false);
            inGame.ScrollRect = Scroll("ScrollRect", inGame.transform);
            inGame.LowerBetButtonGo = Build.Go("LowerBetButtonGo", inGame.transform);
            PersistentCall.Add(inGame.LowerBetButtonGo, inGame, nameof(inGame.LowerBetButtonClicked));
            inGame.MainMenuButtonGo = Build.Go("MainMenuButtonGo", inGame.transform);
            PersistentCall.Add(inGame.MainMenuButtonGo, inGame, nameof(inGame.MainMenuButtonClick));
            PersistentCall.Add(Build.Go("StoreButton", inGame.transform), inGame, nameof(inGame.StoreButtonClick));
            var offer = Build.Add<Assets.Scripts.View.InGameProductItem>("InGameProductItem", inGame.transform, false);
            PersistentCall.Add(Build.Go("BuyButton", offer.transform), offer, nameof(offer.BuyButtonClick));
            inGame.ProductItemPrefab = offer.gameObject;
            store.InGamePaymentView = inGame;
            game.PaymentSceneController = store;
        }

        /// <summary>A scroll view whose content holds the items.</summary>
        static ScrollRect Scroll(string name, Transform parent)
        {
            var scroll = Build.Add<ScrollRect>(name, parent);
            scroll.content = Build.Go("Content", scroll.transform).GetComponent<RectTransform>();
            return scroll;
        }

        /// <summary>The inspector's listeners, once the scene has woken and its references are filled.</summary>
        internal static void Wire()
        {
            var game = GameController.Instance;

            // A UI button is drawn by its Image.
            foreach (var button in game.GetComponentsInChildren<Button>(true))
                Build.Get<Image>(button.gameObject);
            // Spine art is drawn by its MeshRenderer (the hidden popups' art too, set before they show).
            foreach (var art in game.GetComponentsInChildren<Spine.Unity.SkeletonAnimation>(true))
                Build.Get<MeshRenderer>(art.gameObject);

            var top = game.TopPanelController;
            Build.Click(top.MenuButton, top.OnMenuClicked);
            Build.Click(top.StoreButtonGameObject, top.BuyButtonClick);
            Build.Click(top.PiggyBankButtonGameObject, top.PiggyButtonClick);
            Build.Click(top.PiggyBankXpBarGameObject, top.PiggyButtonClick);
            Build.Click(top.AvatarHolder, top.ShowProfilePopup);
            Build.Get<Button>(top.LevelBar);

            var menu = game.TopMenuController;
            Build.Click(menu.LobbyButton.gameObject, menu.LobbyButtonClick);
            Build.Click(menu.PayTableButton.gameObject, menu.PayTableButtonClick);
            Build.Click(menu.RateUsButton.gameObject, menu.RateUsButtonClick);
            Build.Click(menu.ContactUsButton.gameObject, menu.ContactButtonClick);
            Build.Click(menu, "BeSocialButton", menu.BeSocialButtonClick);
            Build.Click(menu.InputBlocker.gameObject, menu.OnInputBlockerClicked);
            menu.SoundToggle.onValueChanged.AddListener(_ => menu.SoundToggleButtonClick());
            menu.MusicToggle.onValueChanged.AddListener(_ => menu.MusicToggleButtonClick());
            menu.NotificationToggle.onValueChanged.AddListener(_ => menu.NotificationToggleButtonClick());

            var lobby = game.LobbyController;
            Build.Click(lobby.VipRoomButton.gameObject, lobby.ToggleVip);
            Build.Click(lobby.LobbyRoomButton.gameObject, lobby.ToggleVip);
            Build.Click(lobby, "LeaderboardButton", game.LeaderboardController.ToggleLeaderboard);
            Build.Click(lobby, "HourlyBonusButton", game.BonusRewardController.GetHourlyReward);

            var vip = game.VipController;
            Build.Click(vip.TryButton, vip.OnVIPSubscriptionClick);
            Build.Click(vip, "InfoButton", vip.OnInfoClick);
            Build.Click(vip.RestoreButton, vip.OnRestoreClick);
            Build.Click(vip, "SkipButton", vip.OnSkipClick);

            var noInternet = game.NoInternetOverlay;
            Build.Click(noInternet, "TryAgainButton", noInternet.TryAgainButtonClick);

            var table = game.PayTableController;
            Build.Click(table.LeftButton.gameObject, table.OnLeftButtonClicked);
            Build.Click(table.RightButton.gameObject, table.OnRightButtonClicked);
            // The pay table's close button closes it through its controller (so it opens again, on page 1).
            var payTable = (PopupView)Nav.Popup.Definitions[ContentType.PayTable];
            Build.Click(payTable.PopupCloseButton.gameObject, table.HidePayTable);
            payTable.PopupCloseButton = null;

            var splash = game.SplashController;
            Build.Click(splash.SkipButton, splash.SkipButtonOnClick);
            Build.Click(splash.CoreSkipButton, splash.SkipButtonOnClick);

            WirePopups(Nav.Popup);

            // The daily quests' bonus row is made by the popup when a day has no bonus quest.
            var quests = (Assets.Scripts.View.Popups.DailyQuest.DailyQuestPopup)Nav.Popup.Definitions[ContentType.DailyQuest];
            UnityEngine.Object.Destroy(quests.BonusQuestItem.gameObject);
            quests.BonusQuestItem = null;

            foreach (var bar in new[] { game.JackpotController.JackpotInGame, game.JackpotController.JackpotLobbyBar, game.JackpotController.JackpotWofBar })
                Build.Click(bar.JackpotPanelToggleButton.gameObject, bar.JackpotPanelToggle);
        }

        /// <summary>The popups' buttons that their views don't wire themselves.</summary>
        static void WirePopups(PopupManager popups)
        {
            T View<T>(ContentType type) where T : PopupView => popups.Definitions.TryGetValue(type, out var view) ? view as T : null;

            var download = View<DownloadRequiredPopup>(ContentType.DownloadRequired);
            Build.Click(download, "DownloadNowButton", download.OnDownloadNowButton);
            var extraSpin = View<ExtraSpinPopup>(ContentType.ExtraSpin);
            Build.Click(extraSpin, "BuyButton", extraSpin.BuyExtraSpinButton);
            var facebook = View<Assets.Scripts.View.Popups.FacebookOverride.FacebookOverridePopup>(ContentType.FacebookOverride);
            Build.Click(facebook, "OverrideAccountToFacebookButton", facebook.OnOverrideAccountToFacebookButtonClicked);
            Build.Click(facebook, "OverrideFacebookToAccountButton", facebook.OnOverrideFacebookToAccountButtonClicked);
            var levelUp = View<LevelUpPopup>(ContentType.LevelUp);
            Build.Click(levelUp, "CollectButton", levelUp.CollectButtonClick);
            var notification = View<NotificationPopup>(ContentType.Notification);
            Build.Click(notification, "YesButton", notification.YesButtonClick);
            Build.Click(notification, "NoButton", notification.NoButtonClick);
            var result = View<PaymentResultPopup>(ContentType.PaymentResult);
            Build.Click(result, "OkButton", result.OkButtonClick);
            var piggy = View<PiggyPopup>(ContentType.PiggyBank);
            Build.Click(piggy.BuyButton.gameObject, piggy.BreakPiggy);
            var rankUp = View<RankUpPopup>(ContentType.RankUp);
            Build.Click(rankUp, "AwesomeButton", rankUp.OnAwesomeClick);
            var unlock = View<SlotMachineUnlockPopup>(ContentType.SlotMachineUnlock);
            // In a slot: OK goes to the lobby, Later closes; in the lobby the back button closes.
            Build.Click(unlock, "OKButton", unlock.GotoLobbyButtonClick);
            Build.Click(unlock, "LaterButton", unlock.CloseButtonClick);
            Build.Click(unlock, "BackButton", unlock.CloseButtonClick);
            var deal = View<SpecialDealPopup>(ContentType.SpecialDeal);
            Build.Click(deal, "BuyButton", deal.BuyButtonClick);
            var support = View<SupportRegistrationPopup>(ContentType.SendEmailForm);
            support.Name.onValueChanged.AddListener(support.OnValueChanged);
            support.Email.onValueChanged.AddListener(support.OnValueChanged);
            support.Name.onEndEdit.AddListener(support.OnEndEdit);
            support.Email.onEndEdit.AddListener(support.OnEndEdit);
            Build.Click(support.UpdateButton.gameObject, support.OkButtonClick);
            var html = View<HTMLScreenPopup>(ContentType.HTMLScreen);
            Build.Click(html, "CloseButton", html.CloseHtmlScreenDialog);
            var winner = View<JackpotWinnerPopup>(ContentType.JackpotWinner);
            Build.Click(winner, "CollectButton", winner.CollectButtonClick);
            winner.ShareToggle.onValueChanged.AddListener(winner.ShareToggleChanged);
            var claim = View<JackpotWofRewardClaimPopup>(ContentType.JackpotWofClaim);
            Build.Click(claim, "CollectButton", claim.CollectButtonClick);
            claim.ShareToggle.onValueChanged.AddListener(claim.ShareToggleChanged);
        }
    }
}
