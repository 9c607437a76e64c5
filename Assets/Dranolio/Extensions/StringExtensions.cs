using System;

namespace Assets.Dranolio.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Reads a date written with DateTime.ToString() on this device (current culture).
        /// </summary>
        public static DateTime ToDateTime(this string value)
        {
            return DateTime.Parse(value);
        }
    }
}
