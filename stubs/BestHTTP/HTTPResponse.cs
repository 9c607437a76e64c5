// Stand-in for BestHTTP's HTTPResponse (the asset-store HTTP client can't be had here).
using System.Text;

namespace BestHTTP
{
    /// <summary>
    /// The status and body of an answered request.
    /// </summary>
    public class HTTPResponse
    {
        private readonly byte[] _data;
        private string _dataAsText;

        internal HTTPResponse(int statusCode, byte[] data)
        {
            StatusCode = statusCode;
            _data = data;
        }

        public int StatusCode { get; private set; }

        /// <summary>
        /// The body read as UTF-8.
        /// </summary>
        public string DataAsText
        {
            get
            {
                if (_dataAsText == null && _data != null) _dataAsText = Encoding.UTF8.GetString(_data);
                return _dataAsText;
            }
        }

        /// <summary>
        /// A 2xx status, or 304 (not modified).
        /// </summary>
        public bool IsSuccess
        {
            get { return (StatusCode >= 200 && StatusCode < 300) || StatusCode == 304; }
        }
    }
}
