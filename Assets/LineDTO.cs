//Class storing information about deck object
public class LineDTO

{
    /// <summary>
    /// Public parameterless constructor so a JSON deserializer can create it.
    /// </summary>
    public LineDTO(){}

    public int[] location { get; set; }

    public string colorString { get; set; } 
}
