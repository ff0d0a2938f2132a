/*
 * One group of cards with the score and scoring kind it earned.
 */
using System.Collections.Generic;
using Poker.Core.Poker;

namespace poker.Core.Packet
{
    public class LayerCard
    {
        public List<Card> CardList = new List<Card>();
        public int score;
        public POKERSCORE scoreMode;
    }
}
