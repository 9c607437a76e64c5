// Stand-in for the Facebook SDK's result types (the Facebook SDK can't be had here).
using System.Collections.Generic;
using Facebook.MiniJSON;
using UnityEngine;

namespace Facebook.Unity
{
    public interface IResult
    {
        /// <summary>
        /// Null on success.
        /// </summary>
        string Error { get; }

        bool Cancelled { get; }

        /// <summary>
        /// The answer as JSON text.
        /// </summary>
        string RawResult { get; }

        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public interface IGraphResult : IResult
    {
        /// <summary>
        /// The picture, for picture queries.
        /// </summary>
        Texture2D Texture { get; }
    }

    public interface IShareResult : IResult
    {
        string PostId { get; }
    }

    public interface IAppRequestResult : IResult
    {
        string RequestID { get; }

        IEnumerable<string> To { get; }
    }

    internal class Result : ILoginResult, IGraphResult, IShareResult, IAppRequestResult
    {
        public string Error { get; set; }

        public bool Cancelled { get; set; }

        public string RawResult { get; set; }

        public IDictionary<string, object> ResultDictionary
        {
            get { return Json.Deserialize(RawResult) as IDictionary<string, object>; }
        }

        public AccessToken AccessToken { get; set; }

        public Texture2D Texture { get; set; }

        public string PostId { get; set; }

        public string RequestID { get; set; }

        public IEnumerable<string> To { get; set; }
    }
}
