/*
 * Holds one seated player's state for packets: identity, readiness, running scores, dealt cards
 * and the layers those cards are split into.
 */
using System.Collections.Generic;
using Poker.Core.Poker;
using Poker.Core.Common;

namespace poker.Core.Packet
{
    public class ActivePlayer
    {
        public string nickName;
        public int playerId;
        public string joinIP;
        public string figureurl;
        public int figureRndNum;
        public int item;
        public bool isRoom;
        public bool isGameReady;
        public int RoundState;
        public int playerScore;
        public int roundScore;
        public int specialScore;
        public POKERSCORE specialScoreMode;
        public RequireRoom reqRoom;
        public int removeReqTime;
        /// <summary>
        /// The lists start empty rather than null, so cards, layers and targets can be added to a
        /// new player at once.
        /// </summary>
        public List<Card> fullCardList = new List<Card>();
        public List<LayerCard> layerCardList = new List<LayerCard>();
        public List<string> targetPlayerList = new List<string>();
    }
}
