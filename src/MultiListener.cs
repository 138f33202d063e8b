/*
 * Receives Google Play Games real-time room callbacks and hands each one to the MultiManager
 * singleton, skipping the call when no manager exists. Incoming messages are UTF-8 JSON with a
 * MessageType, a Value and, for READY and OPPROFILE, an OtherValue. The type selects which manager
 * method runs.
 */
using GooglePlayGames.BasicApi.Multiplayer;

public class MultiListener : RealTimeMultiplayerListener
{
    //
    // RealTimeMultiplayerListener
    //

    public void OnRoomSetupProgress(float percent)
    {
    }

    public void OnRoomConnected(bool success)
    {
        if (MultiManager.Instance != null)
        {
            MultiManager.Instance.RoomConnected(success);
        }
    }

    public void OnLeftRoom()
    {
        if (MultiManager.Instance != null)
        {
            MultiManager.Instance.OnLeftRoom();
        }
    }

    public void OnParticipantLeft(Participant participant)
    {
        if (MultiManager.Instance != null)
        {
            MultiManager.Instance.ParticipantLeft();
        }
    }

    public void OnPeersConnected(string[] participantIds)
    {
    }

    /// <summary>
    /// A peer disconnecting is handled the same way as a participant leaving.
    /// </summary>
    public void OnPeersDisconnected(string[] participantIds)
    {
        if (MultiManager.Instance != null)
        {
            MultiManager.Instance.ParticipantLeft();
        }
    }

    public void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data)
    {
        string msg = System.Text.Encoding.UTF8.GetString(data);

        JSONObject json = new JSONObject(msg);
        string msgType = json["MessageType"].str;
        // Value is read as a string for every type, even when a handler below uses the JSON object
        // instead.
        string value = json["Value"].str;

        // Each type is compared for an exact match, one after another, so at most one branch runs.
        if (msgType.CompareTo("CONNECTED") == 0)
        {
            if (MultiManager.Instance != null)
                MultiManager.Instance.CONNECTED(value);
        }

        if (msgType.CompareTo("PLAY") == 0)
        {
            // PLAY passes the whole Value object, not its string.
            JSONObject ballData = json["Value"];
            if (MultiManager.Instance != null)
                MultiManager.Instance.PLAY(ballData);
        }

        if (msgType.CompareTo("GAMEOVER") == 0)
        {
            // Only "win" and "lose" show a result; any other value is ignored.
            if (value.CompareTo("win") == 0)
            {
                if (MultiManager.Instance != null)
                    MultiManager.Instance.ShowGameOver(true);
            }
            else if (value.CompareTo("lose") == 0)
            {
                if (MultiManager.Instance != null)
                    MultiManager.Instance.ShowGameOver(false);
            }
        }

        if (msgType.CompareTo("REMATCH") == 0)
        {
            if (MultiManager.Instance != null)
                MultiManager.Instance.REMATCH(value);
        }

        if (msgType.CompareTo("OPDAMAGED") == 0)
        {
            if (MultiManager.Instance != null)
                MultiManager.Instance.OPDAMAGED(value);
        }

        if (msgType.CompareTo("READY") == 0)
        {
            // READY and OPPROFILE pass the OtherValue object along with the string Value.
            JSONObject setup = json["OtherValue"];

            if (MultiManager.Instance != null)
                MultiManager.Instance.READY(setup, value);
        }

        if (msgType.CompareTo("OPPROFILE") == 0)
        {
            JSONObject profile = json["OtherValue"];

            if (MultiManager.Instance != null)
                MultiManager.Instance.OPPROFILE(profile, value);
        }

        if (msgType.CompareTo("EMOTICON") == 0)
        {
            if (MultiManager.Instance != null)
                MultiManager.Instance.EMOTICON(value);
        }
    }
}
