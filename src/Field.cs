/*
 * The tiles on the board and the rules of play. A tile is FREE when no tile lies on it and at
 * least one of its sides, left or right, touches no tile; two free tiles match when they show the
 * same face, or are both SEASONS or both FLOWERS. Play removes a matching pair and reports the
 * outcome as PlayResult flags. The generator fills the field and deals its faces.
 */
using System;
using System.Collections.Generic;

namespace MahjongMoves
{
    class Field
    {
        #region Fields

        public static ParticleEffectManager ParticleEffectManager;

        public IGenerator Generator { get; private set; }

        public Dictionary<int, Tile> Tiles { get; set; }

        /// <summary>
        /// Set when tiles have come or gone: the next GetSortedTiles works out again which tiles
        /// are free.
        /// </summary>
        public bool MarkMovers { get; set; }

        #endregion

        #region Initialization

        public Field(IGenerator generator)
        {
            Generator = generator;
            Tiles = new Dictionary<int, Tile>();
            generator.Generate(this);
            MarkMovers = true;
        }

        #endregion

        #region Rules

        public bool IsFree(Tile tile)
        {
            bool leftBlocked = false;
            bool rightBlocked = false;

            foreach (Tile other in Tiles.Values)
            {
                if (other == tile || Math.Abs(other.Y - tile.Y) > 1)
                    continue;

                if (other.Z == tile.Z + 1 && Math.Abs(other.X - tile.X) <= 1)
                    return false;

                if (other.Z == tile.Z && other.X == tile.X - 2)
                    leftBlocked = true;
                if (other.Z == tile.Z && other.X == tile.X + 2)
                    rightBlocked = true;
            }

            return !(leftBlocked && rightBlocked);
        }

        /// <summary>
        /// The key that a tile on the field stands under.
        /// </summary>
        public int KeyOf(Tile tile)
        {
            foreach (KeyValuePair<int, Tile> entry in Tiles)
                if (entry.Value == tile)
                    return entry.Key;
            return -1;
        }

        public static bool Matches(Tile first, Tile second)
        {
            return first.Face == second.Face ||
                   (WorldRules.seasonsTileString.IndexOf(first.Face) >= 0 && WorldRules.seasonsTileString.IndexOf(second.Face) >= 0) ||
                   (WorldRules.flowersTileString.IndexOf(first.Face) >= 0 && WorldRules.flowersTileString.IndexOf(second.Face) >= 0);
        }

        /// <summary>
        /// The tiles that can be played now.
        /// </summary>
        public List<Tile> FreeTiles()
        {
            List<Tile> free = new List<Tile>();
            foreach (Tile tile in Tiles.Values)
                if (IsFree(tile))
                    free.Add(tile);
            return free;
        }

        /// <summary>
        /// A free matching pair, for the hint; null when there is none.
        /// </summary>
        public Tile[] FindPair()
        {
            List<Tile> free = FreeTiles();

            for (int i = 0; i < free.Count; i++)
                for (int j = i + 1; j < free.Count; j++)
                    if (Matches(free[i], free[j]))
                        return new Tile[] { free[i], free[j] };

            return null;
        }

        /// <summary>
        /// Removes the two tiles when both are free and they match.
        /// </summary>
        public PlayResult Play(Tile first, Tile second)
        {
            if (first == second || !Tiles.ContainsValue(first) || !Tiles.ContainsValue(second))
                return PlayResult.InvalidMove;
            if (!IsFree(first) || !IsFree(second))
                return PlayResult.CanNotMoveTile;
            if (!Matches(first, second))
                return PlayResult.DifferentTypes;

            Tiles.Remove(KeyOf(first));
            Tiles.Remove(KeyOf(second));
            MarkMovers = true;

            if (Tiles.Count == 0)
                return PlayResult.ValidMove | PlayResult.Won;
            if (FindPair() == null)
                return PlayResult.ValidMove | PlayResult.NoFurtherMoves;
            return PlayResult.ValidMove;
        }

        #endregion

        #region Drawing order

        /// <summary>
        /// Lower layers first and, within a layer, in DrawOrderGrid2's order, so that nearer tiles
        /// overlap farther ones.
        /// </summary>
        public Tile[] GetSortedTiles()
        {
            if (MarkMovers)
            {
                foreach (Tile tile in Tiles.Values)
                    tile.Free = IsFree(tile);
                MarkMovers = false;
            }

            Tile[] sorted = new Tile[Tiles.Count];
            Tiles.Values.CopyTo(sorted, 0);
            Array.Sort(sorted, CompareDrawOrder);
            return sorted;
        }

        static int CompareDrawOrder(Tile first, Tile second)
        {
            if (first.Z != second.Z)
                return first.Z.CompareTo(second.Z);
            return WorldRules.DrawOrderGrid2[first.Y * 34 + first.X].CompareTo(WorldRules.DrawOrderGrid2[second.Y * 34 + second.X]);
        }

        #endregion
    }
}
