//Class used in Spin Request
public class SpinRequestDTO
{
    /// <summary>
    /// Spin request; reelBet is a double and line is the line count.
    /// </summary>
    public SpinRequestDTO()
    {
    }

    public string version { get; set; }

    public int line { get; set; }

    public double reelBet { get; set; }

    public bool freeSpin { get; set; }
}
