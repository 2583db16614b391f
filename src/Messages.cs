/*
 * Identifies each on-screen message kind: trial and bonus notices, layout errors, hint and
 * highlight use, and load or save progress. Values run from 0 to 17 in declaration order.
 */
namespace MahjongMoves
{
    public enum Messages
    {
        NotInTrial,
        SpeedBonus,
        TimePenalty,
        SaveDisabled,
        LayoutMustBeEven,
        LayoutMustUnder144,
        HilightUsed,
        DeadEnd,
        LoadingRandom,
        LoadingFromSlot,
        SavingToSlot,
        SavingdontMess,
        HintUsed,
        PressStartToShowControls,
        LetsPlay,
        InvalidLayout,
        NoFileFound,
        Message17,
    }
}
