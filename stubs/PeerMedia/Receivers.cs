// Stand-in for the TV receivers on the LAN: the ones listed in receivers.txt beside the program
// (one a line: name,address,login code), each keeping its settings per address. No network.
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

        /// <summary>
        /// The receivers switched on now: those that receivers.txt lists. A missing file lists none.
        /// </summary>
        public static List<Receiver> Listed()
        {
            List<Receiver> listed = new List<Receiver>();
            string path = AppDomain.CurrentDomain.BaseDirectory + "receivers.txt";
            if (!File.Exists(path))
            {
                return listed;
            }
            foreach (string line in File.ReadAllLines(path))
            {
                string[] fields = line.Split(',');
                if (fields.Length < 3 || fields[1].Trim() == "")
                {
                    continue;
                }
                lock (m_Known)
                {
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
            }
            return listed;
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
