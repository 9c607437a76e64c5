/*
 * Wire form of three jackpot Wof templates, each an int array. JackpotWofTemplateData copies each
 * array into a List<int> and needs all three to be set.
 */
namespace Assets.Scripts.Model.DTO {
    public class JackpotWofTemplateValueDto
    {
        public JackpotWofTemplateValueDto() {
        }

        public int[] data { get; set; }
    }

    public class JackpotWofTemplateDataDTO {
        public JackpotWofTemplateDataDTO() {
        }

        public JackpotWofTemplateValueDto firstJackpotWofValues { get; set; }
        public JackpotWofTemplateValueDto secondJackpotWofValues { get; set; }
        public JackpotWofTemplateValueDto thirdJackpotWofValues { get; set; }
    }
}
