/*
 * A packet carrying a user's id, item and the IP they joined from.
 */
namespace poker.Core.Packet
{
    public class GameUserInfo : SocketPacket
    {
        public int userId;
        public int userItem;
        public string joinIP;
    }
}
