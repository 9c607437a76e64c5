/// <summary>
/// Which of AudioController's sources a clip plays on.
/// </summary>
public enum AudioClipType
{
    Lobby,
    Slot,
    Effect,
    MiniGame
}
