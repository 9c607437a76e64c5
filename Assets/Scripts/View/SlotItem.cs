/*
 * Drives one lobby slot tile: its lock state, which layers show, and the path from a click to a
 * running slot machine. SlotItemUI holds the scene references and forwards clicks and events here;
 * SlotUI is null while no tile is bound, and most view work checks for that. A downloaded slot
 * opens through TryOpenSlot, StartDownloadSlotDetails, SlotDetailsReceived, StartLoadSlot,
 * SlotLoadHasFinished and then GameController.ChangeSlotMachine. A slot that is not downloaded
 * goes through the download-required popup, DownloadSlot and the SlotLoader download events.
 * Because SlotLoader events reach every item, each handler filters by Id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Loading;
using Assets.Scripts.Helpers;
using Assets.Scripts.Jackpot;
using Assets.Scripts.Managers;
using Assets.Scripts.Model;
using Newtonsoft.Json;
using SlotExtraLibrary.Helpers.Enums;
using Spine;
using Spine.Unity;
using Spine.Unity.Modules;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Assets.Dranolio.PanNavigation.Models;

namespace Assets.Scripts.View
{
    public class SlotItem
    {
        #region Members

        /// <summary>
        /// Set by SetProperties. A locked tile toggles its level info on click instead of opening.
        /// </summary>
        public bool IsLocked = false;

        /// <summary>
        /// True from the download-started event until ProgressCycle ends. SlotItemUI ignores clicks
        /// and presses while it is set.
        /// </summary>
        public bool IsDownloading = false;

        /// <summary>
        /// The running 4 s auto-hide timer for the level info panel. Each toggle replaces it.
        /// </summary>
        public Coroutine _hideLevelInfoCoroutine;

        // Colors.
        private readonly Color _lockedPressedColor = new Color(0, 0, 0, 0.47058824f);
        private readonly Color _unlockedPressedColor = Color.clear;

        /// <summary>
        /// Handle of the running ProgressCycle, used to stop it through CoroutineController.
        /// </summary>
        public Coroutine _progressCycle;
        
        private readonly Assets.Dranolio.PanLog.PanLog _log = new Assets.Dranolio.PanLog.PanLog("SlotItem", Assets.Dranolio.PanLog.DebugLevels.Log);


        /// <summary>
        /// Details fetched by StartDownloadSlotDetails and passed to ChangeSlotMachine once loading
        /// ends.
        /// </summary>
        private SlotMachineDTO _slotMachine;
        private SlotPackage _parentPackage;
        /// <summary>
        /// Latest download fraction for this slot, from 0 to 1. SlotDownloadProgress writes it and
        /// ProgressCycle polls it.
        /// </summary>
        private float _progress = 0.0f;
        /// <summary>
        /// Whether the level info panel is slid out. Toggling or the 4 s timer clears it.
        /// </summary>
        private bool _isLevelInfoActive = false;
        [HideInInspector]
        public SlotItemInfo ItemInfo;
        private SlotItemUI _slotUI;
        /// <summary>
        /// Set by TryOpenSlot so that SlotABDownloadHasFinished opens the slot again once its
        /// bundle arrives.
        /// </summary>
        private bool _startImmediatelyAfterDownload = false;

        #endregion

        #region Properties

        public SlotItem(SlotPackage parentPackage, SlotItemInfo itemInfo)
        {
            _parentPackage = parentPackage;
            ItemInfo = itemInfo;
        }

        public string Name
        {
            get { return ItemInfo.Name; }
        }

        public int Id
        {
            get { return ItemInfo.Id; }
        }

        public bool IsDownloaded
        {
            // Asked of AssetBundleController on each read, so it reflects downloads that finish
            // while this item exists.
            get { return AssetBundleController.Instance.IsBundleDownloaded(ItemInfo.assetBundleData); }
        }

        public bool IsVip
        {
            get { return ItemInfo.IsVip; }
        }

        private GameController _gameController
        {
            get { return GameController.Instance; }
        }

        public SlotItemUI SlotUI
        {
            get { return _slotUI; }
            set
            {
                // When a tile is unbound, its level info panel snaps back to x = -160, the hidden
                // position LevelInfoToggle uses. SlotUI still returns the old tile here because
                // the assignment comes after.
                if (_slotUI != null && value == null)
                {
                    var levelInfoPosition = SlotUI.LevelInfo.GetComponent<RectTransform>().anchoredPosition;
                    levelInfoPosition.x = -160;
                    SlotUI.LevelInfo.GetComponent<RectTransform>().anchoredPosition = levelInfoPosition;
                }

                _slotUI = value;
            }
        }

        #endregion

        #region Initialization


        public void GameControllerOnRankChanged(RankBenefits rankBenefits)
        {
            SetProperties();
        }

        public void LobbyControllerLobbyOpened()
        {
            SetProperties();
        }

        /// <summary>
        /// Recomputes the lock and then refreshes the tile. A slot is locked only when the user's
        /// rank is below Ruby and the required level exceeds the user's level. For example, a
        /// lower-ranked user at level 12 is locked out of a slot with RequiredLevel 15; at level
        /// 15, or at Ruby rank and above, the slot stays open.
        /// </summary>
        public void SetProperties()
        {
            IsLocked = false;

            // Level requirement control.
            if (GameController.Instance.ActiveUser.Rank < Ranks.Ruby && ItemInfo.RequiredLevel > Convert.ToInt32(GameController.Instance.ActiveUser.Level))
            {
                IsLocked = true;
            }

            UpdateItem();
        }

        #endregion

        #region Item View

        public void UpdateItem()
        {
            // With no tile bound there is nothing to draw, although SetProperties has still
            // updated IsLocked.
            if (SlotUI == null)
                return;
            SlotUI.JackpotView.gameObject.SetActive(false);
           
            // Button asset names are built from the lobby image name: "Reels_LobbyImage" becomes
            // "Reels_Button_SkeletonData" and "Reels_Button_Material", which are then looked up in
            // the parent package.
            var skeletonDataAssetFileName = ItemInfo.Image.Replace("LobbyImage", "Button_SkeletonData");
            var materialDataAssetFileName = ItemInfo.Image.Replace("LobbyImage", "Button_Material");
                SlotUI.SlotAnimSkeletonAnimation.GetComponent<MeshRenderer>().material = _parentPackage.GetMaterial(materialDataAssetFileName);
                SlotUI.SlotAnimSkeletonAnimation.skeletonDataAsset = _parentPackage.GetSkeletonDataAsset(skeletonDataAssetFileName);
            // Rebuilds the skeleton from the newly assigned data asset.
            SlotUI.SlotAnimSkeletonAnimation.Initialize(true);


            // Downloading layer control.
            SlotUI.DownloadingLayer.gameObject.SetActive(!IsDownloaded && IsDownloading && ItemInfo.IsReady);

            // Coming Soon layer control.
            SlotUI.ComingSoonLayer.SetActive(!ItemInfo.IsReady);
            SlotUI.SlotBlackenImage.gameObject.SetActive(!ItemInfo.IsReady);

            // Downloadable layer control.
            SlotUI.DownloadableLayer.SetActive(!IsLocked && !IsDownloaded && ItemInfo.IsReady);

            // Locked layer control.
            SlotUI.LockedLayer.SetActive(IsLocked && ItemInfo.IsReady);
            SlotUI.LockText.text = ItemInfo.IsReady ? string.Format("Level {0}", ItemInfo.RequiredLevel) : string.Empty;

            // The jackpot badge shows only for a ready slot with an active jackpot, and it is
            // bound to this slot's Id before it is shown.
            var isJpAvailable = GameController.Instance.JackpotController.CheckIsJackpotActive(ItemInfo.Id);
            if (isJpAvailable && ItemInfo.IsReady)
            {
                SlotUI.JackpotView.SlotId = ItemInfo.Id;
                SlotUI.JackpotView.gameObject.SetActive(true);
            }
            else
            {
                SlotUI.JackpotView.gameObject.SetActive(false);
            }


            if (ItemInfo.IsReady)
            {
                // Make item clickable if slot is ready.
                var colors = SlotUI.ItemButton.colors;
                // Pressed tint per lock state: locked tiles get the dark tint and unlocked ones a
                // clear tint.
                colors.pressedColor = IsLocked ? _lockedPressedColor : _unlockedPressedColor;
                SlotUI.ItemButton.colors = colors;
            }
            else
            {
                // Otherwise make unclickable.
                MakeSlotItemUnclickable();
            }
        }

        #endregion

        #region Click Eventhandlers

        /// <summary>
        /// Used when no tile is bound: the lobby scrolls to the item, and the scroll callback
        /// retries TryOpenSlot with the same start flag.
        /// </summary>
        private void WaitForLobbyScroll(int id, bool startAfterDownload = false)
        {
            GameController.Instance.LobbyScroll.ScrollToItem(id, () =>
            {
                TryOpenSlot(startAfterDownload);
            });
        }

        /// <summary>
        /// Sets the scroll position so given slot's GameObject is visible.
        /// After that it's on(SlotUIInitialized) event activates and calls this function.
        /// Then opens the slot.
        /// </summary>
        /// <returns></returns>
        public bool TryOpenSlot(bool startAfterDownload = false)
        {
            // Make item visible on screen.
            if (SlotUI == null)
            {
                WaitForLobbyScroll(ItemInfo.Id, startAfterDownload);
                return false;
            }

            _startImmediatelyAfterDownload = startAfterDownload;

            // The button stays disabled while this method starts the open or the popup, and is
            // enabled again before each return below.
            SlotUI.ItemButton.interactable = false;

            if (IsDownloaded)
            {
                _log.Write("Slot is downloaded before", "OnSlotItemClicked");
                // Start connection check.
                LoadingController.Instance.ShowLoading(LoadingController.LoadingType.OpenSlot);
                // A downloaded slot shows the loading screen and starts the connection check
                // before the details request. SlotDetailsReceived and SlotLoadHasFinished run the
                // rest of the chain.
                LoadingController.Instance.StartConnectionCheckAtLoadingCoroutine();

                StartDownloadSlotDetails();

                SlotUI.ItemButton.interactable = true;
                return true;
            }

            // Slot is not downloaded, show downloading popup.
            _log.Write(string.Format("Download required for {0}.", Name), "OnSlotItemClicked");

            if (LoadingController.Instance.IsActive)
                LoadingController.Instance.HideLoading(true);

            Nav.Popup.Register(new DownloadRequiredParams
            {
                SlotName = Name,
                SkeletonDataAsset = SlotUI.SlotAnimSkeletonAnimation.SkeletonDataAsset,
                SkeletonAnimationMaterial = SlotUI._targetMaterial,
                CloseCallback = (status) =>
                {
                    // Status false means the player declined, so nothing downloads and the tile is
                    // left as it is.
                    if (!status)
                    {
                        return;
                    }
                    // On confirmation, the tile's pressed tint is cleared and the bundle download
                    // starts through SlotLoader.
                    MakeSlotItemUnclickable();
                    DownloadSlot();
                }
            });
            SlotUI.ItemButton.interactable = true;
            return false;
        }

        /// <summary>
        /// Only sets the pressed tint to fully transparent. The button's interactable state does
        /// not change.
        /// </summary>
        public void MakeSlotItemUnclickable()
        {
            var colors = SlotUI.ItemButton.colors;
            colors.pressedColor = new Color(0, 0, 0, 0);
            SlotUI.ItemButton.colors = colors;
        }

        /// <summary>
        /// Schedules one play of the tile animation after delay seconds. The private overload plays
        /// it, and skips the play if no tile is bound by then.
        /// </summary>
        public void Animate(float delay)
        {
            GameController.Instance.DoAfterGivenTime(delay, Animate);
        }

        private void Animate()
        {
            if (SlotUI != null)
                SlotUI.SlotAnimSkeletonAnimation.state.SetAnimation(0, "animation", false);
        }

        #endregion

        #region Slot Technical Processes

        /// <summary>
        /// The handlers are subscribed before the download starts, so this slot's started, queued,
        /// progress and finished events are caught.
        /// </summary>
        public void DownloadSlot()
        {
            if (ItemInfo == null)
            {
                _log.Error("Slot info is NULL!", string.Empty);
                return;
            }

            AddDownloadEventHandlers();
            SlotLoader.Instance.StartDownloadSlot(ItemInfo);
        }

        public void StartDownloadSlotDetails()
        {
            _log.Write("Download Slot Details Id: " + Id, "StartDownloadSlotDetails");
            // Subscribed before the request is sent. SlotDetailsReceived removes itself on the
            // first reply.
            SlotLoader.Instance.SlotDetailsReceived += SlotDetailsReceived;
            SlotLoader.Instance.DownloadSlotDetails(Id);
        }

        /// <summary>
        /// This handler does not filter by slot id: it takes the first reply SlotLoader raises. A
        /// null reply ends the chain and nothing is loaded.
        /// </summary>
        private void SlotDetailsReceived(SlotMachineDTO slotMachine)
        {
            SlotLoader.Instance.SlotDetailsReceived -= SlotDetailsReceived;
            if (slotMachine == null)
            {
                return;
            }

            _slotMachine = slotMachine;
            _log.Write("Slot Details Received Id: " + slotMachine.id, "SlotDetailsReceived");
            // Loading starts only when the bundle is already on the device. SlotLoadHasFinished
            // then hands the loaded object to GameController.
            if (IsDownloaded)
            {
                SlotLoader.Instance.SlotLoadHasFinished += SlotLoadHasFinished;
                SlotLoader.Instance.StartLoadSlot(ItemInfo);
            }
        }

        /// <summary>
        /// The progress and finished handlers stay subscribed until SlotABDownloadHasFinished. The
        /// started and queued handlers each remove themselves on their own event.
        /// </summary>
        public void AddDownloadEventHandlers()
        {
            SlotLoader.Instance.SlotABDownloadHasStarted += SlotABDownloadHasStarted;
            SlotLoader.Instance.SlotABDownloadIsQueued += SlotABDownloadIsQueued;
            SlotLoader.Instance.SlotDownloadProgressEvent += SlotDownloadProgress;
            SlotLoader.Instance.SlotABDownloadHasFinished += SlotABDownloadHasFinished;
        }

        /// <summary>
        /// Switches the tile to the downloading look, starts the fill at 0.01 and starts
        /// ProgressCycle.
        /// </summary>
        public void SlotABDownloadHasStarted(SlotItemInfo slotItemInfo)
        {
            if (slotItemInfo.Id != Id)
                return;

            _log.Write("Asset Bundle download has STARTED for Id: " + slotItemInfo.Id, "SlotABDownloadHasStarted");
            SlotLoader.Instance.SlotABDownloadHasStarted -= SlotABDownloadHasStarted;

            if (SlotUI != null)
            {
                SlotUI.DownloadableLayer.SetActive(false);
                SlotUI.DownloadingLayer.gameObject.SetActive(true);

                GameController.Instance.DoAfterFixedUpdate(() =>
                {
                    GameController.Instance.LobbyController.GetComponent<ScrollRect>().horizontalNormalizedPosition += 0.0001f;
                });
                SlotUI.SlotBlackenImage.gameObject.SetActive(true);
                // A black overlay at alpha 195 of 255 darkens the tile while it downloads.
                SlotUI.SlotBlackenImage.color = new Color32(0, 0, 0, 195);

                SlotUI.DownloadFillImage.fillAmount = 0.01f;
            }

            // From here until ProgressCycle clears the flag, SlotItemUI ignores clicks and pointer
            // presses.
            IsDownloading = true;

            _log.Write("PROGRESS CYCLE START", "SlotABDownloadHasStarted");
            _progressCycle = CoroutineController.Instance.StartChildCoroutine(ProgressCycle());
        }

        /// <summary>
        /// A queued download only swaps the layers. IsDownloading stays false and no ProgressCycle
        /// starts until the started event arrives.
        /// </summary>
        public void SlotABDownloadIsQueued(SlotItemInfo slotItemInfo)
        {
            if (slotItemInfo.Id != Id)
                return;

            SlotLoader.Instance.SlotABDownloadIsQueued -= SlotABDownloadIsQueued;

            if (SlotUI != null)
                SlotUI.DownloadableLayer.SetActive(false);

            // The downloading layer is shown one fixed update later, with its own null check
            // because the tile may be unbound by then.
            GameController.Instance.DoAfterFixedUpdate(() =>
            {
                if (SlotUI != null)
                    SlotUI.DownloadingLayer.gameObject.SetActive(true);
            });
        }

        /// <summary>
        /// Only stores the fraction. ProgressCycle draws it on its 0.1 s poll.
        /// </summary>
        public void SlotDownloadProgress(int slotMachineId, float percentage)
        {
            if (slotMachineId != Id)
                return;

            _progress = percentage;
        }

        /// <summary>
        /// Called when asset bundle of slot is loaded to device.
        /// In slot load processes, it starts.
        /// </summary>
        /// <param name="slotItemInfo"></param>
        public void SlotABDownloadHasFinished(SlotItemInfo slotItemInfo)
        {
            if (slotItemInfo.Id != Id)
                return;

            _log.Write("Asset Bundle download has FINISHED for Id: " + slotItemInfo.Id, "SlotABDownloadHasFinished");
            SlotLoader.Instance.SlotABDownloadHasFinished -= SlotABDownloadHasFinished;
            SlotLoader.Instance.SlotDownloadProgressEvent -= SlotDownloadProgress;

            // Refreshes the lock and layers so the tile drops the downloadable look. If no tile is
            // bound, this waits for SlotItemUI.OnEnable or the lobby and rank events to call
            // SetProperties.
            if (SlotUI != null)
                SetProperties();

            // A download started from TryOpenSlot with startAfterDownload set opens the slot here,
            // this time through the downloaded branch.
            if (_startImmediatelyAfterDownload)
            {
                TryOpenSlot(false);
                _startImmediatelyAfterDownload = false;
            }
        }

        /// <summary>
        /// Called when slot load is done, now slot can be opened.
        /// </summary>
        /// <param name="slotItemInfo"></param>
        /// <param name="go"> Slot Game Object which is already loaded </param>
        public void SlotLoadHasFinished(SlotItemInfo slotItemInfo, SlotMachineDTO slotMachine, GameObject go)
        {
            if (slotItemInfo.Id != Id)
                return;

            SlotLoader.Instance.SlotLoadHasFinished -= SlotLoadHasFinished;

            _log.Write("Slot load has FINISHED for Id: " + slotItemInfo.Id, "SlotLoadHasFinished");
            _log.Write("ChangeSlot", "SlotLoadHasFinished");
            // _slotMachine was set by SlotDetailsReceived before loading began.
            GameController.Instance.ChangeSlotMachine(slotItemInfo, _slotMachine, go);
        }

        /// <summary>
        /// Redraws the ring every 0.1 s at _progress plus 0.02 until the reported progress reaches
        /// 1. If the ring is already at 0.90 or more when a pass starts, one last draw is made and
        /// the loop ends. For example, _progress 0.5 shows 0.52, and a ring at 0.91 with _progress
        /// 0.93 draws 0.95 and stops. Passes with no tile bound draw nothing. Afterwards the button
        /// is enabled again, the downloading layers hide and IsDownloading is cleared.
        /// </summary>
        public IEnumerator ProgressCycle()
        {
            float visualProgress = 0.0f;

            while (_progress < 1f)
            {
                if (null != SlotUI)
                {
                    SlotUI.DownloadableLayer.SetActive(false);
                    SlotUI.SlotBlackenImage.gameObject.SetActive(true);
                    SlotUI.DownloadingLayer.gameObject.SetActive(true);

                    visualProgress = _progress;
                    if (SlotUI.DownloadFillImage.fillAmount < 0.90f)
                    {
                        visualProgress = visualProgress + 0.02f;
                    }
                    else
                    {
                        visualProgress = visualProgress + 0.02f;
                        SetDownloadProgressUi(visualProgress);
                        break;
                    }

                    SetDownloadProgressUi(visualProgress);
                }

                yield return new WaitForSeconds(0.1f);
            }

            if (null != SlotUI)
            {
                SlotUI.ItemButton.interactable = true;
                SlotUI.DownloadingLayer.gameObject.SetActive(false);
                SlotUI.SlotBlackenImage.gameObject.SetActive(false);
            }

            IsDownloading = false;

            _log.Write("Download PROGRESS finished: " + _progress, "ProgressCycle");
            CoroutineController.Instance.StopChildCoroutine(_progressCycle);
        }

        private void SetDownloadProgressUi(float progress)
        {
            SlotUI.DownloadFillImage.fillAmount = progress;
            // The label is the fill times 100 in the custom format "##", so a fill of 0.47 reads
            // "47%".
            SlotUI.DownloadProgressText.text = String.Format("{0:##}%", SlotUI.DownloadFillImage.fillAmount * 100);
            // The fill maps to degrees on a circle of radius 92: a fill of 0.25 gives 90 degrees
            // and puts the marker at (92, 0).
            var calcedPos = GetPositionOnEdgeOfCircle((int)(SlotUI.DownloadFillImage.fillAmount * 360), 92f);
            SlotUI.FillCircleImage.transform.localPosition = calcedPos;
        }

        /// <summary>
        /// Shifting by 90 degrees and negating y puts angle 0 at the top of the circle, with angles
        /// growing clockwise: 0 gives (0, 92), 90 gives (92, 0) and 180 gives (0, -92).
        /// </summary>
        private Vector2 GetPositionOnEdgeOfCircle(int angle, float radius)
        {
            angle -= 90;

            var x = radius * Math.Cos(angle * Math.PI / 180);
            var y = -radius * Math.Sin(angle * Math.PI / 180);
            return new Vector2((float)x, (float)y);
        }

        #endregion

        #region Slot UI

        /// <summary>
        /// Slides the level info panel to x = -27 when it is hidden and back to -160 when it is
        /// shown, over 0.5 s. A toggle during a running tween is ignored, so the flag and the panel
        /// stay in step.
        /// </summary>
        public void LevelInfoToggle()
        {

            if (!_isLevelInfoActive)
            {
                if (LeanTween.isTweening(SlotUI.LevelInfo))
                    return;

                _isLevelInfoActive = true;

                LeanTween.moveX(SlotUI.LevelInfo.GetComponent<RectTransform>(), -27, 0.5f).setEase(LeanTweenType.easeOutBack);

                // Either way a 4 s timer slides the panel back to -160 and clears the active flag;
                // the timer of an earlier toggle is stopped first.
                CoroutineController.Instance.StopChildCoroutine(_hideLevelInfoCoroutine);
                _hideLevelInfoCoroutine = CoroutineController.Instance.StartChildCoroutine(HideLevelInfoCoroutine());
            }
            else
            {
                if (LeanTween.isTweening(SlotUI.LevelInfo))
                    return;

                _isLevelInfoActive = false;
                LeanTween.moveX(SlotUI.LevelInfo.GetComponent<RectTransform>(), -160, 0.5f).setEase(LeanTweenType.easeInBack);

                CoroutineController.Instance.StopChildCoroutine(_hideLevelInfoCoroutine);
                _hideLevelInfoCoroutine = CoroutineController.Instance.StartChildCoroutine(HideLevelInfoCoroutine());
            }
        }

        private IEnumerator HideLevelInfoCoroutine()
        {
            // Runs 4 s after the latest toggle, because LevelInfoToggle stops any earlier timer.
            yield return new WaitForSeconds(4f);
            if (SlotUI != null)
                LeanTween.moveX(SlotUI.LevelInfo.GetComponent<RectTransform>(), -160, 0.5f).setEase(LeanTweenType.easeInBack);

            // Cleared even when no tile is bound. In that case the SlotUI setter has already moved
            // the unbound tile's panel to -160.
            _isLevelInfoActive = false;
            CoroutineController.Instance.StopChildCoroutine(_hideLevelInfoCoroutine);
        }

        public bool getIsLevelInfoActive()
        {
            return _isLevelInfoActive;
        }

        #endregion
    }
}
