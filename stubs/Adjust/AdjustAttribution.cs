// Stand-in for the Adjust SDK's AdjustAttribution (the Adjust SDK can't be had here).
namespace com.adjust.sdk
{
    public class AdjustAttribution
    {
        public string adid;
        public string network;
        public string adgroup;
        public string campaign;
        public string creative;
        public string clickLabel;
        public string trackerName;
        public string trackerToken;
    }
}
