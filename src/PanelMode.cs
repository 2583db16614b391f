/*
 * Selects Edit or Play mode for the panel, with values fixed at 0 and 1.
 */
namespace MahjongMoves
{
    enum PanelMode
    {
        Edit = 0,
        Play = 1,
    }
}
