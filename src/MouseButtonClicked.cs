/*
 * Names which mouse button, left, middle or right, was clicked.
 */
using Microsoft.Xna.Framework.Input;

namespace MahjongMoves
{
    enum MouseButtonClicked
    {
        Left,
        Middle,
        Right
    }
}
