/*
 * A news feed item has an int type, a date and text content. NewsFeedDataListDTO returns an array
 * of these with the common response fields.
 */
using System;

namespace Assets.Scripts.Model.DTO
{
    public class NewsFeedDataDTO
    {
        public NewsFeedDataDTO()
        {
        }

        public int newsFeedType { get; set; }

        public DateTime newsFeedDate { get; set; }

        public string newsFeedContent { get; set; }
    }

    public class NewsFeedDataListDTO : CommonResponseDTO
    {
        public NewsFeedDataListDTO()
        {
        }

        public NewsFeedDataDTO[] newsFeedItems { get; set; }
    }
}
