/*
 * Client model of the three jackpot Wof templates. It is built only from
 * JackpotWofTemplateDataDTO, and each template's int array becomes its own List<int>.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Model.DTO;

namespace Assets.Scripts.Model {
    public class JackpotWofTemplateValue {
        public JackpotWofTemplateValue() {

        }

        public List<int> data { get; set; }
    }

    public class JackpotWofTemplateData {
        /// <summary>
        /// Each of the three DTO values and its data array must be non-null. A null value throws
        /// NullReferenceException and a null array makes ToList throw ArgumentNullException. ToList
        /// builds new lists, so later edits here do not change the DTO arrays.
        /// </summary>
        public JackpotWofTemplateData(JackpotWofTemplateDataDTO jackpotWofTemplateDataDto) {
            firstJackpotWofValues = new JackpotWofTemplateValue {
                data = jackpotWofTemplateDataDto.firstJackpotWofValues.data.ToList()
            };
            secondJackpotWofValues = new JackpotWofTemplateValue {
                data = jackpotWofTemplateDataDto.secondJackpotWofValues.data.ToList()
            };
            thirdJackpotWofValues = new JackpotWofTemplateValue {
                data = jackpotWofTemplateDataDto.thirdJackpotWofValues.data.ToList()
            };
        }

        public JackpotWofTemplateValue firstJackpotWofValues { get; set; }
        public JackpotWofTemplateValue secondJackpotWofValues { get; set; }
        public JackpotWofTemplateValue thirdJackpotWofValues { get; set; }
    }
}
