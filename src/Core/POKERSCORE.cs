/*
 * Names the scoring kinds a row or whole hand can get, each pinned to a fixed integer.
 */
namespace Poker.Core.Poker
{
    // 0..19 score a row and index Common.ScoreModesNameArray; 20..33 are the special hands,
    // shown as SpecialCardTitle_(value - 19).
    public enum POKERSCORE
    {
        /// <summary>
        /// NONE is 0, the default of any enum field, so LayerCard.scoreMode and
        /// ActivePlayer.specialScoreMode read as NONE until they are set.
        /// </summary>
        NONE = 0,
        HIGH_CARD = 1,
        ONE_PAIR = 2,
        TWO_PAIR = 3,
        THREE_OF_A_KIND = 4,
        STRAIGHT = 5,
        FLUSH_1 = 6,
        FLUSH_2 = 7,
        FLUSH_3 = 8,
        FULL_HOUSE = 9,
        FULL_HOUSE_MIDDLE = 10,
        FIRST_THREE_CARD = 11,
        FOUR_OF_A_KIND_1 = 12,
        FOUR_OF_A_KIND_2 = 13,
        STRAIGHT_FLUSH_1 = 14,
        STRAIGHT_FLUSH_2 = 15,
        STRAIGHT_FLUSH_3 = 16,
        STRAIGHT_FLUSH_4 = 17,
        FIVE_CARD_1 = 18,
        FIVE_CARD_2 = 19,
        /// <summary>
        /// By the rule above, SPECIAL_1 (20) is shown as SpecialCardTitle_1 and SPECIAL_14 (33) as
        /// SpecialCardTitle_14.
        /// </summary>
        SPECIAL_1 = 20,
        SPECIAL_2 = 21,
        SPECIAL_3 = 22,
        SPECIAL_4 = 23,
        SPECIAL_5 = 24,
        SPECIAL_6 = 25,
        SPECIAL_7 = 26,
        SPECIAL_8 = 27,
        SPECIAL_9 = 28,
        SPECIAL_10 = 29,
        SPECIAL_11 = 30,
        SPECIAL_12 = 31,
        SPECIAL_13 = 32,
        SPECIAL_14 = 33
    }
}
