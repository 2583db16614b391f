/*
 * Additive is declared first and takes value 0, so it is the default mode.
 */
namespace MahjongMoves
{
    /// <summary>
    /// Renderer modes, to customize the way the sprites are blended together.
    /// </summary>
    public enum SpriteBlendMode
    {
        Additive,
        AlphaBlend,
    }
}
