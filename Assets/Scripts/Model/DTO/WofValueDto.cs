/*
 * One Wof set: its integer data and the requirements that go with it.
 */
namespace Assets.Scripts.Model.DTO
{
    public class WofValueDto
    {
        public WofValueDto()
        {
        }

        public int[] data { get; set; }
        public WofRequirementsDto requirements { get; set; }
    }
}
