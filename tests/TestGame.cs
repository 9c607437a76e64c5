using System;
using System.Linq;
using System.Reflection;
using Assets.Scripts.Controllers;
using Player;
using UnityEngine;
using UnityEngine.UI;

// The engine stand-in is one static world, so the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// A game as the Player starts it: the server stand-in in-process on a free loopback port, the
    /// Player's scenes and prefabs, PlayerPrefs in memory, the first scene loaded. The tests play it
    /// with the Player's own commands and run frames until what they wait for happens.
    /// </summary>
    public sealed class TestGame : IDisposable
    {
        public GameServer.Server Server { get; } = new GameServer.Server();

        public TestGame(int seed = 1)
        {
            UnityHost.Reset();
            ForgetStatics();
            // A device no one has signed in to Facebook on.
            Facebook.Unity.FB.LogOut();
            Server.Game.Random = new System.Random(seed);
            Server.Start(0);
            Scenes.Register(Server.Url);
            // A device whose player said yes to the push prompt before (a test may ask again).
            PlayerPrefs.SetInt("NotificationPopupWillShown", 0);
            Scenes.Start();
        }

        public static GameController Controller => GameController.Instance;

        /// <summary>
        /// As a fresh launch of the app: the scripts' static events lose their listeners and their
        /// static singletons (scene objects, and the plain ones they create on first use) are gone,
        /// so nothing of an earlier test's game answers in this one.
        /// </summary>
        static void ForgetStatics()
        {
            var scripts = typeof(GameController).Assembly;
            foreach (var type in scripts.GetTypes().Where(t => !t.IsGenericTypeDefinition))
                foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsLiteral || field.IsInitOnly)
                        continue;
                    var t = field.FieldType;
                    if (typeof(Delegate).IsAssignableFrom(t) || typeof(UnityEngine.Object).IsAssignableFrom(t) || t.Assembly == scripts && t.IsClass)
                        field.SetValue(null, null);
                }
        }

        /// <summary>The handlers on the source's event (an instance event's field).</summary>
        public static Delegate[] Handlers(object source, string eventName)
        {
            var handlers = (Delegate)source.GetType().GetField(eventName, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(source);
            return handlers == null ? new Delegate[0] : handlers.GetInvocationList();
        }

        /// <summary>The server's record of the player logged in.</summary>
        public GameServer.Player ServerPlayer => Server.Game.Find(Controller.ActiveUser.UserID);

        /// <summary>Runs frames until the condition holds; fails the test when it doesn't within the timeout.</summary>
        public void RunUntil(Func<bool> condition, string what, float timeoutSeconds = 30f)
        {
            if (!UnityHost.RunUntil(() => Safe(condition), timeoutSeconds))
                throw new TimeoutException("Timed out waiting for " + what + ". Screen:\n" + Commands.Screen());
        }

        static bool Safe(Func<bool> condition)
        {
            try
            {
                return condition();
            }
            catch (NullReferenceException)
            {
                return false;
            }
        }

        public void Run(float seconds) => UnityHost.RunFor(seconds);

        public bool IsShown(string name) => Commands.Find(name) != null;

        /// <summary>Waits for the button (or other tappable object) to be there, usable and uncovered, then taps it.</summary>
        public void Tap(string name)
        {
            RunUntil(() => Commands.Find(name) is GameObject go && (go.GetComponent<Button>() == null || go.GetComponent<Button>().interactable) && Commands.Cover(go) == null, name + " to tap");
            var answer = Commands.Tap(name);
            if (!answer.StartsWith("tapped " + name) || answer.Contains("threw"))
                throw new InvalidOperationException(answer);
        }

        /// <summary>Closes the popups that open by themselves (offers, jackpot info) until none is left.</summary>
        public void CloseAllPopups()
        {
            Run(1f);
            while (Nav.Popup.ActivePopupView != null)
            {
                Tap("PopupCloseButton");
                RunUntil(() => Nav.Popup.ActivePopupView == null || Nav.Popup.ActivePopupView.gameObject.activeSelf, "the next popup");
                Run(1f);
            }
        }

        /// <summary>A fresh player: the daily wheel first, then (skipped) the first slot.</summary>
        public void SkipWheelIntoFirstSlot()
        {
            Tap("WofController/SkipButton");
            RunUntil(() => Controller.IsInGame && Controller.CurrentSceneSlotGame != null, "the first slot");
            CloseAllPopups();
        }

        /// <summary>Back from a slot to the lobby through the top menu.</summary>
        public void GoToLobby()
        {
            Tap("MenuButton");
            Tap("LobbyButton");
            RunUntil(() => Controller.LobbyTransform.gameObject.activeInHierarchy && LobbyController.Instance.IsLobbyReady, "the lobby");
            CloseAllPopups();
        }

        /// <summary>On the lobby's first opening the welcome offer and the subscription offer follow the
        /// special deal (closed by GoToLobby), each a moment after the last one closed: closes them.</summary>
        public void CloseLobbyOffers()
        {
            foreach (var offer in new[] { "WelcomeOfferPopup", "SubscriptionPromotionPopup" })
            {
                RunUntil(() => IsShown(offer), offer);
                CloseAllPopups();
            }
        }

        /// <summary>A player the server knows before the game starts, set up by the test; the game logs it in
        /// (its daily wheel first, then the lobby).</summary>
        public GameServer.Player KnownPlayer(Action<GameServer.Player> setUp)
        {
            string id;
            using (var http = new System.Net.Http.HttpClient())
            {
                var form = new System.Net.Http.FormUrlEncodedContent(new System.Collections.Generic.Dictionary<string, string> { { "deviceId", "earlier-device" }, { "platformUserId", "" } });
                var reply = http.PostAsync(Server.Url + "/account/registerUser", form).Result;
                id = (string)Newtonsoft.Json.Linq.JObject.Parse(reply.Content.ReadAsStringAsync().Result)["id"];
            }
            var player = Server.Game.Find(id);
            setUp(player);
            PlayerPrefs.SetString("UserID", id);
            return player;
        }

        /// <summary>A known player past the daily wheel (skipped) into the lobby, then into its first slot.</summary>
        public void SkipWheelIntoLobbyAndFirstSlot()
        {
            Tap("WofController/SkipButton");
            RunUntil(() => Controller.LobbyTransform.gameObject.activeInHierarchy && LobbyController.Instance.IsLobbyReady, "the lobby");
            // The lobby's offers come one after another, a little apart: close them until none follows.
            do
            {
                CloseAllPopups();
                Run(3f);
            }
            while (Nav.Popup.ActivePopupView != null);
            // Its slot isn't on this device yet: download it, then open it.
            Tap("SlotItem(Clone)");
            Tap("DownloadNowButton");
            var tile = Commands.Find("SlotItem(Clone)").GetComponent<Assets.Scripts.View.SlotItemUI>().SlotItem;
            RunUntil(() => Nav.Popup.ActivePopupView == null && tile.IsDownloaded && !tile.IsDownloading, "the download");
            Tap("SlotItem(Clone)");
            RunUntil(() => Controller.IsInGame && Controller.CurrentSceneSlotGame != null, "the slot");
            CloseAllPopups();
        }

        /// <summary>A deck that pays nothing: no line starts with two of a kind, no bonus or scatter.</summary>
        public static readonly int[] Losing = { 0, 0, 0, 1, 1, 1, 2, 2, 2, 3, 3, 3, 4, 4, 4 };

        /// <summary>A spin in the slot open now that deals that deck (symbol indexes, reel-major).</summary>
        public void Spin(params int[] deck)
        {
            var slot = Controller.CurrentSlotGame;
            Server.Game.Decks.Enqueue(deck);
            Tap("SpinButton");
            RunUntil(() => slot.InResult && !slot.SpinController.InSpin, "the spin's result");
        }

        /// <summary>What the active Text object of that name (or path) shows; null when there is none.</summary>
        public string TextOf(string name) => Commands.Find(name)?.GetComponent<Text>()?.text;

        public string Screen() => Commands.Screen();

        public void Dispose()
        {
            UnityHost.Reset();
            Server.Stop();
        }
    }
}
