/*
 * Tracks a screen's transition: turning on, active, turning off, then hidden.
 */
namespace MahjongMoves
{
    public enum ScreenState
    {
        TransitionOn,
        Active,
        TransitionOff,
        Hidden,
    }
}
