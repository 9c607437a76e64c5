using System.Xml.Serialization;

//Class storing information about slotmachine
public class SlotMachineDTO
{
    /// <summary>
    /// Machine definition; version is also sent back in SpinRequestDTO.
    /// </summary>
    public SlotMachineDTO()
    {
    }

    public string version { get; set; }

    public int id { get; set; }

    public DeckDTO deckChooser { get; set; }

    public int bonusType { get; set; }

    public int bonusSteps { get; set; }

    /// <summary>
    /// A jagged array lets each bonus step have a different number of rewards.
    /// </summary>
    public int[][] bonusRewards { get; set; }

    public int[] lineTable { get; set; }

    public int[] freeSpinWins { get; set; }

    public int minBet { get; set; }

    /// <summary>
    /// Paylines in order, each a row per reel and a colour; a spin on N lines plays the first N.
    /// </summary>
    public LineDTO[] lines { get; set; }
}
