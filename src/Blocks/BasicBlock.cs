/*
 * A solid block that stops the player, cannot ignite or explode, and does nothing per tick. Its
 * single Data slot, "Type", is reused as its Animation index.
 */
using System;

namespace OilGame.Blocks
{
    public class BasicBlock : IBlock
    {
        public Enums.BlockType BlockType
        {
            get
            {
                return Enums.BlockType.Basic;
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
                return false;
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

        public BasicBlock(int[] data)
	    {
            // Only the first supplied value is kept. An empty input array leaves Type at 0.
            // FuelPoints is never set, so it stays 0, matching MaxFuelPoints.
            Data = new int[1];
            for(int i = 0; i < Data.Length; i++)
            {
                if (i < data.Length)
                {
                    Data[i] = data[i];
                }
            }
            DataInfo = new string[] { "Type" };
        }

        /// <summary>
        /// No per-tick behaviour. The block stays until something else replaces it.
        /// </summary>
        public void ProcessTile(Microsoft.Xna.Framework.GameTime gameTime, Scenes.PlayableLevel level, Location loc)
	    {
	    }
    }
}
