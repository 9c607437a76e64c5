using System;
using Assets.Scripts.Controllers;
using BestHTTP;

namespace Assets.Scripts.Helpers.NewsFeed
{
    public static class NewsFeedRequestHelper
    {
        /// <summary>
        /// Asks the server for the latest news feed entries; the reply is a NewsFeedDataListDTO.
        /// </summary>
        public static void GetNewsFeedItems(OnRequestFinishedDelegate callback)
        {
            var request = new PanHTTPRequest(new Uri(ConnectionController.GetNewsFeedUrl), HTTPMethods.Post, callback);
            request.SendRequest(PanRequestTypes.Critical);
        }
    }
}
