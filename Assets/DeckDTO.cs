//Class storing information about deck object
public class DeckDTO
{
    /// <summary>
    /// Public parameterless constructor so a JSON deserializer can create the deck before filling
    /// its properties.
    /// </summary>
    public DeckDTO(){}

    public int reelCount { get; set; }

    public int rowCount { get; set; } 

    public int totalValue { get; set; }

    public Assets.Scripts.Model.DTO.DeckSymbolDTO[] deckSymbols { get; set; } 
}
