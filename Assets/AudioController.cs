/*
 * Plays and silences the game's music and sound effects through inspector-assigned AudioSources
 * plus the slot music source held in BEUtil.instance.AudioSourceBGM. SoundStatus and MusicStatus
 * persist to PlayerPrefs, and setting either one saves it, mutes or unmutes the matching sources
 * and moves the matching top-menu toggle knob. PlayAudioClip and StopAudioClip branch on
 * AudioClipType. They take effects from a pool of idle sources and fade slot music with LeanTween
 * tweens whose ids are kept so that a later call can cancel them. Reel stops and spin starts
 * arrive through static events subscribed in OnEnable, and Update raises music volume every frame.
 */
using Assets.Dranolio.PanLog;
using Assets.Scripts.Controllers;
using BE;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
public class AudioController : MonoBehaviour
{
    #region Properties

    private readonly PanLog _log = new PanLog(typeof(AudioController).Name, DebugLevels.Log);

    /// <summary>
    /// Assigned in Awake with no check, so the most recently awakened instance wins.
    /// </summary>
    public static AudioController Instance;

    public AudioSource SlotBackgroundAudioSource;
    public AudioSource LobbyBackgroundAudioSource;
    public AudioSource MiniGameBackgroundAudioSource;
    public AudioSource ButtonAudioSource;
    public AudioSource ReelEffectAudioSource;
    public AudioSource GeneralButtonAudioSource;
    public AudioSource PopUpDialogsAudioSource;
    public AudioSource EarnMoneyAudioSource;
    public AudioSource BonusReelAudioSource;

    /// <summary>
    /// The getter reads PlayerPrefs on every call and defaults to On, so callers see the stored
    /// preference, not _soundStatus.
    /// </summary>
    public SoundStatus SoundStatus
    {
        get
        {
            return (SoundStatus)PlayerPrefs.GetInt("SoundStatus", (int)SoundStatus.On);
        }
        set
        {
            _soundStatus = value;
            PlayerPrefs.SetInt("SoundStatus", (int)value);
            if (_soundStatus == SoundStatus.On)
            {
                TurnOnSound();
            }
            else
            {
                TurnOffSound();
            }
        }
    }
    /// <summary>
    /// Works like SoundStatus under its own PlayerPrefs key, but drives the music sources instead
    /// of the button and effect sources.
    /// </summary>
    public MusicStatus MusicStatus
    {
        get
        {
            return (MusicStatus)PlayerPrefs.GetInt("MusicStatus", (int)MusicStatus.On);
        }
        set
        {
            _musicStatus = value;
            PlayerPrefs.SetInt("MusicStatus", (int)value);
            if (_musicStatus == MusicStatus.On)
            {
                TurnOnMusic();
            }
            else
            {
                TurnOffMusic();
            }
        }
    }

    /// <summary>
    /// Pool for effects: Start turns looping off on each one, FindAvailableEffectAudioSource hands
    /// out the first idle one, and when all are busy a new effect is dropped.
    /// </summary>
    public System.Collections.Generic.List<AudioSource> EffectAudioSources;

    private Assets.Scripts.Controllers.GameController _gameController;
    private SoundStatus _soundStatus;
    private MusicStatus _musicStatus;

    private RectTransform _musicToggleTransform;
    private RectTransform _soundToggleTransform;

    /// <summary>
    /// Written by both FadeOutGameBackgroundMusic and FadeOutEffect, so it holds the id of
    /// whichever fade-out began most recently.
    /// </summary>
    private int _fadeOutTween;
    /// <summary>
    /// Id of the slot-music fade-in, cancelled by StopAudioClip and by non-fading Slot plays so it
    /// cannot push the volume back up.
    /// </summary>
    private int _fadeInTween;
    /// <summary>
    /// Starts false and flips on every reel stop, alternating the two reel-stopped clips.
    /// </summary>
    private bool _secondReelStoppedEffectIsPlayed;

    #endregion

    #region Monobehaviour functions

