using System.Collections;
using Assets.Dranolio.PanLog;
using Assets.Dranolio.PanNavigation.Models;
using Assets.Scripts.Controllers;
using Assets.Scripts.Helpers;
using static Assets.Scripts.SlotExtraUtils;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

namespace Assets.Dranolio.PanNavigation
{
  /// <summary>
  /// Runs the popup layer. Register stores a popup in a StackQueue, enqueued for Queue navigation
  /// and pushed for Stack navigation. A coroutine then waits to the end of the frame and pops one
  /// popup if none is active. Each open or close refreshes the backdrop, either a blurred snapshot
  /// of the screen or a dim black fill, and each finished close starts the coroutine again, so
  /// waiting popups open in turn. When nothing is active and nothing waits, the raycast blocker is
  /// hidden and AllPopupsClosed fires.
  /// </summary>
  public class PopupManager : ContentManagerBase
  {
    protected readonly PanLog.PanLog Log = new PanLog.PanLog(typeof(PopupManager).Name, DebugLevels.Log);

    /// <summary>
    /// Raised on every Register before the popup is stored, so listeners hear of it even if it
    /// opens later.
    /// </summary>
    public event System.Action IncomingPopupScreen;

    /// <summary>
    /// Raised from OpenFromQueue when no popup is active and none is waiting.
    /// </summary>
    public event System.Action AllPopupsClosed;

    [Header("References")]
    public RawImage BackgroundImage;

    public Material BlurMaterial;

    /// <summary>
    /// Turned on at every Register and turned off here only when OpenFromQueue finds the wait list
    /// empty, so input stays blocked until the last waiting popup has closed.
    /// </summary>
    public GameObject PopupRaycastBlocker;

    protected Camera MainCamera
    {
      // Resolved through Camera.main on each read, not cached.
      get { return Camera.main; }
    }

    protected Camera UiCamera
    {
      get { return Camera.main; }
    }

    private StackQueue<NavParams> _waitStackQueue;

    private Coroutine _openFromQueueCoroutine;

    public PopupView ActivePopupView { get { return ((PopupView)ActiveView); } }

    protected void Awake()
    {
      // Register and EmptyQueue use this list, so they must not run before Awake.
      _waitStackQueue = new StackQueue<NavParams>();
    }

    /// <summary>
    /// Defaults to Stack navigation, so a bare registration is pushed instead of enqueued.
    /// </summary>
    public void Register(ContentType contentType, NavigationType navigationType = NavigationType.Stack)
    {
      var registerParams = new NavParams(contentType, navigationType);

      Register(registerParams);
    }

    public void Register(NavParams popupToBeOpened)
    {
      // Input is blocked at once, although the popup itself opens at end of frame at the earliest.
      SetRaycastBlockerActive(true);
      if (IncomingPopupScreen != null)
      {
        IncomingPopupScreen();
      }

      // A Default navigation type matches neither case and is not stored, but the coroutine below
      // still runs and may fire AllPopupsClosed.
      switch (popupToBeOpened.NavigationType)
      {
        case NavigationType.Queue:
          _waitStackQueue.Enqueue(popupToBeOpened);
          break;
        case NavigationType.Stack:
          _waitStackQueue.Push(popupToBeOpened);
          break;
      }

      // Every call starts a new run; later runs in the same frame find the ActiveView set by the
      // first and stop.
      _openFromQueueCoroutine = CoroutineController.Instance.StartCoroutine(OpenFromQueue());
    }

    public void SetRaycastBlockerActive(bool active)
    {
      PopupRaycastBlocker.SetActive(active);
    }

    private IEnumerator OpenFromQueue()
    {
      // Waiting to the end of the frame lets several registrations made in one frame reach the
      // list before one is chosen.
      yield return new WaitForEndOfFrame();

      // While a popup is showing nothing opens; its ContentClosed starts this coroutine again.
      if (ActiveView != null)
      {
        yield break;
      }

      if (_waitStackQueue.Count == 0)
      {
        PopupRaycastBlocker.SetActive(false);

        if (AllPopupsClosed != null)
        {
          AllPopupsClosed();
        }

        yield break;
      }

      // Exactly one popup is popped; the rest wait for the next close.
      Open(_waitStackQueue.Pop());

      _openFromQueueCoroutine = null;
    }


    /// <summary>
    /// Opening directly bypasses the wait list and leaves the raycast blocker unchanged.
    /// </summary>
    public ContentBase Open(ContentType contentType, NavigationType navigationType = NavigationType.Stack)
    {
      var navParams = new NavParams(contentType, navigationType);

      return Open(navParams);
    }

    public override ContentBase Open(NavParams navParams)
    {
      ContentBase content = base.Open(navParams);

      if (content == null)
      {
        return null;
      }

      ActivePopupView.OpenPopup(navParams);

      // This runs after the base open has set ActiveView, so the backdrop follows the new popup's
      // UseBlurredBackground.
      UpdateBackground();

      return ActivePopupView;
    }

