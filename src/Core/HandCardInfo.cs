using System.Collections.Generic;

namespace poker.Core.Packet
{
    // The three rows (3, 5 and 5 cards) a player submits.
    public class HandCardInfo : SocketPacket
    {
        public List<LayerCard> potCardList = new List<LayerCard>();
    }
}
