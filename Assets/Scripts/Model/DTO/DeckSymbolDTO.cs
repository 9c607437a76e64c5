/*
 * One deck symbol: integer id, symbol type as a string and a reward array.
 */
namespace Assets.Scripts.Model.DTO
{
    public class DeckSymbolDTO
    {
        public DeckSymbolDTO() { }

        public int id { get; set; }

        public string symbolType { get; set; }

        public int[] reward { get; set; } 
    }
}