    private void Awake()
    {
        Instance = this;
        // ReelStopped uses this cached reference, while most other members look
        // GameController.Instance up again.
        _gameController = GameController.Instance;
    }
    /// <summary>
    /// Runs every frame and only ever raises volume: in a game with the free-spin UI showing and no
    /// splash, slot music climbs toward 0.7; otherwise lobby music climbs toward 1.
    /// </summary>
    private void Update()
    {
        var volume = 0f;
        if (GameController.Instance.IsInGame && BEUtil.instance != null)
        {
            if (GameController.Instance.FreeSpinUiController.gameObject.activeInHierarchy && !GameController.Instance.SplashController.IsActive)
            {
                if (BEUtil.instance.AudioSourceBGM.volume < 0.7f)
                {
                    // Lerp with a fixed t of fixedDeltaTime*2 closes a constant fraction of the
                    // gap each frame; with fixedDeltaTime 0.02, t is 0.04, so from 0.06 the first
                    // step gives 0.06 + 0.64*0.04 = 0.0856.
                    volume = Mathf.Lerp(BEUtil.instance.AudioSourceBGM.volume, 0.7f, Time.fixedDeltaTime * 2);
                    BEUtil.instance.AudioSourceBGM.volume = volume;
                }
            }
        }
        else
        {
            // Also reached in a game when BEUtil.instance is null; this pulls the 0.06 lobby start
            // volume set by PlayAudioClip up toward full.
            if (LobbyBackgroundAudioSource.volume < 1f)
            {
                volume = Mathf.Lerp(LobbyBackgroundAudioSource.volume, 1f, Time.fixedDeltaTime * 2);
                LobbyBackgroundAudioSource.volume = volume;
            }
        }
    }

    /// <summary>
    /// The toggle transforms must be cached before the TurnOn/TurnOff calls below, which move them;
    /// those are called directly, so PlayerPrefs is read here but not rewritten.
    /// </summary>
    private void Start()
    {
        LobbyBackgroundAudioSource.loop = true;
        SlotBackgroundAudioSource.loop = true;

        foreach (var effect in EffectAudioSources)
        {
            effect.loop = false;
        }

        _musicToggleTransform = GameController.Instance.TopMenuController.MusicToggleRectTransform;
        _soundToggleTransform = GameController.Instance.TopMenuController.SoundToggleRectTransform;

        if (MusicStatus == MusicStatus.On)
        {
            GameController.Instance.TopMenuController.MusicToggle.isOn = true;
            TurnOnMusic();
        }
        else
        {
            GameController.Instance.TopMenuController.MusicToggle.isOn = false;
            TurnOffMusic();
        }

        if (SoundStatus == SoundStatus.On)
        {
            GameController.Instance.TopMenuController.SoundToggle.isOn = true;
            TurnOnSound();
        }
        else
        {
            GameController.Instance.TopMenuController.SoundToggle.isOn = false;
            TurnOffSound();
        }

    }

    private void OnEnable()
    {
        UISGReel.ReelStopped += ReelStopped;
        SpinController.SpinStart += SpinController_SpinStart;
    }

    /// <summary>
    /// Each spin start asks for slot music with a fade-in, which only tweens when the music source
    /// is already playing.
    /// </summary>
    private void SpinController_SpinStart()
    {
        PlayAudioClip(AudioClipType.Slot, fadeIn: true);
    }
    #endregion

    #region Functions

    /// <summary>
    /// Replays audioClip every time seconds until the caller stops the coroutine; the source is
    /// picked once, and nothing plays while in a game or if no idle source was found.
    /// </summary>
    public IEnumerator PlayAudioClipAfterTime(AudioClip audioClip, float time)
    {
        if (SoundStatus != SoundStatus.On)
        {
            yield return null;
        }
        var effectAudioSource = FindAvailableEffectAudioSource();
        do
        {
            if (effectAudioSource != null && !GameController.Instance.IsInGame)
            {
                effectAudioSource.clip = audioClip;
                effectAudioSource.volume = 1f;
                effectAudioSource.Play();
            }
            yield return new WaitForSeconds(time);
        } while (true);

    }

