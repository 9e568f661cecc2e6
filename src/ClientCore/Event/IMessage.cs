namespace ClientCore.Event
{
    /// <summary>
    /// What MessageDispatcher hands to each listener of a message type.
    /// </summary>
    public interface IMessage
    {
        string Type { get; }

        object Sender { get; }

        object Data { get; }
    }
}
