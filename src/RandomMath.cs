/*
 * The one random number generator that the screens share.
 */
using System;

namespace MahjongMoves
{
    public static class RandomMath
    {
        public static Random Random = new Random();
    }
}
