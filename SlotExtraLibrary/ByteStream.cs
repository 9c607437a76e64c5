using System;
using System.Collections.Generic;

namespace SlotExtraLibrary
{
    /// <summary>
    /// A growing byte buffer with a read position: what is added is read back in the same order.
    /// Int32 values take 4 bytes, little-endian.
    /// </summary>
    public class ByteStream
    {
        private readonly List<byte> _bytes = new List<byte>();
        private int _position;

        public ByteStream() { }

        public void AddInt32(int value)
        {
            AddBytes(BitConverter.GetBytes(value));
        }

        public void AddByte(byte value)
        {
            _bytes.Add(value);
        }

        public void AddBytes(byte[] bytes)
        {
            _bytes.AddRange(bytes);
        }

        public byte[] ToArray()
        {
            return _bytes.ToArray();
        }

        public int GetInt32()
        {
            int value = BitConverter.ToInt32(_bytes.GetRange(_position, 4).ToArray(), 0);
            _position += 4;
            return value;
        }

        public byte GetByte()
        {
            return _bytes[_position++];
        }
    }
}
