using System;

namespace Assets.Dranolio.PanNavigation.Models
{
    /// <summary>
    /// What to open and how: the content, its navigation and the callbacks handed to the view.
    /// Base of every *Params.
    /// </summary>
    public class NavParams
    {
        public NavParams(ContentType contentType, NavigationType navigationType = NavigationType.Default)
        {
            ContentType = contentType;
            NavigationType = navigationType;
        }

        public NavParams(NavigationType navigationType)
        {
            NavigationType = navigationType;
        }

        public ContentType ContentType { get; set; }

        public NavigationType NavigationType { get; set; }

        public Action OpenCallback { get; set; }

        public Action<bool> CloseCallback { get; set; }
    }
}
