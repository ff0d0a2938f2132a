/*
 * Packet describing a new room: suits to add, player and round counts, game mode and figureRndNum.
 */
using System.Collections.Generic;
using Poker.Core.Poker;
using Poker.Core.Common;

namespace poker.Core.Packet
{
    public class NewRoomInfo : SocketPacket
    {
        public List<CardSuit> addSuitList = new List<CardSuit>();
        public int peopleCount;
        public int RoundCount;
        public CardGameMode gameMode;
        public int figureRndNum;
    }
}
