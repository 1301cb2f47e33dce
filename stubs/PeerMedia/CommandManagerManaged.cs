// Stand-in for the maker's PeerMedia command channel to a receiver: the listed receiver answers
// from the settings it keeps; the answer reaches the handler on a worker thread.
// The receiver's remote is remote.txt beside the program, one key a line (PageUp or PageDown): the
// scan reads and deletes it every 2 seconds and calls the handlers registered under each key.
using System;
using System.Collections.Generic;
using System.Threading;

namespace PeerMedia
{
    public class CommandManagerManaged
    {
        private readonly Dictionary<string, CommandHandler> m_Handlers = new Dictionary<string, CommandHandler>();

        public bool IssueAuthorizedCommand(BelongingsRecordManaged record, string command, Dictionary<string, object> inData, CommandHandler handler)
        {
            Receiver receiver = Receiver.Find(record);
            if (receiver == null)
            {
                return false;
            }
            string loginCode = record.m_LoginCode;
            ThreadPool.QueueUserWorkItem(state =>
            {
                Dictionary<string, object> reply = Answer(receiver, command, inData, loginCode);
                handler(reply, new Dictionary<string, object>());
            });
            return true;
        }

        private static Dictionary<string, object> Answer(Receiver receiver, string command, Dictionary<string, object> inData, string loginCode)
        {
            Dictionary<string, object> reply = new Dictionary<string, object>();
            lock (receiver)
            {
                switch (command)
                {
                    case "GetAudioVolume":
                        reply["Volume"] = receiver.m_Volume;
                        break;
                    case "GetAudioMute":
                        reply["Mute"] = receiver.m_Mute;
                        break;
                    case "GetOutputType":
                        reply["Type"] = receiver.m_OutputType;
                        break;
                    case "GetResolution":
                        reply["Res"] = receiver.m_Resolution;
                        break;
                    case "GetRadioBand":
                        reply["RadioBand"] = receiver.m_RadioBand;
                        break;
                    case "SetAudioVolume":
                        receiver.m_Volume = Convert.ToInt32(inData["Index"]);
                        break;
                    case "SetAudioMute":
                        receiver.m_Mute = Convert.ToInt32(inData["Index"]);
                        break;
                    case "SetResolution":
                        receiver.m_Resolution = Convert.ToInt32(inData["Index"]);
                        break;
                    case "SetAspectRatio":
                        receiver.m_AspectRatio = Convert.ToInt32(inData["Index"]);
                        break;
                    case "CheckLoginCode":
                        if (loginCode == receiver.m_LoginCode)
                            reply["Login"] = 0;
                        else
                            reply["ErrorCode"] = (int)PMPlayerError.PM_AUTHENTICATIONFAILED;
                        break;
                }
            }
            return reply;
        }

        // Handlers for the commands that the receiver's remote sends.
        public void AddCommandHandler(string name, CommandHandler handler)
        {
            lock (m_Handlers)
            {
                CommandHandler current;
                m_Handlers.TryGetValue(name, out current);
                m_Handlers[name] = current + handler;
            }
        }

        public void RemoveCommandHandler(string name, CommandHandler handler)
        {
            lock (m_Handlers)
            {
                CommandHandler current;
                if (m_Handlers.TryGetValue(name, out current))
                {
                    m_Handlers[name] = current - handler;
                }
            }
        }

        /// <summary>
        /// Called by the scan: each key pressed on the remote since the last scan, in order, reaches
        /// the handlers registered under its name, with the name as the "VALUE" entry of InData.
        /// A key that no handler is registered for is dropped.
        /// </summary>
        internal void PressRemoteKeys()
        {
            string[] keys = Receiver.ReadLines("remote.txt", true);
            if (keys == null)
            {
                return;
            }
            foreach (string line in keys)
            {
                string key = line.Trim();
                CommandHandler handler;
                lock (m_Handlers)
                {
                    m_Handlers.TryGetValue(key, out handler);
                }
                if (handler != null)
                {
                    Dictionary<string, object> inData = new Dictionary<string, object>();
                    inData.Add("VALUE", key);
                    handler(inData, new Dictionary<string, object>());
                }
            }
        }
    }
}
