/*
 * A card is a suit and a rank; with suits 0 to 3 and ranks 1 to 13, sprite indexes run from 0
 * (club ace) to 51 (diamond king).
 */
namespace Poker.Core.Poker
{
    // A card's sprite index is Suit * 13 + Number - 1.
    public class Card
    {
        public CardSuit Suit;
        public CardNumber Number;
    }

    public enum CardSuit
    {
        CST_CLUB = 0,
        CST_HEART = 1,
        CST_SPADE = 2,
        CST_DIAMOND = 3
    }

    public enum CardNumber
    {
        CN_ACE = 1,
        CN_2 = 2,
        CN_3 = 3,
        CN_4 = 4,
        CN_5 = 5,
        CN_6 = 6,
        CN_7 = 7,
        CN_8 = 8,
        CN_9 = 9,
        CN_10 = 10,
        CN_J = 11,
        CN_Q = 12,
        CN_K = 13
    }
}
