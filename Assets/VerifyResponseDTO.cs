/// <summary>
/// Holds transcationID and paymentID strings returned by a payment verification.
/// </summary>
public class VerifyResponseDTO
{
    public string transcationID;
    public string paymentID;

    public VerifyResponseDTO()
    {
    }
}
