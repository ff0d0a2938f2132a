namespace Poker.Core.Common
{
    // A player's answer to a room-close vote.
    public enum RequireRoom
    {
        NOT_REQUEST = 0,
        REQUEST = 1,
        AGREE = 2,
        DISAGREE = 3
    }
}
