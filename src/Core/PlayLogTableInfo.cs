/*
 * A packet of play logs: one entry per table, giving its start date and the nickname and score of
 * each player who sat there.
 */
using System;
using System.Collections.Generic;

namespace poker.Core.Packet
{
    public class PlayLogTableInfo : SocketPacket
    {
        public List<PlayLogInfo> playlogtableList = new List<PlayLogInfo>();
    }

    public class PlayLogInfo
    {
        public int tableID;
        public DateTime StartDate;
        public List<PlayLogPlayerInfo> playerList = new List<PlayLogPlayerInfo>();
    }

    public class PlayLogPlayerInfo
    {
        public string playerNickName;
        public int playerScore;
    }
}
