// Stand-in for the BestHTTP plug-in: the server's answer to a request.
using System.Text;

namespace BestHTTP
{
    public class HTTPResponse
    {
        private readonly byte[] data;
        private string dataAsText;

        /// <summary>
        /// This stub keeps only the body; BestHTTP's response also carries StatusCode and Headers.
        /// </summary>
        internal HTTPResponse(byte[] data)
        {
            this.data = data;
        }

        public string DataAsText
        {
            get
            {
                if (data == null)
                {
                    return null;
                }
                if (dataAsText == null)
                {
                    dataAsText = Encoding.UTF8.GetString(data);
                }
                return dataAsText;
            }
        }
    }
}