    public void Close(ContentType contentType)
    {
      // A null ActiveView passes this check, and Close then runs with no popup open. Close(X)
      // while popup Y is active only logs a warning.
      if (ActiveView != null && ActiveView.ContentType != contentType)
      {
        Log.Warning("Popup is NOT active: " + contentType);
        return;
      }

      Close();
    }

    public override void Close()
    {
      base.Close();

      // The null check covers a Close made with no popup active.
      if (ActivePopupView != null)
      {
        ActivePopupView.ClosePopup();
      }
    }

    public void CloseButtonClicked()
    {
      ActivePopupView.CloseButtonClicked();
    }

    protected override void ContentClosed(bool isSuccess)
    {
      base.ContentClosed(isSuccess);

      // The backdrop is refreshed for whatever ActiveView the base close left, then the next
      // waiting popup is looked for.
      UpdateBackground();

      _openFromQueueCoroutine = CoroutineController.Instance.StartCoroutine(OpenFromQueue());
    }

    protected void UpdateBackground()
    {
      if (ActiveView == null)
      {
        HideBlur();
        BackgroundImage.gameObject.SetActive(false);
      }
      else
      {
        if (ActivePopupView.UseBlurredBackground)
        {
          // White leaves the snapshot's colors unchanged on the RawImage.
          BackgroundImage.color = Color.white;
          PrepareBlur();
        }
        else
        {
          // Popups without blur get a black backdrop at 80% opacity instead of a snapshot.
          Color color = Color.black;
          color.a = 0.8f;
          BackgroundImage.color = color;
        }
        BackgroundImage.gameObject.SetActive(true);
      }
    }

    public void EmptyQueue()
    {
      // Drops waiting popups without closing the active one; the blocker goes off at the next
      // OpenFromQueue that finds the list empty.
      _waitStackQueue.Clear();
    }
    #region Blur

    private Camera _blurredCamera;

    private int _blurredCameraCullingMask;

    public void PrepareBlur()
    {
      Log.Write("Prepare Blur");

      Camera currentCamera;
      // The snapshot is taken at half the screen size, rounded; a 1080 by 1920 screen gives 540 by
      // 960, with a 24-bit depth buffer.
      int width = Mathf.RoundToInt(Screen.width / 2f);
      int height = Mathf.RoundToInt(Screen.height / 2f);

      RenderTexture renderTexture = new RenderTexture(width, height, 24);
      // The active panel is read through Nav.Panel, so a panel must be open whenever a blurred
      // popup opens.
      if (Nav.Panel.ActiveView.ContentType == ContentType.Game)
      {
        currentCamera = MainCamera;
      }
      else
      {
        currentCamera = UiCamera;
      }
      // Kept with its mask, so HideBlur can give back what the popup took (a disabled camera is no
      // longer Camera.main).
      if (_blurredCamera == null)
      {
        // Only the first blur after a HideBlur records the camera, so a later popup cannot save a
        // mask that was already changed by the hiding below.
        _blurredCamera = currentCamera;
        _blurredCameraCullingMask = currentCamera.cullingMask;
      }
      // The chosen camera must carry a Blur component.
      Blur blur = currentCamera.GetComponent<Blur>();
      blur.enabled = true;
      currentCamera.targetTexture = renderTexture;
      // Rendering into the texture while Blur is on bakes the blurred frame into the snapshot.
      currentCamera.Render();
      if (Nav.Panel.ActiveView.ContentType == ContentType.Game)
      {
        UiCamera.targetTexture = renderTexture;
        // In the game panel, the camera that rendered is switched off behind the popup; HideBlur
        // turns it back on.
        currentCamera.enabled = false;
        UiCamera.targetTexture = null;
      }
      else
      {

        // Outside the game panel, the camera is not disabled; LayerCullingHide(10) is applied and
        // HideBlur restores the saved mask.
        currentCamera.LayerCullingHide(10);
      }

      // The camera draws to the screen again and the blur is turned off, so only the snapshot
      // stays blurred.
      currentCamera.targetTexture = null;
      blur.enabled = false;
      // The frame captured for the popup before is no longer shown: its texture is freed.
      if (BackgroundImage.texture is RenderTexture)
      {
        Destroy(BackgroundImage.texture);
      }
      BackgroundImage.texture = renderTexture;

    }

    public void HideBlur()
    {
      Log.Write("Hide Blur");
      // With no recorded camera there is nothing to restore, for example when no blur was prepared
      // since the last call.
      if (_blurredCamera == null)
      {
        return;
      }

      _blurredCamera.enabled = true;
      _blurredCamera.cullingMask = _blurredCameraCullingMask;
      // Clearing it lets the next PrepareBlur record a fresh camera and mask.
      _blurredCamera = null;
    }

    #endregion
  }
}
