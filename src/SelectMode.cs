/*
 * Chooses how items are selected: fixed, in sequence, or at random.
 */
using System;


namespace MahjongMoves
{
    public enum SelectMode
    {
        Fixed,
        Sequence,
        Random
    }
}
