/*
 * Holds one message that MessageDispatcher builds once per send and hands to each listener, its
 * type, sender and data fixed at construction.
 */
namespace ClientCore.Event
{
    public class Message : IMessage
    {
        private string _type;
        private object _sender;
        private object _data;

        /// <summary>
        /// Sender and data may be null, as SendMessage passes by default.
        /// </summary>
        public Message(string type, object sender, object data)
        {
            _type = type;
            _sender = sender;
            _data = data;
        }

        public string Type
        {
            get { return _type; }
        }

        public object Sender
        {
            get { return _sender; }
        }

        public object Data
        {
            get { return _data; }
        }
    }
}
