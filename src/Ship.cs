/*
 * A gameplay object; no job uses it yet.
 */
namespace MahjongMoves
{
    public class Ship : GameplayObject
    {
    }
}
