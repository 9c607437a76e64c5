/*
 * Carries the server's return code, typed as ErrorCodes.
 */
using SlotExtraLibrary.Helpers.ErrorCodes;

namespace Assets.Scripts.Model.DTO
{
    public class CommonResponseDTO
    {
        public CommonResponseDTO()
        {
        }

        public ErrorCodes ServerReturnCode { get; set; }
    }
}
