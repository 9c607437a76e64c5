// Stand-in for Firebase Analytics' Parameter (the Firebase SDK can't be had here).
using System.Globalization;

namespace Firebase.Analytics
{
    public class Parameter
    {
        private readonly string _name;
        private readonly string _value;

        public Parameter(string parameterName, string parameterValue)
        {
            _name = parameterName;
            _value = parameterValue;
        }

        /// <summary>
        /// Numbers are kept only as invariant text here, while Firebase keeps them as numbers.
        /// </summary>
        public Parameter(string parameterName, long parameterValue)
            : this(parameterName, parameterValue.ToString(CultureInfo.InvariantCulture))
        {
        }

        public Parameter(string parameterName, double parameterValue)
            : this(parameterName, parameterValue.ToString(CultureInfo.InvariantCulture))
        {
        }

        public override string ToString()
        {
            return _name + "=" + _value;
        }
    }
}
