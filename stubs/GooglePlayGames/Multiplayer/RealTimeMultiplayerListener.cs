// Stand-in for Play Games' RealTimeMultiplayerListener: the callbacks the room stand-in makes to the game.
namespace GooglePlayGames.BasicApi.Multiplayer
{
    public interface RealTimeMultiplayerListener
    {
        void OnRoomConnected(bool success);
        void OnLeftRoom();
        void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data);
    }

    /// <summary>A player in the room, named by MultiListener's OnParticipantLeft (the game reads none of its members).</summary>
    public class Participant
    {
    }
}
