/*
 * Plays the current slot game's third bonus clip as an effect every time this object is enabled.
 */
using UnityEngine;
using Assets.Scripts.Controllers;

public class BonusSplashSoundController : MonoBehaviour
{

    private void OnEnable()
    {
        GameController.Instance.AudioController.PlayAudioClip(AudioClipType.Effect, GameController.Instance.CurrentSceneSlotGame.SlotMachineAudios.BonusThirdAudioClip);
    }
}
