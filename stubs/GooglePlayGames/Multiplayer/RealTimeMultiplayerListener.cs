// Stand-in for Play Games' RealTimeMultiplayerListener: the callbacks a real-time room makes to the game.
namespace GooglePlayGames.BasicApi.Multiplayer
{
    public interface RealTimeMultiplayerListener
    {
        void OnRoomSetupProgress(float percent);
        void OnRoomConnected(bool success);
        void OnLeftRoom();
        void OnParticipantLeft(Participant participant);
        void OnPeersConnected(string[] participantIds);
        void OnPeersDisconnected(string[] participantIds);
        void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data);
    }

    /// <summary>A player in the room (the game reads none of its members).</summary>
    public class Participant
    {
    }
}
