// The scenes and prefabs the scripts load by name, built as the Unity editor would have laid them out: each
// builder adds the components and sets what the engine stand-in can't fill by itself (lists, dictionaries,
// prefabs the code instantiates, the buttons' inspector listeners); the null serialized references are
// filled by the stand-in. GameObjects are named after the fields that hold them, so a person can tap them.
using System.Linq;
using Assets.Dranolio.PanNavigation;
using Assets.Dranolio.PanNavigation.Models;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Loading;
using Assets.Scripts.Model;
using Assets.Scripts.View;
using BE;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

namespace Player
{
    public static class Scenes
    {
        /// <summary>The first scene of the build: the loading overlay and the client environment.</summary>
        public const string First = "Loading";

        public const string Game = "Game";

        public const string Remover = "Remover";

        /// <summary>The scene holding SlotStarter (GameController loads it by this name).</summary>
        public const string Slot = "Slot";

        /// <summary>The slots the server stand-in's data names: each one's bundle prefab is loaded by
        /// this name, and its lobby art is named after it.</summary>
        public static readonly string[] SlotNames = { "EgyptSlot", "CasinoSlot" };

        /// <summary>Registers every scene and prefab; the client will talk to the server at serverUrl.</summary>
        public static void Register(string serverUrl)
        {
            UnityHost.RegisterScene(First, BuildLoading);
            UnityHost.RegisterScene(Game, BuildGame);
            UnityHost.RegisterScene(Remover, () => { });
            UnityHost.RegisterScene(Slot, () => Build.Add<SlotStarter>("SlotStarter"));

            UnityHost.RegisterPrefab("SlotPackage", () => Build.Add<SlotPackage>("SlotPackage").gameObject);
            UnityHost.RegisterPrefab("SlotItem", BuildSlotItem);
            UnityHost.RegisterPrefab("LobbyAtlas", BuildLobbyAtlas);
            foreach (var name in SlotNames)
                UnityHost.RegisterPrefab(name, () => SlotPrefab.BuildMachine(name));

            SceneManager.sceneLoaded += (scene, mode) =>
            {
                // The client environment has woken: point it at the server before anything asks.
                if (scene.name == First)
                    ClientEnvironmentController.Instance.SetReleaseServerUrl(serverUrl);
                else if (scene.name == Game)
                    GameScene.Wire();
            };
        }

        /// <summary>Loads the first scene, as the player does at launch.</summary>
        public static void Start() => SceneManager.LoadScene(First);

        static void BuildLoading()
        {
            // The overlay is up from the start, its image over the screen (a root spans it) under its own views,
            // on a canvas drawn over the game's.
            var loading = Build.Add<LoadingController>("LoadingController");
            loading.gameObject.AddComponent<Image>();
            loading.gameObject.AddComponent<Canvas>().sortingOrder = 1;
            loading.IsActive = true;
            var environment = Build.Add<ClientEnvironmentController>("ClientEnvironmentController", loading.transform);
            environment.ClientEnvironment = ClientEnvironment.Release;
            Build.Label(loading.transform, "LoadingText", "Loading...");

            loading.FacebookLoginView = Build.Add<Assets.Scripts.View.Loading.View_Loading_FacebookLogin>("FacebookLoginView", loading.transform, false);
            var facebook = loading.FacebookLoginView;
            facebook.ButtonLoginWithFb = Build.Click(Build.Go("ButtonLoginWithFb", facebook.transform), facebook.OnConnectWithFacebookButtonClicked);
            facebook.ButtonLater = Build.Click(Build.Go("ButtonLater", facebook.transform), facebook.OnPostponeButtonClicked);
            Build.Label(facebook.transform, "Offer", "Connect with Facebook for free coins");

            loading.UpdateAvailableDialog = Build.Add<Assets.Scripts.View.Popups.UpdateAvailableDialog>("UpdateAvailableDialog", loading.transform, false);
            var update = loading.UpdateAvailableDialog;
            Build.Click(update, "UpdateButton", update.UpdateClicked);
            update.LaterButtonHolder = Build.Go("LaterButtonHolder", update.transform);
            Build.Click(update.LaterButtonHolder.transform, "LaterButton", update.LaterClicked);
        }

        static void BuildGame() => GameScene.BuildScene();

        /// <summary>A lobby tile: its SlotItemUI stays disabled until the lobby binds it to a slot.</summary>
        static GameObject BuildSlotItem()
        {
            var ui = Build.Add<SlotItemUI>("SlotItem");
            ui.enabled = false;
            ui.ItemButton = ui.gameObject.AddComponent<Button>();
            ui.SlotAnimSkeletonAnimation = Build.Art("SlotAnimSkeletonAnimation", ui.transform);
            ui.PointerDownTrigger = ui.gameObject.AddComponent<Assets.Scripts.Helpers.PointerDownTrigger>();
            // The tile's states, each drawn over the art.
            ui.LockedLayer = Build.Go("LockedLayer", ui.transform, false);
            ui.LockText = Build.Add<Text>("LockText", ui.LockedLayer.transform);
            ui.DownloadableLayer = Build.Go("DownloadableLayer", ui.transform, false);
            Build.Label(ui.DownloadableLayer.transform, "Icon", "Download");
            ui.ComingSoonLayer = Build.Go("ComingSoonLayer", ui.transform, false);
            Build.Label(ui.ComingSoonLayer.transform, "Icon", "Coming soon");
            ui.DownloadingLayer = Build.Go("DownloadingLayer", ui.transform, false);
            ui.DownloadProgressText = Build.Add<Text>("DownloadProgressText", ui.DownloadingLayer.transform);
            // Shown by the tile, for its slot, when the slot has a jackpot.
            ui.JackpotView = Build.Add<Assets.Scripts.Jackpot.JackpotView>("JackpotView", ui.transform, false);
            ui.JackpotView.JackpotType = Assets.Scripts.Jackpot.JackpotTypes.Grand;
            return ui.gameObject;
        }

        /// <summary>The lobby button art of every slot, named as SlotItem looks it up from the slot's image.</summary>
        static GameObject BuildLobbyAtlas()
        {
            var atlas = Build.Add<SlotLobbyButtonAnimContainer>("LobbyAtlas");
            atlas.SkeletonDataAssets = SlotNames.Select(n =>
            {
                var asset = ScriptableObject.CreateInstance<Spine.Unity.SkeletonDataAsset>();
                asset.name = n + "_Button_SkeletonData";
                return asset;
            }).ToArray();
            atlas.Materials = SlotNames.Select(n => new Material { name = n + "_Button_Material" }).ToArray();
            return atlas.gameObject;
        }
    }
}
