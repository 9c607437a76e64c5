/*
 * Holds a slot machine's audio clips as serialized public fields: symbol sounds, two reel-stop
 * variants, money count-up and the mini-game sounds; it has no behaviour of its own.
 */
using UnityEngine;

public class SlotMachineAudios : MonoBehaviour
{
    #region Properties
    public AudioClip BonusAudioClip;
    public AudioClip ScatterAudioClip;
    public AudioClip WildAudioClip;
    public AudioClip BonusThirdAudioClip;
    public AudioClip ReelStoppedAudioClip;
    public AudioClip ReelStoppedAudioClip2;
    public AudioClip MoneyIncreaseAudioClip;
    public AudioClip MiniGameChoiceAudioClip;
    public AudioClip MiniGameBackgrounAudioClip;
    public AudioClip MiniGameSpecialCaseAudioClip;
    public AudioClip MiniGameFailAudioClip;
    #endregion
}
