/*
 * Reports a move's outcome using distinct power-of-two values, so outcomes can be combined
 * bitwise.
 */
namespace MahjongMoves
{
    enum PlayResult
    {
        /// <summary>
        /// No member has value 0, so default(PlayResult) matches no named outcome.
        /// </summary>
        DifferentTypes = 1,
        CanNotMoveTile = 2,     // can't move the tile for some reason.
        ValidMove = 4,
        InvalidMove = 8,
        NoFurtherMoves = 16, // no further moves can be made whatsoever.
        Won = 32 // you won!
    }
}
