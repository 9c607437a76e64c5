/*
 * Shared state and behaviour of a wheel: particles, the end-of-spin notification and the lock
 * rules that decide whether the wheel can be spun. CheckIsWofActive applies a login requirement
 * through ToggleWof2 and a player-level requirement for the third wheel, and reruns whenever the
 * object is re-enabled after its first run. While the screen is open, login and logout each
 * re-request prizes and toggle the lock again, and a fetched profile picture replaces the login
 * button.
 */
using System;
using Assets.Dranolio.PanFacebook;
using Assets.Scripts;
using Assets.Scripts.Controllers;
using Assets.Scripts.Model;
using UnityEngine;
using UnityEngine.UI;

public class WofBaseView : MonoBehaviour
{
    public WofTypes WofType;
    public ParticleSystem WinParticle;
    public ParticleSystem CircleParticle;
    public WofValue WofValue;
    /// <summary>
    /// Replaced by SetWofPosition with the saved or default reward.
    /// </summary>
    public int LastClaimReward = 100; 

    /// <summary>
    /// WofController subscribes to this once for each view; it receives the type passed to
    /// OnSpinEnd.
    /// </summary>
    public Action<WofTypes> SpinIsEnded;

    public GameObject LockObjects;

    public int Reward { get; set; }

    public int CurrentSlot { get; set; }

    public bool IsWofActive { get; set; }

    public System.Collections.Generic.Dictionary<int, float> WofSlotsPositions;

    public int MoveCount { get; set; }

    public Text RequiredLevelText;

    public SpriteRenderer FbProfileImage;

    public GameObject Wof2FbButton;

    public bool IsFirstWofSpinned { get; set; }

    public bool IsSecondWofSpinned { get; set; }

    public bool IsThirWofSpinned { get; set; }

    public bool ShouldCheckWofActive;

    /// <summary>
    /// The wheel counts as unlocked when the active user has a non-empty platform user ID.
    /// </summary>
    private void ToggleWof2()
    {
        IsWofActive = !string.IsNullOrEmpty(GameController.Instance.ActiveUser.PlatformUserID);
        Wof2FbButton.gameObject.SetActive(true);
        if (IsWofActive)
        {
            LockObjects.gameObject.SetActive(false);
            FbProfileImage.gameObject.SetActive(true);

            // This is false until CheckIsWofActive has run once. A reopened screen can then reuse
            // the texture already cached on the top panel instead of waiting for a new fetch.
            if (ShouldCheckWofActive)
            {
                SetFbProfileImage(GameController.Instance.TopPanelController.FbProfileImageTexture);
            }

            // Removing each handler before adding it keeps repeated toggles from stacking duplicate
            // handlers on the long-lived events.
            GameController.Instance.FacebookController.CurrentUserImageFetched -= GetProfileImageResponseEvent;
            GameController.Instance.FacebookController.CurrentUserImageFetched += GetProfileImageResponseEvent;
            PanFB.UserLoggedOut -= OnUserLoggedOut;
            PanFB.UserLoggedOut += OnUserLoggedOut;
        }
        else
        {
            FbProfileImage.gameObject.SetActive(false);
            LockObjects.gameObject.SetActive(true);
            PanFB.LoggedInCompleted -= PanFbOnLoggedInCompleted;
            PanFB.LoggedInCompleted += PanFbOnLoggedInCompleted;
        }
    }

    /// <summary>
    /// The handler removes itself, and ToggleWof2 adds it again if the user is still logged out.
    /// </summary>
    private void PanFbOnLoggedInCompleted(bool isSucess)
    {
        PanFB.LoggedInCompleted -= PanFbOnLoggedInCompleted;
        RefreshWof2();
    }

    private void OnUserLoggedOut()
    {
        PanFB.UserLoggedOut -= OnUserLoggedOut;
        RefreshWof2();
    }

    /// <summary>
    /// Does nothing while the screen is closed; the next OpenWof repeats the check through InitWof
    /// and requests prizes again.
    /// </summary>
    private void RefreshWof2()
    {
        if (!GameController.Instance.WofController.IsOpened)
            return;

        GameController.Instance.WofController.GetWofPrizes();
        ToggleWof2();
    }




    /// <summary>
    /// The first wheel has no requirements. Any other wheel whose requirements include the login
    /// flag goes through ToggleWof2. The third wheel is unlocked when the player's level is at
    /// least the required level; otherwise the label shows that level.
    /// </summary>
    public void CheckIsWofActive()
    {
        if(WofType == WofTypes.Wof1)
            return;

        if (WofValue.requirements.hasFbRequirement)
        {
            ToggleWof2();
        }

        if (WofType == WofTypes.Wof3)
        {
            if (GameController.Instance.ActiveUser.Level >= WofValue.requirements.requiredLevel)
            {
                IsWofActive = true;
                LockObjects.gameObject.SetActive(false);
            }
            else
            {
                RequiredLevelText.text = WofValue.requirements.requiredLevel.ToString();
            }
        }
        
        // Marks the check as done so OnEnable repeats it on later activations.
        ShouldCheckWofActive = true;
    }

    private void OnEnable()
    {
        if (ShouldCheckWofActive)
        {
            CheckIsWofActive();
        }
    }

    private void GetProfileImageResponseEvent( Texture2D texture2D)
    {
        SetFbProfileImage(texture2D);
    }

    /// <summary>
    /// A null texture is ignored, leaving the lock and the button as they are.
    /// </summary>
    private void SetFbProfileImage(Texture2D texture2D)
    {
        if (texture2D == null)
            return;

        LockObjects.gameObject.SetActive(false);
        Wof2FbButton.gameObject.SetActive(false);
        FbProfileImage.gameObject.SetActive(true);
        FbProfileImage.sprite = texture2D.ConvertToSprite();
        

    }

    public void FacebookButtonClick()
    {
        GameController.Instance.FacebookController.LoginFacebookWithUserInteraction(null);
    }

    /// <summary>
    /// WofController also calls this directly, with that wheel's type, for a wheel that is not
    /// spun, so the chain moves on.
    /// </summary>
    public void OnSpinEnd(WofTypes wofType)
    {
        HideParticles();

        GameController.Instance.AudioController.StopAudioClip(AudioClipType.Effect,false,1f);
        
        if (SpinIsEnded != null)
            SpinIsEnded(wofType);
    }

    public void ShowParticles()
    {
        WinParticle.gameObject.SetActive(true);
        CircleParticle.gameObject.SetActive(true);
    }

    public void HideParticles()
    {
        WinParticle.gameObject.SetActive(false);
        CircleParticle.gameObject.SetActive(false);
    }
}
