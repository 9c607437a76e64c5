/*
 * Copies the template DTO's first, second and third value lists into new lists for the Minor,
 * Major and Grand wheels, so later changes here leave the DTO's data untouched. A null value
 * object or null data in any of the three makes the constructor throw.
 */
using Assets.Scripts.Model.DTO;
using System.Linq;

namespace Assets.Scripts.Jackpot.JackpotWof
{
	public class Jackpot_WofData
	{
        public Jackpot_WofData(JackpotWofTemplateDataDTO wofDataDto)
        {
            MinorWofValues = new JackpotWofValue
            {
                data = wofDataDto.firstJackpotWofValues.data.ToList()
            };

            MajorWofValues = new JackpotWofValue
            {
                data = wofDataDto.secondJackpotWofValues.data.ToList()
            };

            GrandWofValues = new JackpotWofValue
            {
                data = wofDataDto.thirdJackpotWofValues.data.ToList()
            };
        }

        public JackpotWofValue MinorWofValues { get; set; }
		public JackpotWofValue MajorWofValues { get; set; }
		public JackpotWofValue GrandWofValues { get; set; }
	}
}
