// Stand-in for the maker's PeerMedia receiver discovery: instead of the LAN it reads
// receivers.txt every 2 seconds on a background thread, and with it the remote's keys (remote.txt).
using System.Collections.Generic;
using System.Threading;

namespace PeerMedia
{
    public class BelongingsManagerManaged
    {
        private readonly PMPlayerManaged m_Player;
        private ManualResetEvent m_ScanStop;

        internal BelongingsManagerManaged(PMPlayerManaged player)
        {
            m_Player = player;
        }

        public void StartScanBelongings()
        {
            lock (this)
            {
                if (m_ScanStop != null)
                {
                    return;
                }
                ManualResetEvent stop = new ManualResetEvent(false);
                m_ScanStop = stop;
                Thread thread = new Thread(() => ScanLoop(stop));
                thread.IsBackground = true;
                thread.Start();
            }
        }

        public void StopScanBelongings()
        {
            lock (this)
            {
                if (m_ScanStop != null)
                {
                    m_ScanStop.Set();
                    m_ScanStop = null;
                }
            }
        }

        private void ScanLoop(ManualResetEvent stop)
        {
            NotificationManagerManaged nnm = NotificationManagerManaged.defaultNotificationManager();
            do
            {
                List<Receiver> listed = Receiver.Listed();
                foreach (Receiver receiver in listed)
                {
                    BelongingsRecordManaged record = new BelongingsRecordManaged();
                    record.m_Name = receiver.m_Name;
                    record.m_Address = receiver.m_Address;
                    Dictionary<string, object> data = new Dictionary<string, object>();
                    data.Add("RECORD", record);
                    nnm.PostNotification("PM_Notification_Belongings_Found", data);
                }
                // The receiver of the open session was switched off: it dropped the stream.
                if (m_Player.DropSessionUnless(listed))
                {
                    Dictionary<string, object> data = new Dictionary<string, object>();
                    data.Add("CHECKPOINT", PMCheckPointType.PMCheckPointType_SignalConnected);
                    nnm.PostNotification("Notification_CheckPoints", data);
                }
                m_Player.GetCommandManager().PressRemoteKeys();
            }
            while (!stop.WaitOne(2000));
        }
    }
}
