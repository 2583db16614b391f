/*
 * Fills a field from a layout and deals its faces backwards, so that the deal can always be
 * cleared: it repeatedly takes two tiles that would be free among the tiles still undealt and gives
 * them a matching pair. The field's keys follow the deal, so the pairs 0-1, 2-3 and so on can be
 * played in that order. A reshuffle deals the faces already on the tiles again; only blank tiles
 * take new faces. A layout file holds one tile a line, "X Y Z"; the tile names file holds one kind
 * a line: one glyph for a kind of four alike, or four glyphs (SEASONS, FLOWERS) for four tiles that
 * match each other.
 */
using System;
using System.Collections.Generic;
using System.IO;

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

            field.Tiles = Numbered(tiles);

            if (deal)
                Scramble(field);
        }

        /// <summary>
        /// Deals the faces of the tiles on the field again over their places, blank tiles taking
        /// new ones. When no order of free pairs clears the tiles (a lone stack, say), the last
        /// attempt's faces stay.
        /// </summary>
        public Field Scramble(Field field)
        {
            List<Tile> tiles = new List<Tile>(field.Tiles.Values);
            List<string> pairs = PairedFaces(tiles);
            List<Tile> dealt = new List<Tile>();
            bool cleared = false;

            for (int attempt = 0; attempt < DealAttempts && !cleared; attempt++)
            {
                Shuffle(pairs);
                Queue<char> faces = new Queue<char>(string.Concat(pairs));
                field.Tiles = Numbered(tiles);
                dealt.Clear();

                while (field.Tiles.Count > 0)
                {
                    List<Tile> free = field.FreeTiles();
                    if (free.Count < 2)
                        break;

                    int first = RandomMath.Random.Next(free.Count);
                    int second = (first + 1 + RandomMath.Random.Next(free.Count - 1)) % free.Count;

                    foreach (Tile tile in new Tile[] { free[first], free[second] })
                    {
                        tile.Face = faces.Dequeue();
                        dealt.Add(tile);
                        field.Tiles.Remove(field.KeyOf(tile));
                    }
                }
                cleared = field.Tiles.Count == 0;

                foreach (Tile tile in field.Tiles.Values)
                {
                    tile.Face = faces.Count > 0 ? faces.Dequeue() : 'r';
                    dealt.Add(tile);
                }
            }

            field.Tiles = Numbered(dealt);
            field.MarkMovers = true;
            return field;
        }

        #endregion

        #region Faces

        /// <summary>
        /// The faces for the tiles, as matching pairs: the faces on the tiles, paired again, and
        /// for the blank tiles new faces, the kinds of the tile names file in random order, each
        /// giving its four tiles as two pairs.
        /// </summary>
        List<string> PairedFaces(List<Tile> tiles)
        {
            List<string> pairs = new List<string>();
            List<Tile> unpaired = new List<Tile>();
            int blanks = 0;

            foreach (Tile tile in tiles)
            {
                if (tile.Face == 'r')
                {
                    blanks++;
                    continue;
                }

                Tile match = null;
                foreach (Tile other in unpaired)
                    if (match == null && Field.Matches(tile, other))
                        match = other;

                if (match == null)
                    unpaired.Add(tile);
                else
                {
                    unpaired.Remove(match);
                    pairs.Add(new string(new char[] { match.Face, tile.Face }));
                }
            }

            List<string> kinds = new List<string>();
            foreach (string line in File.ReadAllLines(tileNamesFile))
                if (line.Trim().Length > 0)
                    kinds.Add(line.Trim());
            Shuffle(kinds);

            for (int i = 0; i < blanks / 2; i++)
            {
                string kind = kinds[i / 2 % kinds.Count];
                if (kind.Length == 1)
                    kind = new string(kind[0], 4);
                pairs.Add(kind.Substring(i % 2 * 2, 2));
            }

            return pairs;
        }

        /// <summary>
        /// Puts the list in random order.
        /// </summary>
        static void Shuffle(List<string> list)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = RandomMath.Random.Next(i + 1);
                string swap = list[i];
                list[i] = list[j];
                list[j] = swap;
            }
        }

        /// <summary>
        /// The tiles keyed by their place in the list.
        /// </summary>
        static Dictionary<int, Tile> Numbered(List<Tile> tiles)
        {
            Dictionary<int, Tile> numbered = new Dictionary<int, Tile>();
            for (int i = 0; i < tiles.Count; i++)
                numbered.Add(i, tiles[i]);
            return numbered;
        }

        #endregion
    }
}
