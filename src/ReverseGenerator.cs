/*
 * Fills a field from a layout and deals its faces backwards, so that the deal can always be
 * cleared: it repeatedly takes two tiles that would be free among the tiles still undealt and gives
 * them a matching pair. The field's keys follow the deal, so the pairs 0-1, 2-3 and so on can be
 * played in that order. A layout file holds one tile a line, "X Y Z"; the tile names file holds
 * one kind a line: one glyph for a kind of four alike, or four glyphs (SEASONS, FLOWERS) for four
 * tiles that match each other.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace MahjongMoves
{
    class ReverseGenerator : IGenerator
    {
        #region Fields

        const string DefaultTileNamesFile = "content/textures/mahjong/oldtiles/mytilenames.txt";
        const int DealAttempts = 200;

        string layoutFile;
        string tileNamesFile;
        bool deal;

        #endregion

        #region Initialization

        /// <summary>
        /// Takes the layout from WorldRules.tileLayout, skipping the -1 entries, and leaves the
        /// faces blank.
        /// </summary>
        public ReverseGenerator()
            : this(null, DefaultTileNamesFile, false)
        {
        }

        public ReverseGenerator(string layoutFile, string tileNamesFile, bool deal)
        {
            this.layoutFile = layoutFile;
            this.tileNamesFile = tileNamesFile;
            this.deal = deal;
        }

        #endregion

        #region IGenerator

        public void Generate(Field field)
        {
            List<Tile> tiles = new List<Tile>();

            if (layoutFile == null)
            {
                for (int i = 0; i < WorldRules.tileLayout.tileX.Length; i++)
                    if (WorldRules.tileLayout.tileX[i] != -1)
                        tiles.Add(new Tile(WorldRules.tileLayout.tileX[i], WorldRules.tileLayout.tileY[i], WorldRules.tileLayout.tileZ[i]));
            }
            else
            {
                foreach (string line in File.ReadAllLines(layoutFile))
                {
                    string[] xyz = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                    if (xyz.Length == 3)
                        tiles.Add(new Tile(int.Parse(xyz[0]), int.Parse(xyz[1]), int.Parse(xyz[2])));
                }
            }

            field.Tiles = tiles.Select((tile, index) => new { tile, index }).ToDictionary(t => t.index, t => t.tile);

            if (deal)
                Scramble(field);
        }

        /// <summary>
        /// Deals new faces to the tiles on the field. When no order of free pairs clears the
        /// tiles (a lone stack, say), the last attempt's faces stay.
        /// </summary>
        public Field Scramble(Field field)
        {
            Tile[] tiles = field.Tiles.Values.ToArray();
            List<Tile> dealt = new List<Tile>();
            bool cleared = false;

            for (int attempt = 0; attempt < DealAttempts && !cleared; attempt++)
            {
                Queue<char> faces = new Queue<char>(PairedFaces(tiles.Length));
                field.Tiles = tiles.Select((tile, index) => new { tile, index }).ToDictionary(t => t.index, t => t.tile);
                dealt.Clear();

                while (field.Tiles.Count > 0)
                {
                    Tile[] free = field.Tiles.Values.Where(field.IsFree).ToArray();
                    if (free.Length < 2)
                        break;

                    int first = RandomMath.Random.Next(free.Length);
                    int second = (first + 1 + RandomMath.Random.Next(free.Length - 1)) % free.Length;

                    foreach (Tile tile in new Tile[] { free[first], free[second] })
                    {
                        tile.Face = faces.Dequeue();
                        dealt.Add(tile);
                        field.Tiles.Remove(field.Tiles.First(t => t.Value == tile).Key);
                    }
                }
                cleared = field.Tiles.Count == 0;

                foreach (Tile tile in field.Tiles.Values)
                {
                    tile.Face = faces.Count > 0 ? faces.Dequeue() : 'r';
                    dealt.Add(tile);
                }
            }

            field.Tiles = dealt.Select((tile, index) => new { tile, index }).ToDictionary(t => t.index, t => t.tile);
            field.MarkMovers = true;
            return field;
        }

        #endregion

        #region Faces

        /// <summary>
        /// Faces for the given number of tiles, two by two, each two a match: the kinds of the
        /// tile names file in random order, each giving its four tiles as two pairs.
        /// </summary>
        List<char> PairedFaces(int count)
        {
            string[] kinds = File.ReadAllLines(tileNamesFile).Select(l => l.Trim()).Where(l => l.Length > 0)
                                 .OrderBy(k => RandomMath.Random.Next()).ToArray();
            List<char> faces = new List<char>();

            for (int i = 0; faces.Count < count; i++)
            {
                string kind = kinds[i % kinds.Length];
                faces.AddRange(kind.Length == 1 ? new string(kind[0], 4) : kind);
            }

            return faces.GetRange(0, count);
        }

        #endregion
    }
}