    /// <summary>
    /// audioClip feeds the Lobby, Effect and MiniGame cases, while Slot plays whatever clip
    /// AudioSourceBGM already holds; delay, volume and loop apply only to effects.
    /// </summary>
    public void PlayAudioClip(AudioClipType audioClipType, AudioClip audioClip = null, bool fadeIn = false, float delay = 0f, float volume = 1f, bool loop = false)
    {
        switch (audioClipType)
        {
            case AudioClipType.Lobby:
                if (MusicStatus == MusicStatus.Off || GameController.Instance.IsInGame)
                {
                    return;
                }
                LobbyBackgroundAudioSource.clip = audioClip;
                LobbyBackgroundAudioSource.mute = false;
                // 0.60f * 0.1f is 0.06; Update then raises the lobby volume toward 1.
                LobbyBackgroundAudioSource.volume = 0.60f * 0.1f;
                LobbyBackgroundAudioSource.Play();
                break;
            case AudioClipType.Slot:
                if (MusicStatus == MusicStatus.Off)
                {
                    return;
                }
                // Stops a running fade-out so it does not keep lowering the music after it is
                // restarted.
                if (LeanTween.isTweening(_fadeOutTween))
                {
                    LeanTween.cancel(_fadeOutTween);
                }
                BEUtil.instance.AudioSourceBGM.mute = false;
                if (BEUtil.instance.AudioSourceBGM.isPlaying)
                {
                    // Already playing: either tween up to 0.7, or without a fade cancel any
                    // fade-in and snap to 0.06.
                    if (fadeIn)
                    {
                        FadeInGameBackgroundMusic();
                    }
                    else
                    {
                        if (LeanTween.isTweening(_fadeInTween))
                        {
                            LeanTween.cancel(_fadeInTween);
                        }
                        BEUtil.instance.AudioSourceBGM.volume = 0.60f * 0.1f;
                    }
                }
                else
                {
                    if (BEUtil.instance.AudioSourceBGM == null)
                    {
                        return;
                    }
                    BEUtil.instance.AudioSourceBGM.volume = 0.60f * 0.1f;
                    BEUtil.instance.AudioSourceBGM.Play();
                }
                break;
            case AudioClipType.Effect:
                if (SoundStatus != SoundStatus.On)
                {
                    return;
                }
                // Effects obey SoundStatus only; when every pooled source is playing this is null
                // and the clip is skipped.
                var effectAudioSource = FindAvailableEffectAudioSource();

                if (effectAudioSource != null)
                {
                    effectAudioSource.mute = false;
                    effectAudioSource.clip = audioClip;
                    effectAudioSource.loop = loop;
                    effectAudioSource.volume = volume;
                    // PlayDelayed takes seconds, so a delay of 0 starts at once.
                    effectAudioSource.PlayDelayed(delay);
                }

                break;
            case AudioClipType.MiniGame:
                // Mini-game music plays only inside a game, looping at full volume.
                if (MusicStatus == MusicStatus.Off || !GameController.Instance.IsInGame)
                {
                    return;
                }
                MiniGameBackgroundAudioSource.clip = audioClip;
                MiniGameBackgroundAudioSource.mute = false;
                MiniGameBackgroundAudioSource.volume = 1f;
                MiniGameBackgroundAudioSource.loop = true;
                MiniGameBackgroundAudioSource.Play();
                break;
        }
    }

