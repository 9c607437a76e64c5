/// <summary>
/// Background music on or off; kept as an int in PlayerPrefs.
/// </summary>
public enum MusicStatus
{
    On,
    Off
}
