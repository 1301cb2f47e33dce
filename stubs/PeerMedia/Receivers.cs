// Stand-in for the TV receivers on the LAN: the ones listed in receivers.txt beside the program
// (one a line: name,address,login code), each keeping its settings per address. No network.
// A read that fails (an editor holds the file) keeps the receivers of the last read that succeeded.
using System;
using System.Collections.Generic;
using System.IO;

namespace PeerMedia
{
    internal class Receiver
    {
        public string m_Name;
        public string m_Address;
        public string m_LoginCode;

        // Settings of the receiver, kept per address while the program runs.
        public int m_Volume = 15;
        public int m_Mute = 0;
        public int m_OutputType = 1;
        public int m_Resolution = 6;
        public int m_AspectRatio = (int)PMSAspectRatio.PMS_AR_16_9;
        public int m_RadioBand = 0;

        private static readonly Dictionary<string, Receiver> m_Known = new Dictionary<string, Receiver>();
        private static List<Receiver> m_LastListed = new List<Receiver>();

        /// <summary>
        /// The receivers switched on now: those that receivers.txt lists. A missing file lists none.
        /// Callers only read the list.
        /// </summary>
        public static List<Receiver> Listed()
        {
            string[] lines = ReadLines("receivers.txt", false);
            List<Receiver> listed = new List<Receiver>();
            lock (m_Known)
            {
                if (lines == null)
                {
                    return m_LastListed;
                }
                foreach (string line in lines)
                {
                    string[] fields = line.Split(',');
                    if (fields.Length < 3 || fields[1].Trim() == "")
                    {
                        continue;
                    }
                    Receiver receiver;
                    if (!m_Known.TryGetValue(fields[1].Trim(), out receiver))
                    {
                        receiver = new Receiver();
                        receiver.m_Address = fields[1].Trim();
                        m_Known[receiver.m_Address] = receiver;
                    }
                    receiver.m_Name = fields[0].Trim();
                    receiver.m_LoginCode = fields[2].Trim();
                    listed.Add(receiver);
                }
                m_LastListed = listed;
                return listed;
            }
        }

        /// <summary>
        /// The lines of the named file beside the program, none when it is missing, or null when the
        /// read fails. With delete, the file is deleted after the read; if that fails, null too, and
        /// the file stays for the next read.
        /// </summary>
        internal static string[] ReadLines(string name, bool delete)
        {
            string path = AppDomain.CurrentDomain.BaseDirectory + name;
            try
            {
                if (!File.Exists(path))
                {
                    return new string[0];
                }
                string[] lines = File.ReadAllLines(path);
                if (delete)
                {
                    File.Delete(path);
                }
                return lines;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return null;
            }
        }

        /// <summary>
        /// The listed receiver at the record's address, or null.
        /// </summary>
        public static Receiver Find(BelongingsRecordManaged record)
        {
            if (record == null)
            {
                return null;
            }
            foreach (Receiver receiver in Listed())
            {
                if (receiver.m_Address == record.m_Address)
                {
                    return receiver;
                }
            }
            return null;
        }
    }
}
