/*
 * Holds one lobby tile's scene references and forwards its input to the SlotItem logic object.
 * While enabled, it connects that SlotItem to the lobby-opened and rank-changed events and to
 * pointer presses, and OnDisable removes the same subscriptions. A click must pass readiness,
 * download and lock checks before it reaches TryOpenSlot.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Helpers;
using Assets.Scripts.Jackpot;
using Assets.Scripts.Model;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Event = Spine.Event;

namespace Assets.Scripts.View
{
    public class SlotItemUI : MonoBehaviour
    {
        public SlotItem SlotItem;

        public Button ItemButton;

        // Locked Layer
        public GameObject LockedLayer;

        // Downloadable Layer
        public GameObject DownloadableLayer;

        // Coming Soon Layer
        public GameObject ComingSoonLayer;

        // Downloading Layer
        public GameObject DownloadingLayer;

        // Level info
        public GameObject LevelInfo;
        public Image DownloadFillImage;
        public Image FillCircleImage;

        // Download Progress
        public Text DownloadProgressText;

        // Lock Layer
        public Text LockText;

        // Jackpot
        public JackpotView JackpotView;

        // Animation
        public SkeletonAnimation SlotAnimSkeletonAnimation;
        public Material _targetMaterial;
        public Image SlotBlackenImage;

        public PointerDownTrigger PointerDownTrigger;

        // Colors.
        private readonly Color _lockedPressedColor = new Color(0, 0, 0, 0.47058824f);
        private readonly Color _unlockedPressedColor = Color.clear;

        private GameController _gameController
        {
            get { return GameController.Instance; }
        }

        private void Awake()
        {
            // Added once in Awake, so this listener lasts for the life of the component, unlike
            // the subscriptions made in OnEnable.
            ItemButton.onClick.AddListener(OnSlotItemClicked);

            var audioPlayer = EventSystem.current.GetComponent<ButtonAudioPlayer>();
            if (audioPlayer != null)
            {
                audioPlayer.AddButtonToAudioBlacklist(ItemButton);
            }
        }

        /// <summary>
        /// Items without ItemInfo, or in the middle of a download, skip the subscriptions.
        /// OnDisable still removes them, which is harmless because C# ignores removing a handler
        /// that is not attached. A downloaded slot refreshes its lock and layers at once.
        /// </summary>
        public void OnEnable()
        {
            if (SlotItem.ItemInfo == null)
            {
                return;
            }

            if (SlotItem.IsDownloading)
            {
                return;
            }

            LobbyController.LobbyOpened += SlotItem.LobbyControllerLobbyOpened;
            _gameController.RankChanged += SlotItem.GameControllerOnRankChanged;
            PointerDownTrigger.PointerDown += OnPointerDown;

            if (SlotItem.IsDownloaded)
            {
                SlotItem.IsDownloading = false;
                SlotItem.SetProperties();
            }
        }

        void OnDisable()
        {
            LobbyController.LobbyOpened -= SlotItem.LobbyControllerLobbyOpened;
            _gameController.RankChanged -= SlotItem.GameControllerOnRankChanged;
            PointerDownTrigger.PointerDown -= OnPointerDown;
        }

        /// <summary>
        /// Ignored while downloading. Otherwise it resets the tile's skeleton with
        /// Initialize(true).
        /// </summary>
        public void OnPointerDown(BaseEventData baseEventData)
        {
            if (SlotItem.IsDownloading)
                return;

            SlotAnimSkeletonAnimation.Initialize(true);
        }
        #region Click Eventhandlers

        public void OnSlotItemClicked()
        {
            // Clicks do nothing for slots that are not ready or while a download runs. The
            // download is judged both by the item flag and by the visible downloading layer,
            // because the queued event can show the layer before the flag is set.
            if (!SlotItem.ItemInfo.IsReady || SlotItem.IsDownloading || DownloadingLayer.activeInHierarchy)
            {
                return;
            }

            if (SlotItem.IsLocked)
            {
                SlotItem.LevelInfoToggle();
                return;
            }

            SlotItem.TryOpenSlot(false);
        }

        #endregion
    }
}
