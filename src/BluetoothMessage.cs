/*
 * Network message whose only payload is one raw byte array, sent under a fixed message type
 * number.
 */
using UnityEngine;
using UnityEngine.Networking;

public class BluetoothMessage : MessageBase
{
    public byte[] kMessage;
    public const short kMessageType = 12345;

    public override void Serialize(NetworkWriter writer)
    {
        writer.WriteBytesFull(this.kMessage);
    }

    public override void Deserialize(NetworkReader reader)
    {
        // Reads back the length-prefixed bytes that Serialize writes, so the two methods must stay
        // paired.
        this.kMessage = reader.ReadBytesAndSize();
    }
}
