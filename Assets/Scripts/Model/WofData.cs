/*
 * Client copies of Wof settings: WofData turns a WofDataDto into one letter value list and three
 * Wof tiers, each tier with its own values and requirements. Every list is copied with ToList and
 * every requirements object is rebuilt. The model therefore shares no list or requirements object
 * with the DTO, and later changes to the DTO collections do not reach it.
 */
using Assets.Scripts.Model.DTO;
using System.Linq;

namespace Assets.Scripts.Model
{
    /// <summary>
    /// Gating data for one tier, a hasFbRequirement flag and a required level; this class only
    /// stores them and enforces nothing.
    /// </summary>
    public class WofRequirements
    {
        public WofRequirements() { }

        public bool hasFbRequirement { get; set; }

        public int requiredLevel { get; set; }
    }

    public class WofValue
    {
        public WofValue() { }

        public System.Collections.Generic.List<int> data { get; set; }

        public WofRequirements requirements { get; set; }
    }

    /// <summary>
    /// Letter values carry only a list, with no requirements, unlike the three tiers.
    /// </summary>
    public class LetterValue
    {
        public LetterValue() { }
        public System.Collections.Generic.List<int> data { get; set; }
    }

    public class WofData
    {

        /// <summary>
        /// A null part, list or requirements object in the DTO throws here, so the DTO must be
        /// complete before construction.
        /// </summary>
        public WofData(WofDataDto wofDataDto)
        {
            this.letterValues = new LetterValue()
            {
                data = wofDataDto.letterValues.data.ToList()
            };

            this.firstWofValues = new WofValue()
            {
                data = wofDataDto.firstWofValues.data.ToList(),
                requirements =
                new WofRequirements()
                {
                    hasFbRequirement = wofDataDto.firstWofValues.requirements.hasFbRequirement,
                    requiredLevel = wofDataDto.firstWofValues.requirements.requiredLevel
                }
            };

            this.secondWofValues = new WofValue()
            {
                data = wofDataDto.secondWofValues.data.ToList(),
                requirements =
                new WofRequirements()
                {
                    hasFbRequirement = wofDataDto.secondWofValues.requirements.hasFbRequirement,
                    requiredLevel = wofDataDto.secondWofValues.requirements.requiredLevel
                }
            };

            this.thirdWofValues = new WofValue()
            {
                data = wofDataDto.thirdWofValues.data.ToList(),
                requirements =
                new WofRequirements()
                {
                    hasFbRequirement = wofDataDto.thirdWofValues.requirements.hasFbRequirement,
                    requiredLevel = wofDataDto.thirdWofValues.requirements.requiredLevel
                }
            };
        }
        public LetterValue letterValues { get; set; }
        public WofValue firstWofValues { get; set; }
        public WofValue secondWofValues { get; set; }
        public WofValue thirdWofValues { get; set; }
    }
}
