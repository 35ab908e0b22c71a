/*
 * A solid block that cannot burn but can be exploded. It removes itself on the first ProcessTile
 * call after something outside sets Blasted. Its single Data slot, "Type", doubles as its
 * Animation index.
 */
using System;

namespace OilGame.Blocks
{
    public class ExplosionOnlyBlock : IBlock
    {
        public Enums.BlockType BlockType
        {
            get
            {
                return Enums.BlockType.ExplosionOnly;
            }
        }
        public int IgnitionTime
        {
            get
            {
                return 0;
            }
        }
        public int MaxFuelPoints
        {
            get
            {
                return 0;
            }
        }
        public bool BlocksPlayer
        {
            get { return true; }
        }
        public bool Explodable
        {
            get
            {
                return true;
            }
        }
        public Enums.Direction FlammableDirection
        {
            get { return Enums.Direction.None; }
        }
        public int FuelPoints { get; set; }
        public int[] Data { get; set; }
        public string[] DataInfo { get; set; }
        public int Animation { get { return Data[0]; } }
        public int AnimFrame { get; set; }
        /// <summary>
        /// The explosion handling elsewhere sets this flag. ProcessTile only reads it.
        /// </summary>
        public bool Blasted { get; set; }
        public ExplosionOnlyBlock(int[] data)
        {
            // Only the first supplied value is kept. An empty input array leaves Type at 0.
            Data = new int[1];
            for (int i = 0; i < Data.Length; i++)
            {
                if (i < data.Length)
                {
                    Data[i] = data[i];
                }
            }
            DataInfo = new string[] { "Type" };

            // MaxFuelPoints is 0, so fuel starts at 0. ProcessTile ignores fuel and checks only
            // Blasted, so burning never clears this block.
            FuelPoints = MaxFuelPoints;
        }

        public void ProcessTile(Microsoft.Xna.Framework.GameTime gameTime, Scenes.PlayableLevel level, Location loc)
        {
            // The block replaces itself in its own tile with an empty block, so removal takes
            // effect from the next tick.
            if (Blasted)
                loc.Section.Tiles[loc.Position.X, loc.Position.Y].Block = new EmptyBlock(new int[] { 0 });
        }
    }
}
