// Stand-in for Play Games' real-time multiplayer client: a quick-match room of this player and one opponent played by a test.
using System.Collections.Generic;
using System.Text;

namespace GooglePlayGames.BasicApi.Multiplayer
{
    /// <summary>
    /// The room this device is in. The game creates it, sends to all, and leaves; the room answers
    /// through the listener the game handed in. The opponent's side is played by a test: Connect
    /// is the room filling up, Deliver a message from the opponent, Sent what this side sent.
    /// </summary>
    public static class RealTimeRoom
    {
        // The listener of the open room; null when no room is open.
        static RealTimeMultiplayerListener s_listener;
        static bool s_connected;

        /// <summary>Every message this side sent in the open room, as UTF-8 text, oldest first.</summary>
        public static readonly List<string> Sent = new List<string>();

        public static void CreateQuickGame(uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener listener)
        {
            s_listener = listener;
            s_connected = false;
            Sent.Clear();
        }

        /// <summary>Messages go out only while the room is connected, as in a real room.</summary>
        public static void SendMessageToAll(bool reliable, byte[] data)
        {
            if (s_connected)
            {
                Sent.Add(Encoding.UTF8.GetString(data));
            }
        }

        public static void LeaveRoom()
        {
            RealTimeMultiplayerListener listener = s_listener;
            s_listener = null;
            s_connected = false;
            if (listener != null)
            {
                listener.OnLeftRoom();
            }
        }

        /// <summary>The room is set up (an opponent joined) or failed.</summary>
        public static void Connect(bool success)
        {
            s_connected = success;
            s_listener.OnRoomConnected(success);
        }

        /// <summary>A message from the opponent, handed to the listener as the room would.</summary>
        public static void Deliver(string json)
        {
            s_listener.OnRealTimeMessageReceived(true, "opponent", Encoding.UTF8.GetBytes(json));
        }
    }
}
