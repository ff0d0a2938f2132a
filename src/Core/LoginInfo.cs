/*
 * A login packet with the player's nickname, province and city.
 */
namespace poker.Core.Packet
{
    public class LoginInfo : SocketPacket
    {
        public string nickname;
        public string province;
        public string city;
    }
}
