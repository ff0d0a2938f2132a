namespace Poker.Core.Common
{
    // Seat count minus 2 for a normal room; 5 is the 16-card mode.
    public enum CardGameMode
    {
        TWO_PLAYERS = 0,
        THREE_PLAYERS = 1,
        FOUR_PLAYERS = 2,
        FIVE_PLAYERS = 3,
        SIX_PLAYERS = 4,
        SIXTEEN_CARDS = 5
    }
}
