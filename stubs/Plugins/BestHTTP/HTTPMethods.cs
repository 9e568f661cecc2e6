// Stand-in for the BestHTTP plug-in: the request methods.
namespace BestHTTP
{
    public enum HTTPMethods
    {
        Get,
        Post
    }
}
