// Stand-in for the Facebook SDK's delegates and HttpMethod (the Facebook SDK can't be had here).
namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public delegate void InitDelegate();

    public enum HttpMethod
    {
        GET,
        POST
    }
}