    /// <summary>
    /// Lobby and mini-game music are muted rather than stopped, so they keep running silently.
    /// fadeOutTime is used only for effects.
    /// </summary>
    public void StopAudioClip(AudioClipType audioClipType, bool fadeOut = false, float fadeOutTime = 1.0f)
    {
        switch (audioClipType)
        {
            case AudioClipType.Lobby:
                LobbyBackgroundAudioSource.mute = true;
                break;
            case AudioClipType.Slot:
                // Cancelling the fade-in first keeps it from fighting the fade-out or the mute.
                if (LeanTween.isTweening(_fadeInTween))
                {
                    LeanTween.cancel(_fadeInTween);
                }
                if (fadeOut)
                {
                    // Fades slot music down to 0.3 instead of silencing it.
                    FadeOutGameBackgroundMusic(0.3f);
                }
                else
                {
                    BEUtil.instance.AudioSourceBGM.mute = true;
                }
                break;
            case AudioClipType.Effect:
                // Every pooled source gets its own tween and is stopped when it completes.
                foreach (var effect in EffectAudioSources)
                {
                    FadeOutEffect(effect, fadeOutTime);
                }
                break;
            case AudioClipType.MiniGame:
                MiniGameBackgroundAudioSource.mute = true;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Plays even when sound is off; the mute set by TurnOffSound is what keeps it silent then.
    /// </summary>
    public void PlayButtonAudio(AudioClip audioClip)
    {
        ButtonAudioSource.clip = audioClip;
        ButtonAudioSource.Play();
    }
    public void FadeInGameBackgroundMusic()
    {
        if (BEUtil.instance.AudioSourceBGM == null)
        {
            _log.Error("AudioSourceBGM is NULL!!");
            return;
        }
        // Fades only when below 0.7, from the current volume to 0.7 over 0.5 s with a sine
        // ease-in.
        if (BEUtil.instance.AudioSourceBGM.volume < 0.7f)
        {
            _fadeInTween = LeanTween.value(gameObject, (val) =>
            {
                BEUtil.instance.AudioSourceBGM.volume = val;
            }, BEUtil.instance.AudioSourceBGM.volume, 0.7f, 0.5f).setEase(LeanTweenType.easeInSine).id;
        }
    }
    public void FadeOutGameBackgroundMusic(float lowerBound = 0.3f)
    {

        // Volumes at or below 0.03 are left alone; the callback checks the source again because it
        // runs for a full second, during which the source may be destroyed.
        if (BEUtil.instance.AudioSourceBGM != null && BEUtil.instance.AudioSourceBGM.volume > 0.03f)
        {
            _fadeOutTween = LeanTween.value(gameObject, (val) =>
            {
                if (BEUtil.instance.AudioSourceBGM != null)
                {
                    BEUtil.instance.AudioSourceBGM.volume = val;
                }
            }, BEUtil.instance.AudioSourceBGM.volume, lowerBound, 1f).setEase(LeanTweenType.easeOutCubic).id;
        }
    }
    /// <summary>
    /// Fades an effect source to 0 over fadeOutTime, then stops it, which frees it for
    /// FindAvailableEffectAudioSource.
    /// </summary>
    private void FadeOutEffect(AudioSource effect, float fadeOutTime = 1f)
    {
        // Effects at or below 0.03 are neither faded nor stopped, so they stay taken from the pool
        // while they play.
        if (effect != null && effect.volume > 0.03f)
        {
            _fadeOutTween = LeanTween.value(gameObject, (val) =>
            {
                if (effect != null)
                {
                    effect.volume = val;
                }
            }, effect.volume, 0f, fadeOutTime).setEase(LeanTweenType.easeOutCubic).setOnComplete(effect.Stop).id;
        }
    }

    /// <summary>
    /// In a game this restarts slot music at 0.04 only if it had stopped; outside a game it
    /// restarts lobby music only if stopped.
    /// </summary>
    private void TurnOnMusic()
    {
        if (GameController.Instance.IsInGame)
        {
            BEUtil.instance.AudioSourceBGM.mute = false;
            if (!BEUtil.instance.AudioSourceBGM.isPlaying)
            {
                BEUtil.instance.AudioSourceBGM.Play();
                BEUtil.instance.AudioSourceBGM.volume = 0.04f;
            }
        }
        else
        {
            if (!LobbyBackgroundAudioSource.isPlaying)
            {
                LobbyBackgroundAudioSource.mute = false;
                LobbyBackgroundAudioSource.Play();
            }
        }

        SlotBackgroundAudioSource.mute = false;
        // Lobby music is muted whenever a game is running, so only one background track is heard;
        // the knob below goes to x 120 here and to 40 in TurnOffMusic.
        LobbyBackgroundAudioSource.mute = GameController.Instance.IsInGame ? true : false;

        // top menu sweet
        _musicToggleTransform.localPosition = new Vector3(120f, _musicToggleTransform.localPosition.y);
    }
    private void TurnOffMusic()
    {
        // Outside a game AudioSourceBGM is left untouched, while the slot and lobby sources are
        // muted in both cases.
        if (GameController.Instance.IsInGame)
        {
            BEUtil.instance.AudioSourceBGM.mute = true;
        }
        SlotBackgroundAudioSource.mute = true;
        LobbyBackgroundAudioSource.mute = true;
        // top menu sweet
        _musicToggleTransform.localPosition = new Vector3(40f, _musicToggleTransform.localPosition.y);
    }
    private void TurnOnSound()
    {
        // Each button source is unmuted and then stopped, so a clip begun while muted does not
        // become audible partway; effect sources are only unmuted.
        ButtonAudioSource.mute = false;
        ButtonAudioSource.Stop();
        GeneralButtonAudioSource.mute = false;
        GeneralButtonAudioSource.Stop();

        // top menu sweet
        _soundToggleTransform.localPosition = new Vector3(120f, _soundToggleTransform.localPosition.y);
        for (int i = 0; i < EffectAudioSources.Count; i++)
        {
            EffectAudioSources[i].mute = false;
        }
    }
    private void TurnOffSound()
    {
        // Muting leaves sources playing silently, so muted effects still occupy pool sources until
        // their clips end.
        ButtonAudioSource.mute = true;
        GeneralButtonAudioSource.mute = true;
        // top menu sweet
        _soundToggleTransform.localPosition = new Vector3(40f, _soundToggleTransform.localPosition.y);

        for (int i = 0; i < EffectAudioSources.Count; i++)
        {
            EffectAudioSources[i].mute = true;
        }
    }

    private void ReelStopped(UISGReel stoppedReel)
    {
        // Each of the values 10, 9 and 11 found in the reel's final values plays its own assigned
        // clip, so one stop can start up to four effects, each taking a pooled source.
        if (stoppedReel.FinalValues.Contains(10) && _gameController.CurrentSceneSlotGame.SlotMachineAudios.ScatterAudioClip != null)
        {
            PlayAudioClip(AudioClipType.Effect, _gameController.CurrentSceneSlotGame.SlotMachineAudios.ScatterAudioClip);
        }
        if (stoppedReel.FinalValues.Contains(9) && _gameController.CurrentSceneSlotGame.SlotMachineAudios.BonusAudioClip != null)
        {
            PlayAudioClip(AudioClipType.Effect, _gameController.CurrentSceneSlotGame.SlotMachineAudios.BonusAudioClip);
        }
        if (stoppedReel.FinalValues.Contains(11) && _gameController.CurrentSceneSlotGame.SlotMachineAudios.WildAudioClip != null)
        {
            PlayAudioClip(AudioClipType.Effect, _gameController.CurrentSceneSlotGame.SlotMachineAudios.WildAudioClip);
        }

        // With the flag starting false, stops 1, 3, 5 play ReelStoppedAudioClip2 and stops 2, 4, 6
        // play ReelStoppedAudioClip; if clip 2 is unassigned, every stop uses the first clip and
        // the flag still flips.
        if (!_secondReelStoppedEffectIsPlayed && _gameController.CurrentSceneSlotGame.SlotMachineAudios.ReelStoppedAudioClip2 != null)
        {
            PlayAudioClip(AudioClipType.Effect, _gameController.CurrentSceneSlotGame.SlotMachineAudios.ReelStoppedAudioClip2);
        }
        else
        {
            PlayAudioClip(AudioClipType.Effect, _gameController.CurrentSceneSlotGame.SlotMachineAudios.ReelStoppedAudioClip);
        }
        _secondReelStoppedEffectIsPlayed = !_secondReelStoppedEffectIsPlayed;
    }

    /// <summary>
    /// Scans in list order and returns null for an empty list or when every source is playing.
    /// </summary>
    private AudioSource FindAvailableEffectAudioSource()
    {
        for (int i = 0; i < EffectAudioSources.Count; i++)
        {
            if (!EffectAudioSources[i].isPlaying)
            {
                return EffectAudioSources[i];
            }
        }
        return null;
    }


    #endregion
}
