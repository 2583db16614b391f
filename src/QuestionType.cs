/*
 * Names question kinds, numbered 0 to 5 in declaration order.
 */
namespace MahjongMoves
{
    public enum QuestionType
    {
        EQ,
        MC,
        TF,
        Term,
        Calc,
        Unit,
    }
}
