using System;
using System.Collections.Generic;

namespace ClientCore.Event
{
    /// <summary>
    /// Message types are plain strings (for example MapCamera.DragStartEvent). A listener whose
    /// target is a destroyed Unity object is dropped the next time its type is sent, so objects
    /// that never remove themselves are not called after they are gone.
    /// </summary>
    public static class MessageDispatcher
    {
        private static Dictionary<string, List<Action<IMessage>>> _listeners = new Dictionary<string, List<Action<IMessage>>>();

        /// <summary>
        /// Adding the same handler twice for one type keeps a single entry.
        /// </summary>
        public static void AddListener(string type, Action<IMessage> handler)
        {
            if (string.IsNullOrEmpty(type) || handler == null)
            {
                return;
            }
            List<Action<IMessage>> list;
            if (!_listeners.TryGetValue(type, out list))
            {
                list = new List<Action<IMessage>>();
                _listeners.Add(type, list);
            }
            if (!list.Contains(handler))
            {
                list.Add(handler);
            }
        }

        /// <summary>
        /// Calls every live listener of the type in the order they were added. Listeners added or
        /// removed while sending take effect from the next message.
        /// </summary>
        public static void SendMessage(string type, object sender = null, object data = null)
        {
            List<Action<IMessage>> list;
            if (string.IsNullOrEmpty(type) || !_listeners.TryGetValue(type, out list))
            {
                return;
            }
            list.RemoveAll(IsDead);
            if (list.Count == 0)
            {
                return;
            }
            IMessage message = new Message(type, sender, data);
            Action<IMessage>[] handlers = list.ToArray();
            for (int i = 0; i < handlers.Length; i++)
            {
                if (!IsDead(handlers[i]))
                {
                    handlers[i](message);
                }
            }
        }

        private static bool IsDead(Action<IMessage> handler)
        {
            UnityEngine.Object target = handler.Target as UnityEngine.Object;
            return (object)target != null && target == null;
        }
    }
}
