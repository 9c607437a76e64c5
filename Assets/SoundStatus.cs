/// <summary>
/// Sound effects on or off; kept as an int in PlayerPrefs.
/// </summary>
public enum SoundStatus
{
    On,
    Off
}
