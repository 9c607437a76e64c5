/*
 * Keeps only MaxChildCount pooled tiles alive for a longer list of lobby items, recycling a tile
 * at one edge and spawning the next at the other as the content moves. LoadScroll creates the
 * pools, puts a wheel entry at the front of both lists and lets LoadList spawn the first window.
 * OnInitializePotentialDrag turns off the layout components so OnValueChanged can place tiles by
 * hand and resize the content in steps of one cell. PreRefresh and RefreshList rebuild the window
 * at the list end with the saved positions, and SwitchVIP restarts from the other list.
 * ScrollToItem moves the content through a coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Serialization;
using Assets.Dranolio.PanObjectPool;
using Assets.Dranolio.PanLog;
using Assets.Scripts.Controllers;
using Assets.Scripts.View;

namespace View
{
    public class LobbyScroll : MonoBehaviour, IInitializePotentialDragHandler
    {
private readonly PanLog _log = new PanLog( "LobbyScroll", DebugLevels.Log );

private GameController _gameController => GameController.Instance;
        
        /// <summary>
        /// Doubles as a refresh-in-progress flag: OnValueChanged does nothing while any handler is
        /// attached.
        /// </summary>
        public static event Action OnRefresh;
        /// <summary>
        /// Raised with each item just before recycling spawns it; ScrollUntilItem listens for its
        /// target here.
        /// </summary>
        public event Action<LobbyItem> ItemOnRender;

        public LobbyItem GetSlot(int id)
        {
            // Searches the VIP list first, then the non-VIP list, and returns null if neither has
            // the id; non-slot entries are skipped because their Slot is null.
            LobbyItem li = LobbyVipItemList.Find(x => x.Slot != null && x.Slot.Id == id);

            if (li != null)
            {
                return li;
            }

            li = LobbyNonVipItemList.Find(x => x.Slot != null && x.Slot.Id == id);

            return li;
        }

        public List<LobbyItem> GetAllSlots
        {
            get
            {
                var lst = new List<LobbyItem>();
                // Union drops duplicates by reference, so a slot held by both lists appears once,
                // with non-VIP entries first.
                foreach (LobbyItem item in LobbyNonVipItemList.Where(item => item.Type == LobbyItemType.Slot).Union(LobbyVipItemList.Where(item => item.Type == LobbyItemType.Slot)))
                {
                    lst.Add(item);
                }

                return lst;
            }
        }

        public RectTransform Viewport;
        public Transform SlotPackageContainer;

        /// <summary>
        /// Both lists must hold at least this many items, since LoadList indexes 0 to MaxChildCount
        /// - 1 unchecked.
        /// </summary>
        [SerializeField] int MaxChildCount = 5;

        public List<LobbyItem> LobbyNonVipItemList = new List<LobbyItem>();
        public List<LobbyItem> LobbyVipItemList = new List<LobbyItem>();

        public List<LobbyItem> CurrentList = new List<LobbyItem>();

        public bool IsLoaded;

        /// <summary>
        /// One past the index of the rightmost spawned tile, so the live window is ChildCount -
        /// MaxChildCount to ChildCount - 1. For example, Max 5 and ChildCount 8 keep items 3 to 7
        /// alive.
        /// </summary>
        [SerializeField] int ChildCount;

        /// <summary>
        /// World-space margins added to the viewport's left and right edges before a tile counts as
        /// having left the view.
        /// </summary>
        [SerializeField] float[] _threshold = new float[2];//0 left, 1 right

        /// <summary>
        /// Viewport corners are captured once in LoadScroll in GetWorldCorners order: bottom-left,
        /// top-left, top-right, bottom-right.
        /// </summary>
        Vector3[] _viewportAnchors = new Vector3[4];
        Vector3[] _firstChildAnchors = new Vector3[4];
        Vector3[] _lastChildAnchors = new Vector3[4];
        GameObject _firstElement;
        GameObject _lastElement;

        /// <summary>
        /// Content size recorded at the latest drag start; SwitchVIP restores it.
        /// </summary>
        Vector2 ContentSizeBackup;

        /// <summary>
        /// Cell width; each spawn or recycle shifts positions and content width by this amount.
        /// </summary>
        float _itemGap;
        Vector2 _contentSize;

        /// <summary>
        /// Filled by PreRefresh, read by RefreshList and emptied by AfterRefresh.
        /// </summary>
        public List<Vector2> PosList = new List<Vector2>();
        bool _isAutoScrolling;

        public void LoadScroll()
        {
            // Keeps repeated calls from inserting the wheel entry again.
            if (CurrentList.Count > 0)
            {
                return;
            }

            Viewport.GetWorldCorners(_viewportAnchors);

            PanObjectPoolManager.CreatePool(_gameController.LobbyController.HorizontalScrollSnap, 1);
            LobbyNonVipItemList.Insert(0, new LobbyItem(LobbyItemType.Wof, _gameController.LobbyController.HorizontalScrollSnap));
            LobbyVipItemList.Insert(0, new LobbyItem(LobbyItemType.Wof, _gameController.LobbyController.HorizontalScrollSnap));

            PanObjectPoolManager.CreatePool(_gameController.LobbyController.SpecialDealAd, 1);
            PanObjectPoolManager.CreatePool(_gameController.LobbyController.WelcomeOfferAd, 1);

            LoadList();
        }

        void LoadList()
        {
            ChildCount = 0;
            CurrentList = null;
            CurrentList = _gameController.LobbyController.IsVip ? LobbyVipItemList : LobbyNonVipItemList;

            for (var i = 0; i < MaxChildCount; i++)
            {
                GameObject go = null;
                // Spawns items 0 to Max - 1 in order, so _firstElement is item 0, _lastElement is
                // item Max - 1 and ChildCount ends equal to Max.
                go = CurrentList[i].Prefab.Spawn(SlotPackageContainer);
                CurrentList[i].ConcreteGameObject = go;
                go.transform.localScale = CurrentList[i].Prefab.transform.localScale;

                go.GetComponent<RectTransform>().sizeDelta = SlotPackageContainer.GetComponent<GridLayoutGroup>().cellSize;

                if (ChildCount == 0)
                {
                    _firstElement = go;
                }

                ChildCount++;

                if (ChildCount == MaxChildCount)
                {
                    _lastElement = go;
                }

                go.transform.SetAsLastSibling();
            }

            _itemGap = SlotPackageContainer.GetComponent<GridLayoutGroup>().cellSize.x;
        }

        public void PreRefresh()
        {
            // Positions are saved in list order and the tiles recycled; RefreshList gives
            // PosList[i] to its i-th new tile, so exactly MaxChildCount tiles must be live here.
            List<LobbyItem> itemsInView = CurrentList.FindAll(item => item.ConcreteGameObject != null);
            foreach (LobbyItem lobbyItem in itemsInView)
            {
                PosList.Add(lobbyItem.ConcreteGameObject.GetComponent<RectTransform>().anchoredPosition);
                lobbyItem.Disable();
            }
        }

        public void RefreshList()
        {
            // Attaching AfterRefresh makes OnRefresh non-null, which blocks OnValueChanged while
            // the content size and scroll position change below; the invocation at the end removes
            // it again.
            OnRefresh += AfterRefresh;
            CurrentList = _gameController.LobbyController.IsVip ? LobbyVipItemList : LobbyNonVipItemList;
            
            // The list ended before the window end. For ChildCount 10 and a list of 8, both stay
            // fixed during the loop, so it runs twice: the content narrows by two cells, the saved
            // positions move two cells left, and ChildCount becomes 8.
            if (ChildCount > CurrentList.Count)
            {
                for (var i = 0; i < ChildCount - CurrentList.Count; i++)
                {
                    ChangeContentSize(false);
                    
                    for (var j = 0; j < PosList.Count; j++)
                    {
                        Vector2 temp = PosList[j];
                        temp.x -= _itemGap;
                        PosList[j] = temp;
                    }
                    
                    GetComponent<ScrollRect>().horizontalNormalizedPosition = 1;
                }
                
                ChildCount = CurrentList.Count;
            }

            for (var i = 0; i < MaxChildCount; i++)
            {
                GameObject go = null;
                // Respawns the last window, for example items 3 to 7 when ChildCount is 8 and Max
                // is 5, each at its saved position and sibling index.
                go = CurrentList[ChildCount - MaxChildCount + i].Prefab.Spawn(SlotPackageContainer);
                CurrentList[ChildCount - MaxChildCount + i].ConcreteGameObject = go;
                go.transform.localScale = CurrentList[ChildCount - MaxChildCount + i].Prefab.transform.localScale;
                
                go.GetComponent<RectTransform>().anchoredPosition = PosList[i];
                go.GetComponent<RectTransform>().sizeDelta = SlotPackageContainer.GetComponent<GridLayoutGroup>().cellSize;

                if (i == 0)
                {
                    _firstElement = go;
                }

                if (i + 1 == MaxChildCount)
                {
                    _lastElement = go;
                }

                go.transform.SetSiblingIndex(i);
            }

            // Runs AfterRefresh, which detaches itself and clears PosList.
            OnRefresh?.Invoke();
        }

        public void AfterRefresh()
        {
            OnRefresh -= AfterRefresh;
            PosList.Clear();
        }

        /// <summary>
        /// Works from the cached _contentSize taken in OnInitializePotentialDrag, not the
        /// container's current size.
        /// </summary>
        private void ChangeContentSize(bool expand)
        {
            if (expand)
            {
                _contentSize.x += _itemGap;
            }
            else
            {
                _contentSize.x -= _itemGap;
            }

            SlotPackageContainer.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, _contentSize.x);
        }


        /// <summary>
        /// Also called by ScrollUntilItem with null. With the grid and size fitter off, hand-placed
        /// tiles and hand-set widths are not overwritten by layout.
        /// </summary>
        public void OnInitializePotentialDrag(PointerEventData eventData)
        {
            SlotPackageContainer.GetComponent<GridLayoutGroup>().enabled = false;
            SlotPackageContainer.GetComponent<ContentSizeFitter>().enabled = false;

            _contentSize = SlotPackageContainer.GetComponent<RectTransform>().sizeDelta;
            ContentSizeBackup = _contentSize;
        }

        /// <summary>
        /// First scrolls until the target tile is spawned, then centres it on screen. The coroutine
        /// sets _isAutoScrolling so recycling runs even while the ScrollRect's velocity is zero.
        /// </summary>
        private IEnumerator ScrollUntilItem(LobbyItem item, float duration, Action callback = null)
        {
            OnInitializePotentialDrag(null);
            
            // The first phase eases from 0 up to this world-space speed over the duration, with
            // elapsed advanced by Time.fixedDeltaTime each frame.
            var speed = 60;
            _isAutoScrolling = true;
            bool found = false;
            
            Action<LobbyItem> setFound = renderedItem =>
            {
                // Holds only the latest render, so found is true just while the most recent spawn
                // was the target.
                found = item == renderedItem;
            };

            ItemOnRender += setFound;

            float elapsed = 0;
            int index = CurrentList.IndexOf(item);
            GetVisibleItemIndices(out var first, out var last);

            // A target before the window needs the content moved right to reveal earlier items.
            bool toLeft = index < first;
            Vector2 direction = toLeft ? Vector2.right : Vector2.left;

            GetComponent<ScrollRect>().velocity = Vector2.zero;

            // A target already inside the window skips straight to centring.
            if (index > last || index < first)
            {
                while (found == false)
                {
                    SlotPackageContainer.Translate(Mathf.SmoothStep(0, speed, elapsed / duration) * Time.deltaTime * direction);

                    yield return null;
                    elapsed += Time.fixedDeltaTime;
                }
            }
            
            Transform t = item.ConcreteGameObject.transform;

            // Screen centre is converted to world space through the main camera so it can be
            // compared with the tile's world x.
            Vector3 center = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width / 2f, Screen.height / 2f));
            
            elapsed = 0;

            float diff = t.position.x - center.x;
            direction = diff < 0 ? Vector2.right : Vector2.left;
            diff = Mathf.Abs(diff);

            while (diff > 0.1f)
            {
                float movement = Mathf.Lerp(speed, 0, elapsed / (duration * 0.01f)) * Time.deltaTime;

                // The step is clamped to the remaining distance, so the loop ends exactly at the
                // centre rather than overshooting.
                if (diff - movement < 0)
                {
                    movement = diff;
                }

                // The remaining distance is tracked by arithmetic rather than measured again from
                // the tile.
                diff -= movement;

                SlotPackageContainer.Translate(movement * direction);
                yield return null;
            }

            _isAutoScrolling = false;
            ItemOnRender -= setFound;
            callback?.Invoke();
        }
        
        public void ScrollToItem(int id, Action callback = null)
        {
            LobbyItem item = GetSlot(id);
            ScrollToItem(item, callback);
        }

        private Coroutine _autoScrollCoroutine;

        private void ScrollToItem(LobbyItem item, Action callback = null)
        {
            if (!LobbyVipItemList.Contains(item) && !LobbyNonVipItemList.Contains(item))
            {
                _log.Warning($"Lobby does not have {item?.Slot?.Name}.", string.Empty);
                return;
            }

            // Only one auto-scroll runs at a time; a new request stops the previous coroutine.
            if (_autoScrollCoroutine != null)
            {
                CoroutineController.Instance.StopCoroutine(_autoScrollCoroutine);
            }

            _autoScrollCoroutine = CoroutineController.Instance.StartCoroutine(ScrollUntilItem(item, 5f, callback));
        }

        private void GetVisibleItemIndices(out int first, out int last)
        {
            // First and Last throw InvalidOperationException when no item has a spawned tile, so
            // this needs a loaded window.
            first = CurrentList.IndexOf(CurrentList.First(x => x.ConcreteGameObject != null));
            last = CurrentList.IndexOf(CurrentList.Last(x => x.ConcreteGameObject != null));
        }

        public void OnValueChanged(Vector2 value)
        {
            if (OnRefresh != null)
            {
                return;
            }

            _firstElement.GetComponent<RectTransform>().GetWorldCorners(_firstChildAnchors);
            _lastElement.GetComponent<RectTransform>().GetWorldCorners(_lastChildAnchors);

            Vector2 velocity = GetComponent<ScrollRect>().velocity;

            // The first tile's right edge has passed the viewport's left edge plus its margin.
            // When moving left, or auto-scrolling, with items still to the right, the content
            // grows one cell, the leftmost tile is recycled and CurrentList[ChildCount] spawns one
            // cell right of the last. For example, with Max 5 and ChildCount 5, item 0 goes, item
            // 5 arrives and ChildCount becomes 6.
            if (_firstChildAnchors[3].x < _viewportAnchors[0].x + _threshold[0])
            {
                if (_isAutoScrolling || velocity.x < 0)
                {
                    if (ChildCount < CurrentList.Count)
                    {
                        ChangeContentSize(true);
                        
                        Vector2 pos = _lastElement.GetComponent<RectTransform>().anchoredPosition;
                        pos.x += _itemGap;

                        CurrentList[ChildCount - MaxChildCount].Disable();

                        GameObject go = null;

                        LobbyItem li = CurrentList[ChildCount];
                        ItemOnRender?.Invoke(li);
                        go = li.Prefab.Spawn(SlotPackageContainer);
                        CurrentList[ChildCount].ConcreteGameObject = go;
                        go.transform.localScale = li.Prefab.transform.localScale;
                        go.transform.SetAsLastSibling();
                        ChildCount++;
                        _firstElement = CurrentList[ChildCount - MaxChildCount].ConcreteGameObject;
                        _lastElement = go;

                        // Both anchors sit at the top-left, the corner a grid layout anchors its
                        // cells to, so the position derived from a neighbour uses the same
                        // reference.
                        go.GetComponent<RectTransform>().anchorMin = Vector2.up;
                        go.GetComponent<RectTransform>().anchorMax = Vector2.up;
                        go.GetComponent<RectTransform>().sizeDelta = SlotPackageContainer.GetComponent<GridLayoutGroup>().cellSize;
                        go.GetComponent<RectTransform>().anchoredPosition = pos;
                    }
                }
            }

            // Mirror case: the last tile's left edge is past the viewport's right edge plus its
            // margin. The content shrinks, the rightmost tile is recycled, ChildCount drops and
            // the item at ChildCount - Max spawns one cell left of the first. For example,
            // ChildCount 6 and Max 5 recycle item 5 and bring back item 0.
            if (_lastChildAnchors[0].x > _viewportAnchors[3].x + _threshold[1])
            {
                if (_isAutoScrolling || velocity.x >= 0)
                {
                    // Keeps the window from moving before index 0.
                    if (ChildCount > MaxChildCount)
                    {
                        ChangeContentSize(false);
                        
                        Vector2 pos = _firstElement.GetComponent<RectTransform>().anchoredPosition;
                        pos.x -= _itemGap;
                        CurrentList[ChildCount - 1].Disable();
                        GameObject go = null;
                        ChildCount--;
                        
                        LobbyItem li = CurrentList[ChildCount - MaxChildCount];
                        ItemOnRender?.Invoke(li);
                        
                        go = li.Prefab.Spawn(SlotPackageContainer);
                        li.ConcreteGameObject = go;
                        go.transform.localScale = li.Prefab.transform.localScale;
                        go.transform.SetAsFirstSibling();
                        _lastElement = CurrentList[ChildCount - 1].ConcreteGameObject;
                        _firstElement = go;

                        go.GetComponent<RectTransform>().anchorMin = Vector2.up;
                        go.GetComponent<RectTransform>().anchorMax = Vector2.up;
                        go.GetComponent<RectTransform>().sizeDelta = SlotPackageContainer.GetComponent<GridLayoutGroup>().cellSize;
                        go.GetComponent<RectTransform>().anchoredPosition = pos;
                    }
                }
            }
        }


        public void SwitchVIP()
        {
            for (var i = 0; i < MaxChildCount; i++)
            {
                // Runs while CurrentList is still the previous list, recycling indices ChildCount
                // - 1 down to ChildCount - Max. LoadList then reselects the list from IsVip and
                // spawns from its start.
                CurrentList[ChildCount - i - 1].Disable();
            }

            SlotPackageContainer.GetComponent<GridLayoutGroup>().enabled = true;
            SlotPackageContainer.GetComponent<ContentSizeFitter>().enabled = true;
            // Layout is re-enabled and the content size restored to the size saved at the last
            // drag start.
            SlotPackageContainer.GetComponent<RectTransform>().sizeDelta = ContentSizeBackup;
            _firstElement = null;
            _lastElement = null;
            
            LoadList();
            OnRefresh?.Invoke();
        }
    }
}
