using System.Collections.Generic;
using Poker.Core.Poker;

namespace poker.Core.Packet
{
    // The dealt hand; reqUser carries the round number, reqData the special score mode.
    public class MyCardInfo : SocketPacket
    {
        public List<Card> cardList = new List<Card>();
    }
}
