/*
 * Conditions for a Wof set: an Fb requirement flag and a required level.
 */
namespace Assets.Scripts.Model.DTO {
    public class WofRequirementsDto {
        public WofRequirementsDto() {
        }

        public bool hasFbRequirement { get; set; }
        public int requiredLevel { get; set; }
    }
}
