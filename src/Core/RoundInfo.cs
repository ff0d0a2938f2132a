/*
 * Packet with a table's round state (its limit and index, seat count, mode and players), plus a
 * start time sent as a string.
 */
using System.Collections.Generic;
using Poker.Core.Common;

namespace poker.Core.Packet
{
    public class RoundInfo : SocketPacket
    {
        public PlayTableInfo playtable;
        public string startTime;
    }

    public class PlayTableInfo
    {
        public int tableID;
        public int roundLimit;
        public int roundIndex;
        public int MaxPlayer;
        public CardGameMode gameMode;
        public List<ActivePlayer> playerList = new List<ActivePlayer>();
    }
}
