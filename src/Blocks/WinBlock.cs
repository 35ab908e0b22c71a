/*
 * Defines a block kind the player can walk onto, which cannot explode, takes fire from no
 * direction and reports zero ignition time and zero maximum fuel. Its one stored setting also
 * serves as the animation index, and its per-tick processing does nothing.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using OilGame.Scenes;
using static OilGame.Enums;

namespace OilGame.Blocks
{
    public class WinBlock : IBlock
    {
        #region Properties

        public BlockType BlockType { get { return BlockType.Win; } }

        public int IgnitionTime { get { return 0; } }
        public int FuelPoints { get; set; }
        public int MaxFuelPoints { get { return 0; } } // Infinite fuel

        public bool BlocksPlayer { get { return false; } }
        public bool Explodable { get { return false; } }

        public int[] Data { get; set; }
        public string[] DataInfo { get; set; }

        // Win block animations
        public int Animation { get { return Data[0]; } }
        public int AnimFrame { get; set; }

        public Direction FlammableDirection { get { return Direction.None; } }

        #endregion Properties

        public WinBlock(int[] data)
        {
            // Only the first input value is kept. With an empty input, Data[0] stays zero, so
            // Animation still has a value to return.
            Data = new int[1];
            for (int i = 0; i < Data.Length; i++)
                if (i < data.Length)
                    Data[i] = data[i];

            DataInfo = new string[]
            {
                "Type"
            };
        }

        /// <summary>
        /// Processes the block, which runs once per tick.
        /// </summary>
        public void ProcessTile(GameTime gameTime, PlayableLevel level, Location loc)
        {

        }
    }
}
