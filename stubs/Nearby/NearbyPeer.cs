// Stand-in for the nearby (Bluetooth) link plug-in: one link to one nearby device, carrying UNET messages; the other device is played by a test.
using System;
using System.Collections.Generic;
using UnityEngine.Networking;

namespace Nearby
{
    /// <summary>
    /// The game starts a session with its handlers, sends UNET messages and ends the session.
    /// A message goes over the link as its serialized bytes. The other device is played by a test:
    /// Connect is the link coming up, Deliver a message from the other device, Sent/Read what this
    /// side sent.
    /// </summary>
    public static class NearbyPeer
    {
        static Action<bool> s_onConnected;
        static Action<short, NetworkReader> s_onMessage;
        static bool s_connected;

        /// <summary>Every message this side sent in the session: its type and serialized bytes.</summary>
        public static readonly List<KeyValuePair<short, byte[]>> Sent = new List<KeyValuePair<short, byte[]>>();

        public static void StartSession(Action<bool> onConnected, Action<short, NetworkReader> onMessage)
        {
            s_onConnected = onConnected;
            s_onMessage = onMessage;
            s_connected = false;
            Sent.Clear();
        }

        public static void EndSession()
        {
            s_onConnected = null;
            s_onMessage = null;
            s_connected = false;
        }

        public static void Send(short msgType, MessageBase msg)
        {
            if (s_connected)
            {
                Sent.Add(new KeyValuePair<short, byte[]>(msgType, Serialize(msg)));
            }
        }

        /// <summary>The link to the other device came up (or failed to).</summary>
        public static void Connect(bool success)
        {
            s_connected = success;
            if (s_onConnected != null)
            {
                s_onConnected(success);
            }
        }

        /// <summary>A message from the other device, handed over as its bytes, as the link would.</summary>
        public static void Deliver(short msgType, MessageBase msg)
        {
            if (s_onMessage != null)
            {
                s_onMessage(msgType, new NetworkReader(Serialize(msg)));
            }
        }

        /// <summary>Reads the index-th sent message back into a T.</summary>
        public static T Read<T>(int index) where T : MessageBase, new()
        {
            T msg = new T();
            msg.Deserialize(new NetworkReader(Sent[index].Value));
            return msg;
        }

        static byte[] Serialize(MessageBase msg)
        {
            NetworkWriter writer = new NetworkWriter();
            msg.Serialize(writer);
            return writer.ToArray();
        }
    }
}
