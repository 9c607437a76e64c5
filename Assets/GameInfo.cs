using System.Collections.Generic;

/// <summary>
/// Game-wide data from the general info reply: the caps of each level.
/// </summary>
public class GameInfo
{
    public List<LevelCaps> LevelCaps { get; set; }
}
