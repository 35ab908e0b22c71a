/*
 * A player-blocking, explodable block holding 100 fuel points, whose flammable side is set by
 * Data[0]. When its fuel points are at zero or below, ProcessTile swaps it out for an EmptyBlock.
 */
using OilGame.Floors;
using OilGame.Scenes;
using Microsoft.Xna.Framework;

namespace OilGame.Blocks
{
    public class OneSideBlock : IBlock
    {
        public Enums.BlockType BlockType
        {
            get
            {
                return Enums.BlockType.OneSide;
            }
        }

        public int IgnitionTime
        {
            get { return 10; }
        }

        public int MaxFuelPoints
        {
            get { return 100; }
        }

        public bool BlocksPlayer
        {
            get { return true; }
        }

        public bool Explodable
        {
            get { return true; ; }
        }

        public Enums.Direction FlammableDirection
        {
            // Only the remainder mod 4 picks the direction. Data[0] values of 1 and 5 give the
            // same side, while Animation, which returns Data[0] unchanged, tells them apart.
            get
            {
                return (Enums.Direction)(Data[0] % 4);
            }
        }

        public int FuelPoints
        {
            get;
            set;
        }

        public int[] Data
        {
            get;
            set;
        }

        public string[] DataInfo
        {
            get;
            set;
        }

        public int Animation
        {
            get
            {
                return Data[0];
            }
        }

        public int AnimFrame
        {
            get;
            set;
        }

        /// <summary>
        /// A missing Data[0] defaults to 0, which maps to Direction value 0.
        /// </summary>
        public OneSideBlock(int[] data)
        {
            Data = new int[1];
            for (int i = 0; i < Data.Length; i++)
            {
                if (i < data.Length)
                {
                    Data[i] = data[i];
                }
            }
            DataInfo = new string[] { "Direction" };
            FuelPoints = MaxFuelPoints;
        }

        public void ProcessTile(GameTime gameTime, PlayableLevel level, Location loc)
        {
            // Removal happens on the first call after fuel reaches zero; until then the block
            // stays in place.
            if (FuelPoints <= 0)
            {
                Tile thisTile = loc.Section.Tiles[loc.Position.X, loc.Position.Y];
                thisTile.Block = new EmptyBlock(new int[] { 0 });
            }
        }
    }
}
