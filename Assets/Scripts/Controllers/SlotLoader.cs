/*
 * Fetches slot details from the server and downloads and loads slot asset bundles through
 * AssetBundleController, reporting each stage through events. A successful details response is
 * kept in _data and reused when a loaded prefab is reported. So the details request must have
 * succeeded before StartLoadSlot's load callback runs, or that callback reads a null _data. Bundle
 * downloads run one at a time in FIFO order. The head of the queue stays queued while it
 * downloads, and it is removed when it finishes, which starts the next one.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Assets.Dranolio.PanLog;
using Assets.Scripts.AssetBundleSystem.Models;
using Assets.Scripts.Controllers;
using Assets.Scripts.Helpers;
using Assets.Scripts.Managers;
using Assets.Scripts.Model;
using BestHTTP;
using Facebook.Unity;
using LitJson;
using UnityEngine;

namespace Assets.Scripts.Controllers
{
    public class SlotLoader
    {

        /// <summary>
        /// Set by the Instance getter or by the constructor, so the most recently constructed
        /// loader replaces any earlier one.
        /// </summary>
        private static SlotLoader _instance;

        private SlotItemInfo _slotItemInfo;

        /// <summary>
        /// The queue head whose download is running; progress and finish callbacks report this
        /// item.
        /// </summary>
        private SlotItemInfo _slotItemInfoInDownload;

        /// <summary>
        /// Pending bundle downloads; the running one stays at the head until SlotABDownloaded
        /// dequeues it.
        /// </summary>
        private Queue<SlotItemInfo> _downloadQueue;

        /// <summary>
        /// True from DownloadSlot until SlotABDownloaded, and decides whether a new request starts
        /// at once or only waits in the queue.
        /// </summary>
        private bool _isDownloading;

        public event Action<int, float> SlotDownloadProgressEvent;

        public event Action<int> SlotDetailsDownloadHasStarted;

        public event Action<SlotMachineDTO> SlotDetailsReceived;

        public event Action<SlotItemInfo> SlotABDownloadHasStarted;

        public event Action<SlotItemInfo> SlotABDownloadHasFinished;

        public event Action<SlotItemInfo> SlotABDownloadIsQueued;

        public event Action<SlotItemInfo> SlotLoadHasStarted;

        public event Action<SlotItemInfo, SlotMachineDTO, GameObject> SlotLoadHasFinished;

        public static SlotLoader Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new SlotLoader();
                }

                return _instance;
            }
        }
        
        private readonly PanLog _log = new PanLog("SlotLoader", DebugLevels.Warning);

        /// <summary>
        /// Holds the last successful details response; a failed request leaves the earlier value in
        /// place.
        /// </summary>
        private EnterSlotResponseDTO _data;

        public SlotLoader()
        {
            _instance = this;
            _downloadQueue = new Queue<SlotItemInfo>();
        }

        /// <summary>
        /// Clears Unity's bundle cache and every PlayerPrefs key, then quits the application.
        /// </summary>
        public void ClearCache()
        {
            Caching.ClearCache();
            PlayerPrefs.DeleteAll();
            Application.Quit();
        }

        public void DownloadSlotDetails(int machineId)
        {
            _log.Write("DownloadSlotDetails -> slotId: " + machineId);
            if (SlotDetailsDownloadHasStarted != null)
            {
                SlotDetailsDownloadHasStarted(machineId);
            }
            PanHTTPRequest req = new PanHTTPRequest(new Uri(ConnectionController.EnterSlotUrl), HTTPMethods.Post, DownloadSlotDetailsFinished);
            EnterSlotRequestDTO enterSlotRequestDTO = new EnterSlotRequestDTO(){machineId = machineId};
            string json = JsonMapper.ToJson(enterSlotRequestDTO);
            req.SetHeader("Content-type",  "application/json");
            req.RawData = Encoding.UTF8.GetBytes(json);
            req.SendRequest(PanRequestTypes.Critical);
        }

        private void DownloadSlotDetailsFinished(HTTPRequest originalrequest, HTTPResponse response)
        {
            // Only status 200 counts as success; any other code raises SlotDetailsReceived with
            // null, so listeners must handle null.
            if (response.StatusCode == 200)
            {
                _log.Write("DownloadSlotDetailsFinished -> SlotData is downloaded!");
                _data = JsonMapper.ToObject<EnterSlotResponseDTO>(response.DataAsText);
                if (SlotDetailsReceived != null)
                {
                    SlotDetailsReceived(_data.slotMachine);
                }
            }
            else
            {
                _log.Error("DownloadSlotDetailsFinished -> Bad Enter Slot Request");
                if (SlotDetailsReceived != null)
                {
                    SlotDetailsReceived(null);
                }
            }
        }

        public void StartLoadSlot(SlotItemInfo slotMachine)
        {
            if (SlotLoadHasStarted != null)
            {
                SlotLoadHasStarted(slotMachine);
            }
            _slotItemInfo = slotMachine;
            
            _log.Write("StartLoadSlot -> DownloadAndLoadAssetBundle slotId: " + slotMachine.Id);
            // _slotItemInfo is kept so SlotABLoaded can report the item; calling this again before
            // the first load finishes overwrites it.
            AssetBundleController.Instance.LoadPrefab(_slotItemInfo.assetBundleData, SlotABLoaded);
        }

        private void SlotABLoaded(LoadedAssetBundleInfo loadedAssetBundle)
        {
            _log.Write("SlotABLoaded -> DownloadAndLoadAssetBundle slotId: " + loadedAssetBundle.AssetBundleName);
            if (SlotLoadHasFinished != null)
            {
                // The slot data comes from the latest DownloadSlotDetails response, not from this
                // bundle.
                SlotLoadHasFinished(_slotItemInfo, _data.slotMachine, loadedAssetBundle.GameObject);
            }
        }

        public void UnloadSlotAB(string slotName)
        {
            _log.Write("UnloadSlotAB -> UnloadAB slotId: " + slotName);
            AssetBundleController.Instance.UnloadAssetBundle(slotName);
        }

        public void StartDownloadSlot(SlotItemInfo slotMachine)
        {
            _log.Write("StartDownloadSlot -> slotId: " + slotMachine.Id);
            // The item is enqueued first so DownloadSlot can peek it when idle. Example: if B is
            // requested while A downloads, B is queued and SlotABDownloadIsQueued fires; when A
            // finishes, A is dequeued and B starts.
            _downloadQueue.Enqueue(slotMachine);
            if (_isDownloading)
            {
                if (SlotABDownloadIsQueued != null)
                {
                    SlotABDownloadIsQueued(slotMachine);
                }
            }
            else
            {
                DownloadSlot();
            }
        }

        private void DownloadSlot()
        {
            if (_downloadQueue.Count == 0)
            {
                return;
            }
            
            // Peek rather than Dequeue, so the running item still counts in the queue until it
            // finishes.
            SlotItemInfo slotItemInfo = _downloadQueue.Peek();
            _isDownloading = true;
            if (SlotABDownloadHasStarted != null)
            {
                SlotABDownloadHasStarted(slotItemInfo);
            }
            _slotItemInfoInDownload = slotItemInfo;
            _log.Write("DownloadSlot -> DownloadAssetBundle AB: " + _slotItemInfoInDownload.assetBundleData.bundleName);
            AssetBundleController.Instance.DownloadAssetBundle(_slotItemInfoInDownload.assetBundleData, SlotABDownloaded, ProgressCallback);
        }

        private void SlotABDownloaded(AssetBundleInfo assetBundleInfo)
        {
            _log.Write("SlotABDownloaded -> AB: " + _slotItemInfoInDownload.assetBundleData.bundleName);
            if (SlotABDownloadHasFinished != null)
            {
                SlotABDownloadHasFinished(_slotItemInfoInDownload);
            }

            // Removes the just-finished item, which is still the head because DownloadSlot only
            // peeked it.
            _downloadQueue.Dequeue();
            _isDownloading = false;
            
            if (_downloadQueue.Count > 0)
            {
                DownloadSlot();
            }
        }

        /// <summary>
        /// Tags each progress value with the Id of the item currently downloading.
        /// </summary>
        public void ProgressCallback(float percentage)
        {
            if (SlotDownloadProgressEvent != null)
            {
                SlotDownloadProgressEvent(_slotItemInfoInDownload.Id, percentage);
            }
        }
    }
}
