/*
 * Contract for types that turn themselves into bytes and read themselves back from a ByteStream.
 */
namespace SlotExtraLibrary
{
    public interface IStreamable
    {
        byte[] Serialize();
        void Deserialize(ByteStream bs);
    }
}
