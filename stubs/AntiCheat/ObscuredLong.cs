// Stand-in for Anti-Cheat Toolkit's ObscuredLong (the asset-store package can't be had here): it holds
// the plain value, with no encryption.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredLong : IEquatable<ObscuredLong>
    {
        private long _value;

        private ObscuredLong(long value)
        {
            _value = value;
        }

        public static implicit operator ObscuredLong(long value)
        {
            return new ObscuredLong(value);
        }

        /// <summary>
        /// Returns the stored value as it is; Anti-Cheat Toolkit decrypts here and can report
        /// tampering to its running cheating detector.
        /// </summary>
        public static implicit operator long(ObscuredLong value)
        {
            return value._value;
        }

        public bool Equals(ObscuredLong other)
        {
            return _value == other._value;
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredLong && Equals((ObscuredLong)obj);
        }

        public override int GetHashCode()
        {
            return _value.GetHashCode();
        }

        public override string ToString()
        {
            return _value.ToString();
        }
    }
}
