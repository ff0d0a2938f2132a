/*
 * Fields every packet carries: a request id, its data, and the sender.
 */
namespace poker.Core.Packet
{
    public class SocketPacket
    {
        public int reqID;
        public string reqData;
        public string reqUser;
        public string reqNickName;
    }
}
