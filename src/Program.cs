/*
 * Starts the game from its own folder, where WorldRules and the screens find content/ and Content/.
 */
using System;
using System.IO;

namespace MahjongMoves
{
    static class Program
    {
        static void Main(string[] args)
        {
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);

            using (JalsaDexGame game = new JalsaDexGame())
            {
                game.Run();
            }
        }
    }
}
