/*
 * Makes a field with no tiles.
 */
namespace MahjongMoves
{
    class EmptyGenerator : IGenerator
    {
        public void Generate(Field field)
        {
        }

        public Field Scramble(Field field)
        {
            return field;
        }
    }
}
