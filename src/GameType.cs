/*
 * Names the game kinds that can be chosen, numbered 0 to 3 in declaration order.
 */
using System;


namespace MahjongMoves
{
    public enum GameType
    {
        Pairs,
        Hangman,
        Random,
        Both
    }
}
