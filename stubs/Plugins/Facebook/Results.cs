// Stand-in for the Facebook SDK: the results handed to the callbacks.
using System.Collections.Generic;
using Facebook.MiniJSON;

namespace Facebook.Unity
{
    public interface IResult
    {
        string Error { get; }

        IDictionary<string, object> ResultDictionary { get; }

        string RawResult { get; }

        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IGraphResult : IResult
    {
    }

    public interface IShareResult : IResult
    {
        string PostId { get; }
    }

    internal sealed class Result : ILoginResult, IGraphResult, IShareResult
    {
        /// <summary>
        /// The dictionary is the raw JSON read back; an "error" object in it gives Error its message.
        /// </summary>
        internal Result(string rawResult)
        {
            RawResult = rawResult;
            ResultDictionary = Json.Deserialize(rawResult) as Dictionary<string, object> ?? new Dictionary<string, object>();
            object error;
            if (ResultDictionary.TryGetValue("error", out error))
            {
                Dictionary<string, object> details = error as Dictionary<string, object>;
                Error = details != null && details.ContainsKey("message") ? details["message"].ToString() : error.ToString();
            }
            object cancelled;
            Cancelled = ResultDictionary.TryGetValue("cancelled", out cancelled) && cancelled is bool && (bool)cancelled;
            object postId;
            if (ResultDictionary.TryGetValue("postId", out postId))
            {
                PostId = postId.ToString();
            }
        }

        public string Error { get; private set; }

        public IDictionary<string, object> ResultDictionary { get; private set; }

        public string RawResult { get; private set; }

        public bool Cancelled { get; private set; }

        public string PostId { get; private set; }
    }
}
