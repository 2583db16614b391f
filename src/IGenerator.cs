#region Using Statements
#if NETFX_CORE
using Windows.Storage;
#else
#endif

using Microsoft.Xna.Framework;
#endregion

namespace MahjongMoves
{
    interface IGenerator
    {
        void Generate(Field field);

        Field Scramble(Field field);
    }
}
