// Stand-in for the maker's PeerMedia streaming engine (a native library): its notification centre.
// Handlers run on the thread that posts; names nobody subscribed to go nowhere.
using System;
using System.Collections.Generic;

namespace PeerMedia
{
    public delegate void NotificationHandler(Dictionary<string, object> theData);

    public delegate void CommandHandler(Dictionary<string, object> InData, Dictionary<string, object> OutData);

    public class NotificationManagerManaged
    {
        private static readonly NotificationManagerManaged m_Default = new NotificationManagerManaged();
        private readonly Dictionary<string, List<NotificationHandler>> m_Handlers = new Dictionary<string, List<NotificationHandler>>();

        public static NotificationManagerManaged defaultNotificationManager()
        {
            return m_Default;
        }

        public void AddNotification(string name, NotificationHandler handler)
        {
            lock (m_Handlers)
            {
                List<NotificationHandler> handlers;
                if (!m_Handlers.TryGetValue(name, out handlers))
                {
                    handlers = new List<NotificationHandler>();
                    m_Handlers[name] = handlers;
                }
                handlers.Add(handler);
            }
        }

        public void PostNotification(string name, Dictionary<string, object> data)
        {
            NotificationHandler[] handlers;
            lock (m_Handlers)
            {
                List<NotificationHandler> list;
                if (!m_Handlers.TryGetValue(name, out list))
                {
                    return;
                }
                handlers = list.ToArray();
            }
            foreach (NotificationHandler handler in handlers)
            {
                handler(data);
            }
        }
    }
}
