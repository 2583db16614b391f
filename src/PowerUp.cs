/*
 * A gameplay object; no job uses it yet.
 */
namespace MahjongMoves
{
    public class PowerUp : GameplayObject
    {
    }
}
