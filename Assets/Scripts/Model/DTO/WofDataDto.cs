/*
 * Wof setup: letter values as an int array and three WofValueDto sets, each with its own data
 * array and requirements.
 */
namespace Assets.Scripts.Model.DTO
{
    public class LetterValueDto
    {
        public LetterValueDto()
        {
        }

        public int[] data { get; set; }
    }

    public class WofDataDto
    {
        public WofDataDto()
        {
        }

        public LetterValueDto letterValues { get; set; }
        public WofValueDto firstWofValues { get; set; }
        public WofValueDto secondWofValues { get; set; }
        public WofValueDto thirdWofValues { get; set; }
    }
}
