// Stand-in for the maker's PeerMedia player: domain sign-in and the streaming session with a
// receiver. No network and no video: a session is only the address it is open with.
using System;
using System.Collections.Generic;

namespace PeerMedia
{
    public class PMPlayerManaged
    {
        private BelongingsManagerManaged m_BelongingsManager;
        private CommandManagerManaged m_CommandManager;
        private readonly Dictionary<string, string> m_DomainNotification = new Dictionary<string, string>();
        private readonly object m_SessionLock = new object();
        private string m_SessionAddress;
        private bool m_bSuspended;

        public void Init()
        {
            m_BelongingsManager = new BelongingsManagerManaged(this);
            m_CommandManager = new CommandManagerManaged();
        }

        public BelongingsManagerManaged GetBelongingsManager()
        {
            return m_BelongingsManager;
        }

        public CommandManagerManaged GetCommandManager()
        {
            return m_CommandManager;
        }

        /// <summary>
        /// Posts the sign-in states under notificationName before it returns: LoginStarted, then
        /// Login, or AccountError and Logout when the user or the password is empty.
        /// </summary>
        public void LoginDomain(string domain, string user, string password, string notificationName)
        {
            lock (m_DomainNotification)
            {
                m_DomainNotification[domain] = notificationName;
            }
            PostDomainStatus(notificationName, PMDomainStatus.PMDomainStatus_LoginStarted);
            if (String.IsNullOrEmpty(user) || String.IsNullOrEmpty(password))
            {
                PostDomainStatus(notificationName, PMDomainStatus.PMDomainStatus_AccountError);
                PostDomainStatus(notificationName, PMDomainStatus.PMDomainStatus_Logout);
                return;
            }
            PostDomainStatus(notificationName, PMDomainStatus.PMDomainStatus_Login);
        }

        public void LogoutDomain(string domain)
        {
            string notificationName;
            lock (m_DomainNotification)
            {
                if (!m_DomainNotification.TryGetValue(domain, out notificationName))
                {
                    return;
                }
            }
            PostDomainStatus(notificationName, PMDomainStatus.PMDomainStatus_LogoutStarted);
            PostDomainStatus(notificationName, PMDomainStatus.PMDomainStatus_Logout);
        }

        private static void PostDomainStatus(string notificationName, PMDomainStatus status)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add("STATE", status);
            NotificationManagerManaged.defaultNotificationManager().PostNotification(notificationName, data);
        }

        // The stand-in has no background service to start.
        public void StartService()
        {
        }

        public PMPlayerError PlayMedia(BelongingsRecordManaged record)
        {
            if (Receiver.Find(record) == null)
            {
                return PMPlayerError.PM_PEERUNREACHABLE;
            }
            lock (m_SessionLock)
            {
                if (m_SessionAddress != null)
                {
                    return PMPlayerError.PM_RESOURCEALREADYOCCUPIED;
                }
                m_SessionAddress = record.m_Address;
                m_bSuspended = false;
            }
            return PMPlayerError.PM_SUCCESS;
        }

        public void SuspendMedia()
        {
            lock (m_SessionLock)
            {
                m_bSuspended = m_SessionAddress != null;
            }
        }

        public void ResumeMedia()
        {
            lock (m_SessionLock)
            {
                m_bSuspended = false;
            }
        }

        public void StopMedia()
        {
            lock (m_SessionLock)
            {
                m_SessionAddress = null;
                m_bSuspended = false;
            }
        }

        /// <summary>
        /// Closes the session when its receiver is no longer listed; true when it did.
        /// </summary>
        internal bool DropSessionUnless(List<Receiver> listed)
        {
            lock (m_SessionLock)
            {
                if (m_SessionAddress == null || listed.Exists(r => r.m_Address == m_SessionAddress))
                {
                    return false;
                }
                m_SessionAddress = null;
                m_bSuspended = false;
                return true;
            }
        }
    }
}
